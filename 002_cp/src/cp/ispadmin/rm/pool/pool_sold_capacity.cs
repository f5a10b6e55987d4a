/*
 * Shows the capacity delegated from the current pool in a fliplist and handles its row commands.
 * "overview" saves the capacity and pool IDs, a return URL and a help ID in login-level data, then
 * redirects to the capacity overview page. "remove" undelegates the capacity through the
 * provisioning engine, saves any failure as a session error message, and redirects back so the
 * list reloads.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Minonex;
using Minonex.CP;
using Minonex.CP.Lib;
using Minonex.CP.services;
// NTLocale Information
using Minonex.CP.Localization;

using Minonex.WVH;
using Minonex.WVH.BB;
using LanmeFen;
using LanmeFen.WVH;
using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.Validator;

// Resource Manager Classes
using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.rm.pool
{
	/// <summary>
	/// Pool Capacity Delegation List page takes care of following actions:
	/// 1. list of capacity delegation in a pool
	/// 2. actions search and capacity overview
	/// </summary>
	[SecRoleAccess(SecondaryLoginRole.Admin)]
	public class pool_sold_capacity_list : SinglePoolPage
	{	
		protected override void RenderCanvas(ref Html html)
		{
			SoldCapacityFliplist capacitylist = new SoldCapacityFliplist();
			HelpId = "pool_capacity_page";
			// The data source is scoped to both the pool ID and the pool role ID, and the handler
			// is attached before the list is added to the html.
			capacitylist.DataSource = new PoolSoldCapacityDataSource(this.PoolID, this.PoolRoleID);			
			capacitylist.Command += new CommandEventHandler(CapacityList_Action_Handler);
			html = html + capacitylist;							// adds the capacitylist fliplist to the html			
		}
		
		protected void CapacityList_Action_Handler(object sender, CommandEventArgs e)
		{
			// Every command arrives with a capacity ID as its argument; a non-numeric argument
			// throws here before any branch runs.
			int cid = Convert.ToInt32(e.CommandArgument);
			
			switch ( e.CommandName )	{			
				case "overview":	
					// The target page gets its values from login-level data, because the redirect
					// URL carries no parameters.
					Globals.LoginLevelData["CapacityID"] = cid;
					Globals.LoginLevelData["PoolID"] = this.PoolID;
					Globals.LoginLevelData["selectedPoolID"] = this.PoolID;
					Globals.LoginLevelData["returnURL"] = "/pool/pool_sold_capacity_list.aspx";
					Globals.LoginLevelData["rHelpID"] = "capacity_allocation_detail";
					Response.Redirect("../capacity/capacity_overview.aspx");		// goes to capacity overview page
					break;	
				case "remove":
					try {
						// Only the ID is filled in on the CapacityData passed to
						// UndelegateCapacity.
						CapacityData cd=new CapacityData();
						cd.id=cid;
						IProvEngine resCon = ConnectionManager.CurrentProvEngine();							
						resCon.UndelegateCapacity(cd, null);
					} catch(Exception exe) {
						// The message is stored at session level so that it is still there after
						// the redirect below.
						this.SetSessionErrorMessage(this._("MSGID_113"), exe);
					}
					// The redirect sits outside the try and runs after both success and failure.
					Response.Redirect("pool_sold_capacity_list.aspx");
					break;	
				default:
					break;
			}
		}
	}
}
