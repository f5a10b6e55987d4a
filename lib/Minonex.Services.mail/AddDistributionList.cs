/*
 * Shows a form for a new distribution list's name. On its add command the name goes to the mail
 * back end and the browser is sent to the list of distribution lists; cancel goes there with no
 * change.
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
	/// The site administrator's page that adds a distribution list to the site's mail domain.
	/// </summary>
	public class AddDistributionList : mailsvcOrgAdminPage
	{
		private DistributionListForm m_Form;

		private void Add_DistributionList(object sender, CommandEventArgs e)
		{
			HttpResponse response = HttpContext.Current.Response;
			switch (e.CommandName)
			{
				case "add" :
					if (!IsValid)
						return;
					try
					{
						// Passing false to the redirect does not end the response, so no abort
						// reaches the catch. Only a back-end failure does, and then no redirect is
						// asked for and the error is shown instead.
						VSCBackend.AddDistributionList(m_Form.GetDistributionList());
						response.Redirect("ListDistributionLists.aspx", false);
					}
					catch (Exception ex)
					{
						SetErrorMessage(String.Format(_("MSGID_MAIL_ADD_DISTRIBUTION_LIST_ERROR"), I18N.Helper.GetLocalizedMessage(ex)));
					}
					break;
				case "cancel" :
					response.Redirect("ListDistributionLists.aspx", false);
					break;
			}
		}

		public override void RenderForm()
		{
			Html html = new Html();
			m_Form = new DistributionListForm();
			m_Form.Title = _("MSGID_MAIL_ADD_DISTRIBUTION_LIST");
			m_Form.Mode = FormTable.FormTableMode.Add;
			m_Form.Command += new CommandEventHandler(Add_DistributionList);
			this.HelpId = "wvh_Adding_a_distribution_list";
			html += m_Form;
			SetHtml(html);
		}
	}
}
