/*
 * Asks whether to delete the administrator named by AdminName. The form's yes command deletes that
 * admin through ProvEngine and goes to list.aspx, while no returns to ReturnUrl. A failed delete
 * shows an error instead of redirecting.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin.admins
{
	public class removemsg : AdminBasePage
	{
		#region Instance data
		private removemsgForm m_removemsgForm = null;
		#endregion
		
		#region Methods
		protected override void InitializePageData()
		{
			if (!Page.IsPostBack) 
			{
				EnsureChildControls();
			}
		}

		private void Form_Action_Handler(object sender, CommandEventArgs e)
		{
			switch(e.CommandName)
			{
				case "no":
					Response.Redirect(ReturnUrl.ToString(), false);
					break;
				case "yes":
					try
					{
						ProvEngine.DeleteAdminUser(new UserKey(AdminName));
						// Passing false keeps Redirect from aborting the request thread, so the
						// catch below does not treat a successful redirect as a failure.
						Response.Redirect("list.aspx", false);
					}
					catch (Exception ex)
					{
						SetErrorMessage(_("MSGID_903"), ex);
					}
					break;
			}
		}		
		#endregion

		#region Overrides
			protected override void RenderCanvas()
			{
				Html html = new Html();
				
				m_removemsgForm = new removemsgForm();
				HelpId = "removing_admins";
				m_removemsgForm.Command += new CommandEventHandler(Form_Action_Handler);
				html += m_removemsgForm;

				SetHtml(html);
			}
		#endregion
	}
}
