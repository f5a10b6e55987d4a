/*
 * Offers a form for a new mailing list's name. On add, only that name (GetMailingListName) goes to
 * the mail back end and the browser goes to the list of mailing lists; cancel goes there without a
 * call.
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
	/// The site administrator's page that adds a mailing list to the site's mail domain.
	/// </summary>
	public class AddMailingList : mailsvcOrgAdminPage
	{
		private MailingListForm m_Form;

		private void Add_MailingList(object sender, CommandEventArgs e)
		{
			HttpResponse response = HttpContext.Current.Response;
			switch (e.CommandName)
			{
				case "add" :
					if (!IsValid)
						return;
					try
					{
						// An exception here skips the redirect below and leaves the page to show
						// the error.
						VSCBackend.AddMailingList(m_Form.GetMailingListName());
						response.Redirect("ListMailingLists.aspx", false);
					}
					catch (Exception ex)
					{
						// The localized message for the add failure takes the exception's own
						// localized text as its {0}.
						SetErrorMessage(String.Format(_("MSGID_MAIL_ADD_MAILING_LIST_ERROR"), I18N.Helper.GetLocalizedMessage(ex)));
					}
					break;
				case "cancel" :
					response.Redirect("ListMailingLists.aspx", false);
					break;
			}
		}

		public override void RenderForm()
		{
			Html html = new Html();
			m_Form = new MailingListForm();
			m_Form.Title = _("MSGID_MAIL_ADD_MAILING_LIST");
			m_Form.Mode = FormTable.FormTableMode.Add;
			m_Form.Command += new CommandEventHandler(Add_MailingList);
			this.HelpId = "wvh_Adding_a_mailing_list";
			html += m_Form;
			SetHtml(html);
		}
	}
}
