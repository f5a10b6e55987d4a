using System;
using System.Web.UI.WebControls;
using Minonex.CP.Lib;
using Minonex.ResourceManager;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.rm.server
{
	/// <summary>
	/// The server's sold capacity list's other half: its commands, as the pool's sold
	/// capacity list has them. Overview opens the capacity (its id and pool in the login
	/// level data); remove takes the capacity back from the reseller it was sold to.
	/// </summary>
	public partial class resource_sold_capacity_list
	{
		protected void CapacityList_Action_Handler(object sender, CommandEventArgs e)
		{
			int cid = Convert.ToInt32(e.CommandArgument);
			switch (e.CommandName)
			{
				case "overview":
					Globals.LoginLevelData["CapacityID"] = cid;
					Globals.LoginLevelData["PoolID"] = (int) Resource.poolId;
					Globals.LoginLevelData["returnURL"] = "/server/resource_sold_capacity_list.aspx";
					Globals.LoginLevelData["rHelpID"] = "capacity_allocation_detail";
					Response.Redirect("../capacity/capacity_overview.aspx");
					break;
				case "remove":
					try
					{
						CapacityData cd = new CapacityData();
						cd.id = cid;
						IProvEngine resCon = ConnectionManager.CurrentProvEngine();
						resCon.UndelegateCapacity(cd, null);
					}
					catch (Exception exe)
					{
						this.SetSessionErrorMessage(this._("MSGID_113"), exe);
					}
					Response.Redirect("resource_sold_capacity_list.aspx");
					break;
				default:
					break;
			}
		}
	}
}
