using System;
using System.Web.UI.WebControls;

namespace Minonex.CP.siteadmin.services
{
	/// <summary>
	/// The half of the site service's overview page that answers its components list: a component's
	/// overview or edit action opens that component's own page (the one its plug-in names) for the
	/// component the row carries.
	/// </summary>
	public partial class service_overview
	{
		private void ActionHandler(object sender, CommandEventArgs e)
		{
			ComponentIdentifierBundle component = ComponentIdentifierBundle.Deserialize((string) e.CommandArgument);
			string page = null;
			if (e.CommandName == "overview")
			{
				page = component.OverviewPageUrl;
			}
			else if (e.CommandName == "edit")
			{
				page = component.EditPageUrl;
			}
			if (page == null)
			{
				return;
			}
			Response.Redirect(String.Format("{0}?scid={1}&vscid={2}&sid={3}", page, component.SCKey.ID,
				component.VSCKey.ID, component.serviceID), false);
		}
	}
}
