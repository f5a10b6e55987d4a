/*
 * Page listing mailing lists. RenderForm binds a MailingListList to MailingListListData over
 * VSCBackend, adds an Add link to AddMailingList.aspx and handles grid commands in
 * MailingList_Action_Handler. The grid's own Edit link leads to ListMailingListMembers.aspx.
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
	public class ListMailingLists : mailsvcOrgAdminPage
	{

		public override void RenderForm()
		{
			Html html = new Html();
			MailingListList mailingList = new MailingListList();
			
			mailingList.GlobalActions.Add(new ToolbarLink(_("Add"), "AddMailingList.aspx"));
			mailingList.Command += new CommandEventHandler(MailingList_Action_Handler);
			this.HelpId = "wvh_Viewing_mailing_lists";
			mailingList.DataSource = new MailingListListData(VSCBackend);
		
			html += mailingList;
			SetHtml(html);
		}

		private void MailingList_Action_Handler(object sender, CommandEventArgs e)
		{
			HttpResponse response = HttpContext.Current.Response;
			// Only "remove" acts. It deletes the list named by the argument, records a localized
			// error on failure, and reloads this page in either case.
			if(e.CommandName == "remove")
			{
				string mailingListName = e.CommandArgument.ToString();
				try
				{
					VSCBackend.DeleteMailingList((string)e.CommandArgument);
				}
				catch(Exception ex)
				{
					string errorMsg = String.Format(_("Cannot remove mailing list.<BR> Exception: {0}"), I18N.Helper.GetLocalizedMessage(ex));
					SetErrorMessage(errorMsg);
				}
				response.Redirect("ListMailingLists.aspx", false);
			}
		}
	}
}
