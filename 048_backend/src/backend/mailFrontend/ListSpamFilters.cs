/*
 * Page listing spam filter entries. RenderForm binds a SpamFilterList to SpamFilterListData over
 * VSCBackend, adds an Add link to AddSpamFilter.aspx and routes grid commands to
 * SpamFilterList_Action_Handler.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;

using LanmeFen;
using Minonex.CP.Lib;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI;
using LanmeFen.UI.I18N;
using Minonex.CP.Lib.Pages;
using I18N = LanmeFen.UI.I18N;

namespace Minonex.Services.mail
{
	public class ListSpamFilters : mailsvcOrgAdminPage
	{

		public override void RenderForm()
		{
			Html html = new Html();
			SpamFilterList spamFilter = new SpamFilterList();
			spamFilter.GlobalActions.Add(new ToolbarLink(_("Add"), "AddSpamFilter.aspx"));
			spamFilter.Command += new CommandEventHandler(SpamFilterList_Action_Handler);
			spamFilter.DataSource = new SpamFilterListData(VSCBackend);
			this.HelpId = "wvh_list_spam_filter";

			html += spamFilter;
			SetHtml(html);
		}

		private void SpamFilterList_Action_Handler(object sender, CommandEventArgs e)
		{
			HttpResponse response = HttpContext.Current.Response;
			if(e.CommandName == "remove")
			{
				string spamFilterName = e.CommandArgument.ToString();
				try
				{
					// The argument is the entry's SpamFilterAddress value from the "SpamFilter"
					// column. Whether the delete succeeds or throws, the page then redirects to
					// itself and the request is left to finish.
					VSCBackend.DeleteSpamFilter((string)e.CommandArgument);
				}
				catch(Exception ex)
				{
					string errorMsg = String.Format(_("Cannot remove spam filter.<BR> Exception: {0}"), I18N.Helper.GetLocalizedMessage(ex));
					SetErrorMessage(errorMsg);
				}
				response.Redirect("ListSpamFilters.aspx", false);
			}
		}
	}
}
