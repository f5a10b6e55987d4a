/*
 * Lets an administrator edit the web service configuration returned by VSCBackend.Config.
 * RenderForm wraps that configuration in a W3SVCForm in Edit mode and sends the form's commands to
 * Form_Action_Handler. OnLoad loads the current values on the first request; on failure it stores
 * a session error and returns to config_overview.aspx. A valid "save" copies the submitted fields
 * onto the configuration object, calls VSCBackend.SaveConfigChanges and goes back to the overview.
 */
using System;
using System.IO;
using System.Web.UI.WebControls;

using Minonex.CP.Lib;
using LanmeFen.WVH;
using LanmeFen.UI;
using LanmeFen.DDF;
using LanmeFen;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;
using static LanmeFen.UI.I18N.Helper;

namespace Minonex.Services.w3svc
{
	/// <summary>
	///		This Class allows the user to modify
	///		the current configuration of the W3SVC webservice                 
	///		
	///		Class Implementaion for your service.
	/// </summary>
	public class w3svc_config_edit : W3svcOrgAdminPage
	{
		private W3SVCForm m_W3SVCForm;

		#region InitPage and StorePage

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if(!this.Page.IsPostBack)
			{
				EnsureChildControls();
				try
				{
					W3SvcVSCConfig ws=VSCBackend.Config;					
					m_W3SVCForm.LoadForm(ws);
				} //end try
				catch (Exception exception)
				{
					string strErrMsg = _("MSGID_WVH_3973E969");
					//caching the error message

					SetSessionErrorMessage(strErrMsg, exception);
					Response.Redirect("config_overview.aspx");
				} //end catch
			} //end if
		} //end OnLoad

		private void Form_Action_Handler(object sender, CommandEventArgs e)
		{
			switch(e.CommandName)
			{
				case "cancel":
					Response.Redirect("config_overview.aspx");            
					break;
				case "save":
					if ( Page.IsValid)
					{
						try
						{
							EditW3svcMetaProperties();
							Context.Response.Redirect("config_overview.aspx");  
						} //end try
						catch(Exception ex)
						{
							// The page stays on the edit form, so the submitted values remain in
							// front of the user together with the error.
							this.SetErrorMessage(_("MSGID_WVH_288D73E6"), ex);//Failed To Save New Configuration
						} //end catch
					} //end if
					break;
			} //end switch
		} //end Form_Action_Handler

		#endregion

		#region EditMetaProperties used to Store Config File

		private void EditW3svcMetaProperties()
		{
			System.Collections.IDictionary formValues=m_W3SVCForm.GetFormProperties();
			W3SvcVSCConfig ws=VSCBackend.Config;			
			// Convert.ToInt32 turns a missing value into 0 and a string such as "120" into 120.
			ws.Timeout			   = Convert.ToInt32(formValues["Timeout"]) ;
			ws.ReverseDNS		   = (bool)formValues["EnableReverseDNS"];

            // The submitted log type is used only when both flags are true; otherwise the value
            // already in VSCBackend.Config is assigned again.
            if ((ws.ChangeLogFormat) && (ws.SiteLogs))
				ws.LogType			  = (string)formValues["LogType"];
			else
				ws.LogType             = VSCBackend.Config.LogType;

            ws.DocEnableDefault	   = (bool)formValues["DocEnableDefault"];
            ws.DefaultDocument	   = (string)formValues["DefaultDocument"];

			// The comparison ignores case, so "None" and "NONE" both clear the default document.
			if (ws.DefaultDocument.ToLower() == "none")
				ws.DefaultDocument = "";

            ws.DocEnableFooter	   = (bool)formValues["DocEnableFooter"];
            // Both footer fields are filled from the same form key, "DocFooterFile".
            ws.DocFooterString	   = (string)formValues["DocFooterFile"];
            ws.DocFooterFile	   =(string)formValues["DocFooterFile"];

            ws.IISPermDirectoryBrowsing = (bool)formValues["Browsing"];
            ws.IISPermRead		   = (bool)formValues["Read"] ;
            ws.IISPermWrite		   = (bool)formValues["Write"];

            // After this step, a footer of "none" in any case, or an empty value, leaves an empty
            // footer string.
            if ((ws.DocFooterString.ToLower() == "none") || (ws.DocFooterString.ToLower() == "")) 
				ws.DocFooterString = "";

			

			// Called last, once every field above has been assigned on the configuration object.
			VSCBackend.SaveConfigChanges();
		}

		#endregion

		#region Required by WebForms Framework
		public override void RenderForm()
		{
			Html html = new Html();
			m_W3SVCForm = new W3SVCForm(VSCBackend.Config);
			m_W3SVCForm.Title = _("MSGID_WVH_681ABA0");
			m_W3SVCForm.Mode  =  FormTableMode.Edit;
			HelpId = "iis_edit_service_configuration";

			m_W3SVCForm.Command +=new CommandEventHandler(Form_Action_Handler);
			html += m_W3SVCForm;
					
			SetHtml( html );
		}

		#endregion
	}
}
