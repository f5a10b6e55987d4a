/*
 * Toolbar for capacity pages, placed at the top with a separator. IsAllocation starts false and is
 * set by CapacityPage when the capacity is provisioned and held by the working reseller.
 */
using Minonex;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.TreeFliplist;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin.rm.capacity
{
	public class CapacitySingularToolbar : IEToolbar
	{
		public bool IsAllocation;

		public CapacitySingularToolbar()
		{
			ToolbarCommand += new System.Web.UI.WebControls.CommandEventHandler
					(OnToolbarCommand);

			MenuPosition = Position.NORTH;
			NeedSeparator = true;
			IsAllocation = false;
		}

		private void OnToolbarCommand(object sender, 
				      System.Web.UI.WebControls.CommandEventArgs e)
		{
		}
	}
}
