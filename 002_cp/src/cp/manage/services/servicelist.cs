/*
 * Defines the service grid. Its columns, links and row actions are bound to named fields of the
 * data source. The suspend/resume action is added only when the constructor flag is set. OnInit
 * reads that flag, so it must be given at construction. Row action clicks are passed on through
 * ParentCommandHandler.
 */
namespace Minonex.CP.ispadmin.services
{
	using System;
	using System.Web.UI.WebControls;
	using LanmeFen.UI.Fliplist;
	using Action = LanmeFen.UI.Fliplist.Action;

	public class ServicesList : LanmeFen.UI.Fliplist.Fliplist
	{
		private bool enableSuspendResume;
		public ServicesList(bool enableSuspendResume)
		{
			this.enableSuspendResume = enableSuspendResume;
		}

		protected override void OnInit(EventArgs e)
		{
			// general fliplist setup
			ID = "services";
			this.Title = _("MSGID_1014");		// Services
			ShowAlwaysAllItems = true;

			// Status Column
			StatusColumn sc = new StatusColumn("ServiceStatus", _("MSGID_261"));
			sc.StatusOnToolTip = _("MSGID_992");		// Enabled
			sc.StatusOffToolTip = _("MSGID_283");		// Disabled
			AddColumn(sc);

			// Name
			HLinkColumn servicelink = new HLinkColumn("hasoverview", "ServiceName", _("MSGID_1035") /* "Name" */);
			servicelink.DataNavigateUrlField = "ServiceID";
			// Links back to list.aspx with the service's ID, e.g. 12 gives list.aspx?ServiceID=12,
			// which that page turns into a redirect to the service's overview page.
			servicelink.DataNavigateUrlFormatString = "list.aspx?ServiceID={0}";
			servicelink.DisabledLinkToolTip = _("MSGID_302");
			AddColumn(servicelink, true, false, false);
      
			// Version - actual plugin version.
			AddColumn("ServiceVersion", _("MSGID_537"));

			IconsColumn iconCol = new IconsColumn("servicecomp", _("MSGID_39"));
			AddColumn(iconCol);

			ActionsColumn actionscol = new ActionsColumn ("ServiceID", _("MSGID_892"));
			actionscol.Actions += new	Action("hasoverview", ActionType.DETAIL);
			actionscol.Actions += new	Action("hasedit", ActionType.EDIT);
			if (enableSuspendResume)
			{
				string defaultTitle = _("MSGID_188");
				actionscol.Actions += new Action("ServiceStatus", ActionType.FLIP_STATUS, defaultTitle, _("MSGID_407") /* "Resume" */);

				// The column is widened only when the flip-status action is added.
				actionscol.ItemStyle.Width = new Unit(90, UnitType.Pixel);
			}

			actionscol.Command += new CommandEventHandler (ParentCommandHandler);
			AddColumn(actionscol);
		}
	}
}
