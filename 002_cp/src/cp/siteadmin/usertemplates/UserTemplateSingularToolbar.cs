/*
 * Shows the toolbar for one user template, with an edit item, a suspend or activate item, and a
 * remove item. The constructor keeps the plan info and builds the planDefID query string used by
 * the edit link and by the redirect after suspending or activating. OnToolbarCommand routes the
 * suspend, activate and remove commands to methods that call the provisioning engine and redirect,
 * or put an error message on the page.
 */
using System;

using LanmeFen.UI;
using Minonex.WVH;

using System.Web.UI.WebControls;

namespace Minonex.CP.siteadmin.usertemplates {
	
	public class UserTemplateSingularToolbar : IEToolbar {
		private string					_param;
		private UserPlanInfo			_planInfo;
		private PlanDefKey				_planDefID;
				
		public UserTemplateSingularToolbar(UserPlanInfo info) {
			MenuPosition = Position.Singular;
			NeedSeparator = true;
			ToolbarCommand += new CommandEventHandler(OnToolbarCommand);
			_planInfo = info;
			_planDefID = info.UserPlan.PlanDefID;
			_param = String.Format("?planDefID={0}", _planDefID.ID);
		}

		protected override void OnInit(EventArgs e) {			
			AddItem(_("MSGID_31"), "edit_user_template.aspx" + _param, "edit");		
			
			// Only one of suspend or activate is offered, chosen by whether the template is
			// enabled now.
			if (_planInfo.UserPlan.Enabled) {
				AddItem(_("MSGID_188"), "suspend");
			} else {
				AddItem(_("MSGID_407"), "activate");
			}
			AddItem(_("MSGID_22"), "remove");
		}

		private void OnToolbarCommand(object sender, CommandEventArgs e) {
			// Command names other than these three are ignored.
			switch (e.CommandName) {
				case "activate":
					SuspendResumePlan(true, _("MSGID_1070"));
					break;
				case "suspend":
					SuspendResumePlan(false, _("MSGID_985"));
					break;
				case "remove":
					RemovePlan();
					break;
			}
		}

		private void RemovePlan() {
			try {
				IProvEngine _provEngine = Minonex.CP.ConnectionManager.CurrentProvEngine();
				_provEngine.DeleteUserTemplate(_planDefID);
				Context.Response.Redirect("list_user_templates.aspx", false);
			} catch (Exception e) {
				Page.SetErrorMessage(_("MSGID_180"), e);
			}
		}
		
		protected void SuspendResumePlan(bool enabled, string errorMsg) {
			try {
								
				// The flag is changed on the held plan info before saving, so the whole info is
				// sent with the new state.
				_planInfo.UserPlan.Enabled = enabled;
				IProvEngineConn _provEngine = Minonex.CP.ConnectionManager.CurrentProvEngine();
				_provEngine.SetUserTemplateInfo (_planInfo);
				Context.Response.Redirect("overview_user_template.aspx" + _param);
			} catch (Exception e) {
				Page.SetErrorMessage(errorMsg, e);
			}
		}		
	}
}
