/*
 * Edits one host header. The query string's entry is kept in view state through hhinfo so it
 * survives postbacks, and OnLoad fills the form from it only on the first request. On save,
 * SaveHostHeader converts the stored entry and the form's entry to EDictionary values and passes
 * both to the backend, then the page returns to the list. A failed save shows a localized error on
 * this page instead.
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

using LanmeFen.CP;
using LanmeFen.WVH;
using Minonex.CoreLib.CP;
using I18N = LanmeFen.UI.I18N;

namespace Minonex.Services.w3svc
  {
	public class edit_hostheader : W3svcOrgAdminPage
	  { 
	  private HostHeaderInfoForm m_edithostheader;   
	    
	  	protected override void ReadQueryString()
	    { 
	      	base.ReadQueryString();
	        if (Request["hhinfo"] != null) 
	        {
				hhinfo = new HostHeaderInfo(Request["hhinfo"]);
			}

	    }
		protected HostHeaderInfo hhinfo
		{
			get 
			{
				return ViewState["hhinfo"] as HostHeaderInfo;
			}
			set 
			{
				ViewState["hhinfo"] = value;
			}
		}
	    protected override void OnLoad(EventArgs e)
	      {
	        base.OnLoad(e);

	        if (!Page.IsPostBack) 
	        {
				EnsureChildControls();
				m_edithostheader.LoadForm(hhinfo);
	        }

	      }

	    public override void RenderForm()
	      {
	        Html html = new Html();
	            
				m_edithostheader = new HostHeaderInfoForm();
				m_edithostheader.Title = _("MSGID_WVH_2AF67435");
				m_edithostheader.Mode = FormTableMode.Edit;

				HelpId = "iis_edit_host_header";

				m_edithostheader.Command += new CommandEventHandler(Form_Action_Handler); 
				
				html += m_edithostheader;

			this.SetHtml(html);
		  }

	    private void Form_Action_Handler(object sender, CommandEventArgs e) 
		  {
		switch (e.CommandName)
		  {
			case "cancel":
			  {
				Response.Redirect("list_hostheader.aspx" );
				break;
			  }

			case "save":
			  {
				if (Page.IsValid) 
				{
					try 
					{
						SaveHostHeader();
						Response.Redirect("list_hostheader.aspx");
					}
					catch(Exception ex) 
					{
						SetErrorMessage(string.Format(_("MSGID_WVH_3699C13E"),I18N.Helper.GetLocalizedMessage(ex)));
					}
				};
				break;
			  }
		  }
		  }

		private void SaveHostHeader() 
		{
			// The old values come from view state and are captured before the form is read; the
			// backend gets both old and new sets.
			EDictionary oldvalues = EDictionary.Class2EDictionary(hhinfo);
			HostHeaderInfo newhhinfo = m_edithostheader.GetData();
			
			// If the port is unchanged the method returns without calling the backend, so a save
			// that changes only other fields writes nothing.
			if (this.hhinfo.Port == newhhinfo.Port) 
			{
				return;
			}

			// A null Name from the form is replaced by the stored name, so the new values keep the
			// header's name.
			if(newhhinfo.Name == null) 
			{
				newhhinfo.Name = this.hhinfo.Name;
			}
			
			EDictionary newvalues = EDictionary.Class2EDictionary(newhhinfo);
			VSCBackend.EditHostHeader(oldvalues, newvalues);
		}
	  }
  }
