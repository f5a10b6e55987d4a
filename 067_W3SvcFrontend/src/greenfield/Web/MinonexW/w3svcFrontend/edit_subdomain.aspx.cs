/*
 * Shows an edit form for the subdomain whose key is stored in the session under
 * "selectedSubDomain" and saves changes back through VSCBackend. RenderForm fetches the current
 * values into info, then builds the form and hooks its commands. On the first request Page_Load
 * fills the form from info. Save validates, copies the form data with the session key attached,
 * sends it to the backend and returns to the list page; errors are shown with a localized prefix.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using LanmeFen;
using LanmeFen.SDK.I18N;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.Web.Misc;
using Minonex.Web.UI.WP2;
using LanmeFen.WVH;
using LanmeFen.WVH.IIS;

namespace Minonex.Services.w3svc
  {
	public class edit_subdomain : W3svcOrgAdminPage
	  {
		/// <summary>
		/// Set only by RenderForm after the lookup succeeds; stays null when loading failed, so
		/// Page_Load skips filling it.
		/// </summary>
		private SubDomainInfoForm m_editsubdomain;
        private SubDomainInfo info;
	     

	    private void Page_Load(object sender, System.EventArgs e)
		  {
			// Filling only on the first request keeps posted-back user edits from being
			// overwritten by the stored values.
			if (!Page.IsPostBack) 
			{
					EnsureChildControls();
					if(m_editsubdomain != null)
					 {
						 m_editsubdomain.LoadForm(info);
					 }

			}
		  }

	    public override void RenderForm()
		  {
			string errorMessage;
			try 
			{
				GetSubDomainInfo();
			}
			catch(Exception e) 
			{
				errorMessage = _("MSGID_WVH_1DAA784D") + e.Message;
				// On lookup failure an empty Html is rendered and no form is built.
				SetErrorMessage(errorMessage);
				this.SetHtml(new Html());
				return;
			}

	        Html html = new Html();
			
				m_editsubdomain = new SubDomainInfoForm(SiteName);
				m_editsubdomain.Title = string.Format(_("MSGID_WVH_306F29C0"),info.Name);
				m_editsubdomain.Mode = FormTableMode.Edit;
				HelpId = "iis_edit_subdomain";

				m_editsubdomain.Command += new CommandEventHandler(Form_Action_Handler); 
				
				html += m_editsubdomain;

			this.SetHtml(html);
		  }
	    
		private void Form_Action_Handler(object sender, CommandEventArgs e) 
		  {
		switch (e.CommandName) 
		  {
			case "cancel":
			  {
				Response.Redirect("list_subdomain.aspx");
				break;
			  }

			case "save": 
			  {
				try 
				{
					// When validation fails nothing is saved and the page is redisplayed without
					// redirecting.
					if (Page.IsValid) 
					{
						EditSubDomain();
						Response.Redirect("list_subdomain.aspx");
					}
				}
				catch(Exception ex)
				{
					string errorMessage = _("MSGID_WVH_3D68B99") + ex.Message;
					SetErrorMessage(errorMessage);
				}
				break;
			  }

		  }
		  }
		private void GetSubDomainInfo() 
		{
			string metaIndex = (string)Session["selectedSubDomain"];
			EDictionary subDomainProp = VSCBackend.GetSubDomainInfo(metaIndex);

			info =(SubDomainInfo) EDictionary.EDictionary2Class(subDomainProp,new SubDomainInfo());
		}

		private void EditSubDomain() 
		{
			try
			{
				SubDomainInfo subDomInfo = m_editsubdomain.GetData();
				// The key comes from the session rather than the form, so the edit targets the
				// same subdomain that was loaded.
				subDomInfo.MetaIndex = (string)Session["selectedSubDomain"];

				EDictionary subDomainInformation = EDictionary.Class2EDictionary(subDomInfo);         
				VSCBackend.EditSubDomain(subDomainInformation);
			}
			catch (Exception e)
			{
				// The save handler adds its own prefix, so the shown message carries both
				// prefixes.
				throw new Exception(_("MSGID_WVH_45622F") + e.Message);
			}

		}
        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
          {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
            base.OnInit(e);
          }
        
        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		  {
		    this.Load += new System.EventHandler(this.Page_Load);
		  }
        #endregion
		  
	  
  }
}
