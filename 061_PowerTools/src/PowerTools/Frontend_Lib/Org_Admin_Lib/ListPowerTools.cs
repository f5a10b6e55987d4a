/*
 * Entry page of the org admin power tool pages. It renders a fliplist filled by a
 * PowerToolsDataSource over the page's backend, with ShowAlwaysAllItems set.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.CP;
using Minonex.CP.Lib;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.DataBase;
using LanmeFen.Logger;

namespace Minonex.Services.PowerTools.Frontend.OrgAdmin
{
	public class ListPowerTools : PowerToolsOrgAdminPage
	{
		public override void RenderForm()
		{
			// very simple for now... 
			LanmeFen.UI.Html html = new LanmeFen.UI.Html();
			
			PowerToolsFliplist fliplist = new PowerToolsFliplist();
			fliplist.ShowAlwaysAllItems = true;
			fliplist.DataSource = new PowerToolsDataSource(VSCBackend);
				
			HelpId = "wvh_list_powertool";
				
			html += fliplist;

			SetHtml( html );
		}
	}
}
