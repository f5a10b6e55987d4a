/*
 * Configures the sold-capacity fliplist with optional service and resource columns. The resource
 * name is a link to the resource overview, built from ResourceID. The actions column adds a
 * confirmed reclaim action tied to NotProvisioned. Its commands go to ParentCommandHandler.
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
public class SoldCapacityFliplist : LanmeFen.UI.Fliplist.Fliplist
{
	/// <summary>
	/// Both flags are read in OnInit, so they must be set before the control initializes.
	/// </summary>
	public bool DisplayService = true;
	public bool DisplayProvisioned = true;

	protected override void OnInit(EventArgs e)
	{	
		Title = _("MSGID_46");

		// columns start
		if (DisplayService)
		{
			AddColumn("QuotaGroupDescription", _("MSGID_980"), true, true, false);
		}
		AddColumn("RoleName", _("MSGID_990"), true, true, false);

		if ( DisplayProvisioned )
		{
			HLinkColumn resName = new HLinkColumn("ResourceName", _("MSGID_518")); // Resource
			// ResourceID is an empty string for rows without a resource, so the link's id
			// parameter is then empty.
			resName.DataNavigateUrlField = "ResourceID";
			resName.DataNavigateUrlFormatString = "../server/resource_overview.aspx?ResourceID={0}";
			AddColumn(resName, true, true, false);
		}

		// Actions
		ActionsColumn actions = new ActionsColumn("ID", _("MSGID_892")); // Actions
		actions.Actions += Fliplist.Action.NoAction;
		// Confirm type, keyed to the NotProvisioned field like the transfer action elsewhere.
		Fliplist.Action reclaimAction = new Fliplist.Action("NotProvisioned" , ActionType.Confirm);
		reclaimAction.Text = _("MSGID_363"); // Reclaim
		actions.Actions += reclaimAction;
		actions.Command += new CommandEventHandler(ParentCommandHandler);
		actions.ItemStyle.Width = new Unit(120, UnitType.Pixel);
		AddColumn(actions);
		
	}
}
}
