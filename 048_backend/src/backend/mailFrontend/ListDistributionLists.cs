/*
 * Page listing distribution lists. RenderForm builds a DistributionListList with an Add link,
 * binds it to DistributionListListData over VSCBackend and subscribes to its commands. Only
 * "remove" is acted on.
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
	public class ListDistributionLists : mailsvcOrgAdminPage
	{

		public override void RenderForm()
		{
			Html html = new Html();
			DistributionListList distributionList = new DistributionListList();
			distributionList.GlobalActions.Add(new ToolbarLink(_("Add"), "AddDistributionList.aspx"));
			distributionList.Command += new CommandEventHandler(DistributionList_Action_Handler);
			distributionList.DataSource = new DistributionListListData(VSCBackend);
			this.HelpId = "wvh_distribution_list";

			html += distributionList;
			SetHtml(html);
		}

		private void DistributionList_Action_Handler(object sender, CommandEventArgs e)
		{
			HttpResponse response = HttpContext.Current.Response;
			if(e.CommandName == "remove")
			{
				string distributionListName = e.CommandArgument.ToString();
				try
				{
					// The argument is the value from the grid's "DistributionList" column, that
					// is, the list name.
					VSCBackend.DeleteDistributionList((string)e.CommandArgument);
				}
				catch(Exception ex)
				{
					string errorMsg = String.Format(_("Cannot remove distribution list.<BR> Exception: {0}"), I18N.Helper.GetLocalizedMessage(ex));
					SetErrorMessage(errorMsg);
				}
				// The redirect runs whether the delete succeeded or threw. Passing false lets the
				// request finish instead of ending it at once.
				response.Redirect("ListDistributionLists.aspx", false);
			}
		}
	}
}
