/*
 * Configures the purchased-capacity fliplist. It offers three filters on ResourceName and shows
 * service, source pool and resource columns. An actions column keyed on ID adds a
 * transfer_capacity action with assign.gif, tied to the NotProvisioned field. Its commands go to
 * ParentCommandHandler.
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
public class PurchasedCapacityFliplist : LanmeFen.UI.Fliplist.Fliplist
{
	protected override void OnInit(EventArgs e)
	{	
		Title = _("MSGID_47");

		// filter for not assigned
		Comparison[] assignedFilters =
		{
			new Comparison("ResourceName", CompareType.Equals, null)
		};

		// filter for assigned
		Comparison[] unassignedFilters =
		{
			new Comparison("ResourceName", CompareType.NotEquals, null)
		};

		Filters.Values = new Filter[] 
		{ 
			new Filter(_("MSGID_276"), new Comparison[0]), // ALL
			new Filter(_("MSGID_144"), assignedFilters), // NOT ASSIGNED 
			new Filter(_("MSGID_422"), unassignedFilters) // ASSIGNED 
		};

		AddColumn("QuotaGroupDescription", _("MSGID_980")); // Service
		AddColumn("SourcePool", _("MSGID_168")); // Pool
		AddColumn("ResourceName", _("MSGID_518")); // Resource

		// Actions
		ActionsColumn actions = new ActionsColumn("ID", _("MSGID_892") ); // Actions
		actions.Actions += Fliplist.Action.NoAction;
		// The command name "transfer_capacity" is what ParentCommandHandler receives when this
		// action is used.
		actions.Actions += new Fliplist.Action( "NotProvisioned" , "transfer_capacity",_("MSGID_48") , 
			"assign.gif" );
		actions.Command += new CommandEventHandler( ParentCommandHandler );
		actions.ItemStyle.Width = new Unit(120, UnitType.Pixel);
		AddColumn(actions);
	}
}
}
