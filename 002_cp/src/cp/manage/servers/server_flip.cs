/*
 * Builds the server list grid. The data source asks the provisioning engine for the servers
 * matching the grid's search and flattens each one into a table row. The fliplist binds its
 * columns, filters and row actions to those column names, so the names used in GetData and OnInit
 * must match. Row action clicks are passed to ParentCommandHandler rather than handled here.
 */
namespace Minonex.CP.ispadmin.sdpmgmt
{
	using System;
	using System.Data;
	using System.Web.UI.WebControls;
	using LanmeFen;
	using LanmeFen.DataBase;
	using LanmeFen.UI.Fliplist;
	using Action = LanmeFen.UI.Fliplist.Action;
	using Minonex.CP.Lib;
	using Minonex.WVH;

	public class SystemServersDataSource : DBDataSource
	{
		protected override DataView GetData(SearchObject search)
		{
			// make a temp list of servers
			SystemServerList listServers;

			// If the engine call fails, an error is shown and an empty list is used instead, so
			// the grid still renders with zero rows.
			try
			{
				// get the servers
				listServers = ConnectionManager.CurrentProvEngine().GetSystemServerList(search);
				// itemCount takes the engine's totalCount rather than the length of the returned
				// array.
				itemCount = listServers.totalCount;
			}
			catch (Exception exp)
			{
				SetErrorMessage(_("MSGID_1179"), exp);    
				listServers = new SystemServerList();
				listServers.servers = new SystemServerData[0];
				listServers.totalCount = 0;
			}

			// make the fliplist data
			DataTable dt = new DataTable("Fliplist Data Table");
			dt.Columns.Add(new DataColumn("id", typeof(System.Int32)));
			dt.Columns.Add(new DataColumn("status", typeof(System.Boolean)));
			dt.Columns.Add(new DataColumn("reboot", typeof(System.Boolean)));
			dt.Columns.Add(new DataColumn("name", typeof(System.String)));
			dt.Columns.Add(new DataColumn("externalname", typeof(System.String)));
			dt.Columns.Add(new DataColumn("type", typeof(System.String)));
        
			foreach (SystemServerData server in listServers.servers)
			{
				DataRow row = dt.NewRow();

				row["id"] = server.SystemServerID.ID;
				row["status"] = server.IsEnabled;
				// reboot is the inverse of status, e.g. a disabled server yields status false and
				// reboot true; the "reboot" action is keyed to this column.
				row["reboot"] = !server.IsEnabled;
				row["name"] = server.Name;
				row["type"] = SystemServerHelper.ServerTypeName(server.Type);
				// A null display name is stored as an empty string.
				if (server.ExternalName == null)
					row["externalname"] = "";
				else
					row["externalname"] = server.ExternalName;

				dt.Rows.Add(row);
			}
        
			return dt.DefaultView;
		}
	}

	public class SystemServersFliplist : LanmeFen.UI.Fliplist.Fliplist
	{
		protected override void OnInit(EventArgs e)
		{
			// general fliplist setup
			ID = "systemserverlist";
			this.Title = _("MSGID_72");		// Secondary servers

			// Filters
			Filters.Values = new Filter[] {
				new Filter(_("MSGID_276")),
				new Filter(_("MSGID_992"),
					new Comparison[] { new Comparison("IsEnabled", "1") }),
				new Filter(_("MSGID_283"),
					new Comparison[] { new Comparison("IsEnabled", "0") })
			};

			StatusColumn sc = new StatusColumn("status", _("MSGID_261"));
			sc.StatusOnToolTip = _("MSGID_992");		// Enabled
			sc.StatusOffToolTip = _("MSGID_283");		// Disabled
			AddColumn(sc);

			// Both the name and display-name cells link to the detail page with the row's id in
			// place of {0}, e.g. id 7 gives server_detail.aspx?id=7.
			HLinkColumn nc = new HLinkColumn("name", _("MSGID_1035"));
			nc.DataNavigateUrlField = "id";
			nc.DataNavigateUrlFormatString = "server_detail.aspx?id={0}";
			AddColumn(nc, true, true, false);
			
			HLinkColumn sn = new HLinkColumn("externalname", _("MSGID_889"));
			sn.DataNavigateUrlField = "id";
			sn.DataNavigateUrlFormatString = "server_detail.aspx?id={0}";
			AddColumn(sn, true, true, false);

			AddColumn("type", _("MSGID_172"));

			// Actions
			ActionsColumn ac = new ActionsColumn("id", _("MSGID_892"));
			ac.Actions += new ActionLink(ActionType.DETAIL, "server_detail.aspx?id={0}");
			ac.Actions += new ActionLink(ActionType.EDIT, "server_edit.aspx?id={0}");
			ac.Actions += new Action("status", ActionType.FLIP_STATUS, _("MSGID_188"), _("MSGID_407"));
			ac.Actions += new Action("reboot", "reboot", _("MSGID_542"), "restartserver.gif");
			ac.Command += new CommandEventHandler(ParentCommandHandler);
			ac.ItemStyle.Width = new Unit(120, UnitType.Pixel);

			AddColumn(ac);

			SortField = "name";
		} 
	}
}
