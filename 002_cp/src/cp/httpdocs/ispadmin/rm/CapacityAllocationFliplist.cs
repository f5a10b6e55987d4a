/*
 * Sets up a capacity allocation fliplist when the control initializes. It adds data columns for
 * quota group description, role name and resource name. These names match columns built by
 * PoolCapacityDataSource.GetData. Last comes an actions column keyed on the ID field.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Web.UI.WebControls;
using Minonex.ControlPanel;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Controls;
using LanmeFen.DataBase;
using Minonex.CP.Lib;
using Minonex.WVH;
using Minonex.ResourceManager;
using Fliplist = LanmeFen.UI.Fliplist;

namespace Minonex.CP.ispadmin.rm {
public class CapacityAllocationFliplist : LanmeFen.UI.Fliplist.Fliplist
{
	protected override void OnInit(EventArgs e)
	{	
		Title = _("MSGID_46");

		// columns start		
		AddColumn("QuotaGroupDescription", _("MSGID_980"), true, false, false);
		AddColumn("RoleName", _("MSGID_990"), true, false, false);
		AddColumn("ResourceName", _("MSGID_518"), true, false, false);

		// Actions

		ActionsColumn actions = new ActionsColumn("ID", _("MSGID_892") ); // Actions
		// Only the NoAction entry is registered, so this list offers no per-row operations.
		actions.Actions += Fliplist.Action.NoAction;
		// Commands from the actions column are routed to the inherited ParentCommandHandler.
		actions.Command += new CommandEventHandler( ParentCommandHandler );
		actions.ItemStyle.Width = new Unit(120, UnitType.Pixel);
		AddColumn(actions);
	}
}
}
