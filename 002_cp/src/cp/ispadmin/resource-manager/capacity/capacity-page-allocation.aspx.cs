/*
 * Lists the allocations of the current capacity and opens a chosen one in
 * allocation_overview.aspx. Before leaving, the handler stores the current CapacityID and
 * returnURL under backup keys and replaces them. When this page opens again, OnInit puts the
 * backups back before the base class reads CapacityID.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Minonex;
using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.DataUtil;
using LanmeFen.Security;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Fliplist;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.Interfaces.Provisioning;
using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin.rm.capacity
{
	[SecRoleAccess(SecondaryLoginRole.Reseller)]
	public class allocation_list : CapacityPage
	{
		private CapacityAllocationFliplist m_Fliplist;

		protected override void OnInit(EventArgs e)
		{
			// For example, viewing capacity 5 and opening allocation 12 leaves CapacityID at 12
			// and BkpCapacityID at 5. Returning here restores CapacityID to 5 and removes the
			// backup.
			if(Globals.LoginLevelData.Contains("BkpCapacityID"))
			{
				Globals.LoginLevelData["CapacityID"] =
					Globals.LoginLevelData["BkpCapacityID"];
				
				Globals.LoginLevelData.Remove("BkpCapacityID");
			}
			if(Globals.LoginLevelData.Contains("BkpReturnURL"))
			{
				Globals.LoginLevelData["returnURL"] =
					Globals.LoginLevelData["BkpReturnURL"];
				
				Globals.LoginLevelData.Remove("BkpReturnURL");
			}

			

			base.OnInit(e);


		}

		public override void RenderCanvas(ref Html html)
		{

			m_Fliplist = new CapacityAllocationFliplist
				();
			m_Fliplist.DataSource
				= new CapacityAllocationDataSource
				(CapacityID);
			m_Fliplist.Command += new CommandEventHandler
					(AllocationList_Action_Handler);
			
			html += m_Fliplist;
		}

		protected void AllocationList_Action_Handler(object sender, 
			CommandEventArgs e)
		{
			// The argument is parsed before the command is checked, so it must be numeric for
			// every command.
			int capacityID = Convert.ToInt32(e.CommandArgument);
			
			switch(e.CommandName)
			{
				case "overview":
					Globals.LoginLevelData["BkpCapacityID"] =
						Globals.LoginLevelData["CapacityID"];
					Globals.LoginLevelData["CapacityID"] = capacityID;

					Globals.LoginLevelData["BkpReturnURL"] =
						Globals.LoginLevelData["returnURL"];
					Globals.LoginLevelData["returnURL"] =
						"capacity/allocation_list.aspx";

					Response.Redirect("allocation_overview.aspx");
					break;
			}
		}
	}
}
