/*
 * Adds an alias to the mailbox of the user being worked on. The form's alias goes to VSCUBackend
 * rather than the VSCBackend the other add pages call, and the user's alias list is shown
 * afterwards; cancel shows that list unchanged.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;

using LanmeFen;
using Minonex.CP.Lib;
using LanmeFen.UI;
using LanmeFen.UI.I18N;
using Minonex.CP.Lib.Pages;
using I18N = LanmeFen.UI.I18N;
using FormTable = LanmeFen.UI.FormTable;

namespace Minonex.Services.mail
{
	/// <summary>
	/// The site administrator's page that adds an alias to the mailbox of the site's user worked on.
	/// </summary>
	public class AddUserAlias : mailsvcUserOrgAdminPage
	{
		private UserAliasForm m_Form;

		private void Add_UserAlias(object sender, CommandEventArgs e)
		{
			HttpResponse response = HttpContext.Current.Response;
			switch (e.CommandName)
			{
				case "add" :
					if (!IsValid)
						return;
					try
					{
						// The alias list is requested only once the back end has accepted the
						// alias; a failure jumps to the catch and the form stays with its error.
						VSCUBackend.AddUserAlias(m_Form.GetUserAlias());
						response.Redirect("ListUserAliases.aspx", false);
					}
					catch (Exception ex)
					{
						SetErrorMessage(String.Format(_("MSGID_MAIL_ADD_USER_ALIAS_ERROR"), I18N.Helper.GetLocalizedMessage(ex)));
					}
					break;
				case "cancel" :
					response.Redirect("ListUserAliases.aspx", false);
					break;
			}
		}

		public override void RenderForm()
		{
			Html html = new Html();
			m_Form = new UserAliasForm();
			m_Form.Title = _("MSGID_MAIL_ADD_USER_ALIAS");
			m_Form.Mode = FormTable.FormTableMode.Add;
			m_Form.Command += new CommandEventHandler(Add_UserAlias);
			this.HelpId = "wvh_Adding_a_user_alias";
			html += m_Form;
			SetHtml(html);
		}
	}
}
