using System;
using System.Web.UI.WebControls;
using Minonex.CP;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;
using LanmeFen;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.WVH.Interfaces.BasicServices.file;

namespace Minonex.Services.msftpsvc
{
	public class msftp_edit : MsFtpsvcOrgAdminPage
	{
		/// <summary>
		/// siteName - to view get the siteName from the query string
		/// </summary>
		string siteName;
		MSFTPForm m_MSFTPForm;

		/// <summary>
		/// Page_Load - Load the MSFTP details for the machine.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			siteName= (string)Context.Session["SelectedSite"];
			if ( !Page.IsPostBack ) 
			{
				EnsureChildControls();
				try 
				{
					MSFTPVSCConfig Data= VSCBackend.Config;
					m_MSFTPForm.LoadForm( Data );
				} 
				catch (Exception ex) 
				{
					string msg = _("MSGID_WVH_4C5E52D");
					SetSessionErrorMessage(msg, ex);
					Response.Redirect("../default.aspx");
				}
			}
		}

		/// <summary>
		/// Form_Action_Handler  
		/// Handles the events from the Form 
		/// </summary>
		private void Form_Action_Handler(object sender, System.Web.UI.WebControls.CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "cancel": 
					Response.Redirect("../../default.aspx");
					break;
				
				case "save":
					if ( Page.IsValid )
					{
						try
						{
							EditmsftpsvcMetaProperties();
							Context.Response.Redirect("overview.aspx");
						} 
						catch (Exception ec)
						{
							string sMessage= _("MSGID_WVH_6FF6623");
							SetErrorMessage(sMessage + ec.Message);
						}
					}
					break;
			}
		}

		/// <summary>
		/// EditmsftpsvcMetaProperties
		/// </summary>
		private void EditmsftpsvcMetaProperties()
		{
			//Setting the values of the form to the configured backend object.
			EDictionary eht = m_MSFTPForm.GetProperties();
			
			((MSFTPConfig)VSCBackend.Config).Timeout = Convert.ToUInt32(eht["Timeout"]);
			if ( ((MSFTPConfig)VSCBackend.Config).Timeout < 1 
				|| ((MSFTPConfig)VSCBackend.Config).Timeout > 2147483647 )
			{
				throw new System.Exception(_("MSGID_WVH_1E8E2DA5"));
			}

			((MSFTPConfig)VSCBackend.Config).IISPermRead = Convert.ToBoolean(eht["IISPermRead"]);
			((MSFTPConfig)VSCBackend.Config).IISPermWrite = Convert.ToBoolean(eht["IISPermWrite"]);
			((MSFTPConfig)VSCBackend.Config).MessageExit = (eht["MessageExit"]).ToString();
			((MSFTPConfig)VSCBackend.Config).MessageMaxClients = eht["MessageMaxClients"].ToString();
			((MSFTPConfig)VSCBackend.Config).MessageWelcome = (eht["MessageWelcome"]).ToString();
			((MSFTPConfig)VSCBackend.Config).SiteLogs=Convert.ToBoolean(eht["SiteLogs"]);
			((MSFTPConfig)VSCBackend.Config).LogType =(eht["LogType"]).ToString();
			VSCBackend.SaveConfigChanges();
		}
      
		/// <summary>
		/// RenderForm
		/// </summary>
		public override void RenderForm()
		{
			Html html = new Html();
			m_MSFTPForm = new MSFTPForm();
			HelpId = "iis_ftp_edit_configuration";
			m_MSFTPForm.Title = _("MSGID_WVH_32E1F174");
			m_MSFTPForm.Mode = FormTableMode.FORM_EDIT;

			m_MSFTPForm.Command += new CommandEventHandler(Form_Action_Handler);
			html += m_MSFTPForm;
  
			SetHtml(html);
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			ID="msftp_edit_page";
			Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
