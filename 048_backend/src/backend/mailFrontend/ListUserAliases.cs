/*
 * Page listing user aliases. Unlike the domain and list pages, it derives from
 * mailsvcUserOrgAdminPage and uses VSCUBackend both for reading, through UserAliasListData, and
 * for deleting.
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
	public class ListUserAliases : mailsvcUserOrgAdminPage
	{

		public override void RenderForm()
		{
			Html html = new Html();
			UserAliasList userAlias = new UserAliasList();
			userAlias.GlobalActions.Add(new ToolbarLink(_("Add"), "AddUserAlias.aspx"));
			userAlias.Command += new CommandEventHandler(UserAlias_Action_Handler);
			userAlias.DataSource = new UserAliasListData(VSCUBackend);
			this.HelpId = "wvh_viewing_user_aliases";
			html += userAlias;
			SetHtml(html);
		}

		private void UserAlias_Action_Handler(object sender, CommandEventArgs e)
		{
			HttpResponse response = HttpContext.Current.Response;
			// Only "remove" is handled, and its argument is the alias from the "UserAlias" column.
			// A failed delete records a localized error, and the redirect to ListUserAliases.aspx
			// follows in both cases.
			if(e.CommandName == "remove")
			{
				string userAliasName = e.CommandArgument.ToString();
				try
				{
					VSCUBackend.DeleteUserAlias((string)e.CommandArgument);
				}
				catch(Exception ex)
				{
					string errorMsg = String.Format(_("Cannot remove user alias.<BR> Exception: {0}"), I18N.Helper.GetLocalizedMessage(ex));
					SetErrorMessage(errorMsg);
				}
				response.Redirect("ListUserAliases.aspx", false);
			}
		}
	}
}
