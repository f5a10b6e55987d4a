/*
 * Same flow as the distribution list page, for a domain alias: the add command sends the alias to
 * the mail back end and returns to the alias list, while cancel returns there untouched.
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
	/// The site administrator's page that adds a domain alias to the site's mail domain.
	/// </summary>
	public class AddDomainAlias : mailsvcOrgAdminPage
	{
		private DomainAliasForm m_Form;

		private void Add_DomainAlias(object sender, CommandEventArgs e)
		{
			HttpResponse response = HttpContext.Current.Response;
			switch (e.CommandName)
			{
				case "add" :
					// An invalid form returns before any back-end call, so nothing is added and no
					// redirect happens.
					if (!IsValid)
						return;
					try
					{
						VSCBackend.AddDomainAlias(m_Form.GetDomainAlias());
						response.Redirect("ListDomainAliases.aspx", false);
					}
					catch (Exception ex)
					{
						SetErrorMessage(String.Format(_("MSGID_MAIL_ADD_DOMAIN_ALIAS_ERROR"), I18N.Helper.GetLocalizedMessage(ex)));
					}
					break;
				case "cancel" :
					response.Redirect("ListDomainAliases.aspx", false);
					break;
			}
		}

		public override void RenderForm()
		{
			Html html = new Html();
			// m_Form is set only here and Add_DomainAlias reads it, so this must run before the
			// form's command is raised in the same request.
			m_Form = new DomainAliasForm();
			m_Form.Title = _("MSGID_MAIL_ADD_DOMAIN_ALIAS");
			m_Form.Mode = FormTable.FormTableMode.Add;
			m_Form.Command += new CommandEventHandler(Add_DomainAlias);
			this.HelpId = "wvh_Adding_a_domain_alias";
			html += m_Form;
			SetHtml(html);
		}
	}
}
