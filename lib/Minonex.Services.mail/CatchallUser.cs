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
	/// The site administrator's catch-all user page (the mail home's shortcut): shows the mailbox that takes the
	/// domain's mail for addresses it does not have, and sets another.
	/// </summary>
	public class CatchallUser : mailsvcOrgAdminPage
	{
		private CatchallUserForm m_Form;

		private void Set_CatchallUser(object sender, CommandEventArgs e)
		{
			HttpResponse response = HttpContext.Current.Response;
			switch (e.CommandName)
			{
				case "add" :
					if (!IsValid)
						return;
					try
					{
						VSCBackend.SetCatchallUser(m_Form.GetCatchallUser());
						response.Redirect("CatchallUser.aspx", false);
					}
					catch (Exception ex)
					{
						SetErrorMessage(String.Format(_("MSGID_MAIL_SET_CATCHALL_USER_ERROR"), I18N.Helper.GetLocalizedMessage(ex)));
					}
					break;
				case "cancel" :
					response.Redirect("Overview.aspx", false);
					break;
			}
		}

		public override void RenderForm()
		{
			Html html = new Html();
			m_Form = new CatchallUserForm(VSCBackend.GetCatchallUser());
			m_Form.Title = _("MSGID_MAIL_32B4C627");
			m_Form.Mode = FormTable.FormTableMode.Add;
			m_Form.Command += new CommandEventHandler(Set_CatchallUser);
			this.HelpId = "wvh_Setting_the_catchall_user";
			html += m_Form;
			SetHtml(html);
		}
	}
}
