using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Minonex;
using Minonex.CP;
using Minonex.CP.Lib;
using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.Validator;
using Minonex.WVH;
using Minonex.WVH.BB;
using Minonex.CP.services;

using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.rm.pool
{
/// <summary>
/// Pool Server Resources List page takes care of following actions:
/// 1. list of servers created in a pool
/// 2. actions search, resource overview and resource edit
/// </summary>
[SecRoleAccess(SecondaryLoginRole.Admin)]
public partial class pool_server_list : SinglePoolPage
{	
	private SearchResourceFliplist serverlist;
	private PurchasedCapacityFliplist capacitylist;

	protected override void RenderCanvas(ref Html html)
	{
		serverlist = new SearchResourceFliplist();
		serverlist.DisplayPool = false;
		serverlist.DataSource = new PoolResourcesDataSource(this.PoolID);						// Sets up DataSource
		serverlist.Command += new CommandEventHandler(ServerList_Action_Handler);			// handles SearchResourceFliplist commands.
		HelpId = "pool_resources_page";
		html = html + serverlist;							// adds the serverlist fliplist to the html	
		html = html + "<BR>";

		if (!Minonex.CP.Lib.Globals.IsISP)
		{
			capacitylist = new PurchasedCapacityFliplist();
			capacitylist.DataSource = new PoolPurchasedCapacityDataSource(this.PoolID,this.PoolRoleID );			
			capacitylist.Command += new CommandEventHandler(CapacityList_Action_Handler);
			html = html + capacitylist;							// adds the capacitylist fliplist to the html						
		}
		
	}
	
	protected void ServerList_Action_Handler(object sender, CommandEventArgs e)
	{
		string rid = (string)e.CommandArgument;
		((SearchResourceDataSource)this.serverlist.DataSource).GetResourceData(rid);
		
		switch ( e.CommandName )	{			
			case "overview":												// goes to resource overview page
				Globals.LoginLevelData["selectedResourceID"] = rid;
				Response.Redirect("../server/resource_overview.aspx");
				break;	
			case "edit":													// goes to resource edit page
				Globals.LoginLevelData["selectedResourceID"] = rid;
				Response.Redirect("../server/resource_edit.aspx");
				break;	
			default:
				break;
		}
	}
}
}
