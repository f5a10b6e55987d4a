/*
 * Asks the user to confirm deleting a reseller and carries out the choice. "No" returns to
 * ReturnUrl. "Yes" starts an asynchronous delete and goes to a status page, which falls back to
 * force_delete.aspx. The delete is also sent there when the provisioning engine reports that the
 * reseller's services cannot be reached. Other failures are shown as an error message.
 */
namespace Minonex.CP.ispadmin.reseller{
	using System;
	using System.Threading;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Minonex.CP.Lib;
	using Minonex.WVH;
	using LanmeFen;
	using LanmeFen.UI;

	[SecRoleAccess (SecondaryLoginRole.OperationsSupervisor)]
	public class removemsg : ResellerBasePage {  
		removemsgForm m_removemsgForm;
		
		private void Form_Action_Handler (object sender, CommandEventArgs e)
		{
			switch (e.CommandName) {
				case "no":
					Response.Redirect (ReturnUrl.ToString(), false);
					return;

				case "yes":
					{
						IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
						try
						{
							// The reseller key comes from the session-level selectedReseller
							// value, while the force-delete URL uses ResellerName.
							string delToken = this.ProvEngine.AsyncDeleteReseller (new OUKey((string)Globals.LoginLevelData ["selectedReseller"]), false);
							string removeMsgUrl = "force_delete.aspx?resellerName="+ HtmlUtil.UrlEncode(ResellerName);
							ISPAdminGlobals.RedirectToAsyncStatusPage (delToken, "list.aspx", removeMsgUrl);
						}
						catch (ThreadAbortException ex) {
							throw ex;
						}
						catch (Exception ex)
						{
							// Only an SDPException whose detail type ends with
							// CannotAccessServicesException is sent to force delete.
							SDPException sdpEx = ex as SDPException;
							if ((sdpEx != null) && 
								sdpEx.ExcDetails.Type.EndsWith ("CannotAccessServicesException"))
							{
								Context.Response.Redirect("force_delete.aspx", false);
							}
							else
							{
								SetErrorMessage (_("MSGID_638"), ex);
							}
						}
						break;
					}
			}
		}

		protected override void RenderCanvas() {
			Html output = new Html();
			m_removemsgForm = new removemsgForm();
			HelpId = "removing_resellers";
			m_removemsgForm.Command += new CommandEventHandler (Form_Action_Handler);
			output += m_removemsgForm;
			SetHtml(output);
		}
	}
}
