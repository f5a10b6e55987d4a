/*
 * Takes a spam filter address from a form, adds it through the mail back end and then shows the
 * spam filter list; cancel shows that list with nothing added.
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
	/// The site administrator's page that adds a spam filter (a domain, e-mail or IP address) to the site's mail domain.
	/// </summary>
	public class AddSpamFilter : mailsvcOrgAdminPage
	{
		private SpamFilterForm m_Form;

		private void Add_SpamFilter(object sender, CommandEventArgs e)
		{
			HttpResponse response = HttpContext.Current.Response;
			switch (e.CommandName)
			{
				// Only the "add" and "cancel" command names are handled; any other name falls
				// through the switch and does nothing.
				case "add" :
					if (!IsValid)
						return;
					try
					{
						VSCBackend.AddSpamFilter(m_Form.GetSpamFilterAddress());
						response.Redirect("ListSpamFilters.aspx", false);
					}
					catch (Exception ex)
					{
						SetErrorMessage(String.Format(_("MSGID_MAIL_ADD_SPAM_FILTER_ERROR"), I18N.Helper.GetLocalizedMessage(ex)));
					}
					break;
				case "cancel" :
					response.Redirect("ListSpamFilters.aspx", false);
					break;
			}
		}

		public override void RenderForm()
		{
			Html html = new Html();
			m_Form = new SpamFilterForm();
			m_Form.Title = _("MSGID_MAIL_ADD_SPAM_FILTER");
			m_Form.Mode = FormTable.FormTableMode.Add;
			// The handler is wired each time the form is built, since RenderForm makes a new form
			// object on every call.
			m_Form.Command += new CommandEventHandler(Add_SpamFilter);
			this.HelpId = "wvh_Adding_a_spam_filter";
			html += m_Form;
			SetHtml(html);
		}
	}
}
