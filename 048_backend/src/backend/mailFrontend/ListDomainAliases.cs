/*
 * Page listing domain aliases. RenderForm wires a DomainAliasList to DomainAliasListData over
 * VSCBackend, adds an Add link to AddDomainAlias.aspx, and routes grid commands to
 * DomainAlias_Action_Handler.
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
	public class ListDomainAliases : mailsvcOrgAdminPage
	{

		public override void RenderForm()
		{
			Html html = new Html();
			DomainAliasList domainAlias = new DomainAliasList();
			domainAlias.GlobalActions.Add(new ToolbarLink(_("Add"), "AddDomainAlias.aspx"));
			domainAlias.Command += new CommandEventHandler(DomainAlias_Action_Handler);
			domainAlias.DataSource = new DomainAliasListData(VSCBackend);
			this.HelpId = "wvh_Viewing_domain_aliases";
			html += domainAlias;
			SetHtml(html);
		}

		private void DomainAlias_Action_Handler(object sender, CommandEventArgs e)
		{
			HttpResponse response = HttpContext.Current.Response;
			// Only "remove" is handled and other command names are ignored. The argument is the
			// alias from the "DomainAlias" column. The page redirects to itself even when the
			// delete throws, after recording the localized error.
			if(e.CommandName == "remove")
			{
				string domainAliasName = e.CommandArgument.ToString();
				try
				{
					VSCBackend.DeleteDomainAlias((string)e.CommandArgument);
				}
				catch(Exception ex)
				{
					string errorMsg = String.Format(_("Cannot remove domain alias.<BR> Exception: {0}"), I18N.Helper.GetLocalizedMessage(ex));
					SetErrorMessage(errorMsg);
				}
				response.Redirect("ListDomainAliases.aspx", false);
			}
		}
	}
}
