/*
 * Confirmation page for deleting a user. RenderCanvas shows a yes/no form whose commands reach
 * Form_Action_Handler. "No" returns to the overview, and "yes" deletes the page's user and goes to
 * the list. If the delete fails because some of the user's services cannot be reached, the handler
 * logs the first sub-error and sends the admin to the forced-delete page instead.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.CP.Lib;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;

namespace Minonex.CP.siteadmin.users
{
	public class removemsg : UserPage
	{
		private removemsgForm m_removemsgForm;

		////////////////////////////////////////////////////////////////
		/* Remove Message : Init Page */
		////////////////////////////////////////////////////////////////
		protected override void InitializePageData()
		{
			// Child controls are forced into existence only on the first, non-postback request.
			if (!Page.IsPostBack)
			{
				EnsureChildControls();
			}
		}

		////////////////////////////////////////////////////////////////
		/* Remove Message : Handle Form Action */
		////////////////////////////////////////////////////////////////
		private void Form_Action_Handler(Object Sender, CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "no":
					Response.Redirect("overview.aspx", false);
					break;
				case "yes":
					try
					{
						ProvEngine.DeleteUser(UserInfo.User.UserID, false);
						// Redirect with false lets the response keep running instead of ending it,
						// so no abort exception reaches the catch below.
						Response.Redirect("list.aspx", false);
					}
					catch (SDPException sdpex)
					{
						// Only this exception type, matched by the end of its type name, leads to
						// force_delete.aspx. Other SDP failures show an error on this page, and
						// non-SDP exceptions are not caught here.
						if (sdpex != null && sdpex.ExcDetails.Type.EndsWith("CannotAccessServicesException"))
						{
							LocalLog.Error("Some user services unreachable. "
								+ (sdpex.ExcDetails.suberrors[0] as ExceptionDetails).Format);
							Context.Response.Redirect("force_delete.aspx", false);
						}
						else
						{
							SetErrorMessage(_("MSGID_1190"), sdpex);
						}
					}
					break;
			}
		}

		////////////////////////////////////////////////////////////////
		/* Remove Message : Render */
		////////////////////////////////////////////////////////////////
		protected override void RenderCanvas()
		{
			Html html = new Html();
			
			m_removemsgForm = new removemsgForm();
			HelpId = "removing_user";
			m_removemsgForm.Command +=
					new System.Web.UI.WebControls.CommandEventHandler(Form_Action_Handler);

			html+=m_removemsgForm;
			
			SetHtml(html);
		}
	}

	public class removemsgForm : FormTable
	{
		protected override void OnInit(EventArgs e)
		{
			Title = _("MSGID_96");

			Rows.Add(new SubtitleRow(_("MSGID_735")));

			// The "yes" and "no" command names must match the cases in Form_Action_Handler.
			AddButton("yes", _("MSGID_650"), true);
			AddButton("no", _("MSGID_284"), false);
		}
	}
}
