using System;
using System.Web.UI.WebControls;
using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin.rm.pool
{
	/// <summary>
	/// The pool's server list's other half: the commands of the capacity a reseller
	/// bought into the pool. Overview opens the capacity, transfer moves it to another
	/// of the reseller's pools; both pages find the capacity and its pool in the login
	/// level data, as the pool's sold capacity list leaves them.
	/// </summary>
	public partial class pool_server_list
	{
		protected void CapacityList_Action_Handler(object sender, CommandEventArgs e)
		{
			int cid = Convert.ToInt32(e.CommandArgument);
			Globals.LoginLevelData["CapacityID"] = cid;
			Globals.LoginLevelData["PoolID"] = this.PoolID;
			Globals.LoginLevelData["selectedPoolID"] = this.PoolID;
			Globals.LoginLevelData["returnURL"] = "/pool/pool_server_list.aspx";
			switch (e.CommandName)
			{
				case "overview":
					Globals.LoginLevelData["rHelpID"] = "capacity_allocation_detail";
					Response.Redirect("../capacity/capacity_overview.aspx");
					break;
				case "transfer_capacity":
					Response.Redirect("../capacity/capacity_transfer.aspx");
					break;
				default:
					break;
			}
		}
	}
}
