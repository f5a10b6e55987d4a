/*
 * Shows a reseller-creation wizard when sub-resellers are enabled, and otherwise sets a session
 * error and renders an empty page. When the wizard is submitted, its admin data and reseller data
 * go to the provisioning engine, and the browser is sent back to the reseller list.
 */
namespace Minonex.CP.ispadmin.reseller 
{
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Minonex.CP.Lib;

using Minonex.CP;
using LanmeFen;
using LanmeFen.DataBase;

using LanmeFen.UI;
using Minonex.WVH;
	/// <summary>
	/// Summary description for AddResellerPage.
	/// </summary>
	[SecRoleAccess(SecondaryLoginRole.RESELLER_ADMIN_SERVER_GROUP)]
	public class AddResellerPage : ISPAdminPage
	{
		/// <summary>
		/// Set only in RenderForm's enabled branch, so WizardSubmit depends on that branch having
		/// run.
		/// </summary>
		private ResellerWizard _wizard = null;

		public override void RenderForm()
		{
			HelpId = "add_reseller";

			Html html = new Html();
			if (ResellerAdminGlobals.SubResellersEnabled)
			{
				_wizard = new ResellerWizard();
				_wizard.Submit += new EventHandler(WizardSubmit);
				_wizard.CancelUrl = "list.aspx";
				_wizard.DoneUrl = "list.aspx";
	
				html += _wizard;
			}
			else
			{
				SetSessionErrorMessage(_("MSGID_475"), new Exception());
			}
			SetHtml(html);
		}

		private void WizardSubmit(object sender, EventArgs e)
		{
			try
			{
				UserData admin = _wizard.GetAdminData();
				CreateResellerInfo resellerInfo = _wizard.GetCreateResellerInfo();
	            
				IProvEngineConn eng = ConnectionManager.CurrentProvEngine();
				eng.AddReseller(resellerInfo, admin);
				// Passing false means the response is not ended here, so no thread-abort exception
				// reaches the catch below.
				Response.Redirect("list.aspx", false);
			}
			catch (Exception e2)
			{
				SetErrorMessage(_("MSGID_280"), e2);
				// The error message is set, and the exception is still rethrown to the caller.
				throw;
			}
			
		}
	}
}
