/*
 * Lists every data source for the working site and handles deleting one. Toolbar links open the
 * add page with "type" set to each backend name. `DataSourceListData` turns the backend's
 * name-to-type dictionary into a table. In that table, each row carries an `ODBCDataSource` that
 * the view, edit and delete actions use. `ODBCDrivers` holds two display names, which are shown to
 * users and stored as `Driver` in the form, and two backend names, which serve as type keys in
 * query strings and backend calls.
 */
using System;
using System.Collections;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.I18N;
using LanmeFen.UI.Fliplist;
using Action = LanmeFen.UI.Fliplist.Action;
using LanmeFen.WVH;
using Minonex.CP.Lib.Pages;
using Minonex.CP.siteadmin;
using Minonex.WVH;

namespace Minonex.Services.ODBC
{
	public class odbc_list : ODBCOrgAdminPage
	{
		public override void RenderForm()
		{
			Html HtmlContent = new Html();
			DataSourceList dataSourceList = new DataSourceList();
			// The backend name is URL-encoded into "type", which `odbc_add` reads back in
			// `ReadQueryString`.
			dataSourceList.GlobalActions.Add(new ToolbarLink(_("MSGID_WVH_295803F1"), "add.aspx?type="+  HtmlUtil.UrlEncode(ODBCDrivers.SQLDSNBackendName)));
			dataSourceList.GlobalActions.Add(new ToolbarLink(_("MSGID_WVH_3762EBA8"), "add.aspx?type="+  HtmlUtil.UrlEncode(ODBCDrivers.AccessDSNBackendName)));
			SiteInfo SiteInfo = Minonex.CP.Lib.Globals.WorkingSiteInfo();
			dataSourceList.DataSource = new DataSourceListData(this.VSCBackend, SiteInfo.Site.Name);
			dataSourceList.Command +=new CommandEventHandler(OnDataSourceListCommand);
			this.HelpId = "iis_odbc_list_ds";
			HtmlContent += dataSourceList;
			SetHtml(HtmlContent);
		}

		private void OnDataSourceListCommand(object sender, CommandEventArgs e)
		{
			// Only "remove" is handled here. View and modify are plain links.
			if(e.CommandName != "remove")
			{
				return;
			}
			// The argument is the `ODBCDataSource` stored in the "datasource_info" column, the
			// column that `ActionsColumn` is bound to.
			ODBCDataSource dataSource = (ODBCDataSource) e.CommandArgument;

			try
			{
				string dataSourceDelete;
				// Any driver other than "access" is deleted as a SQL data source.
				if(dataSource.Driver == ODBCDrivers.AccessDSNBackendName)
					dataSourceDelete = ODBCDrivers.AccessDSNBackendName;
				else
					dataSourceDelete = ODBCDrivers.SQLDSNBackendName;

				VSCBackend.DeleteDataSource(dataSource.DataSourceName, dataSourceDelete);
				// Redirecting reloads the list, so the deleted entry disappears.
				Response.Redirect("list.aspx");
			}
			catch (Exception exp)
			{
				this.SetErrorMessage(_("MSGID_WVH_125400CD"), exp);
			}
		}
	}

	internal class DataSourceList : Fliplist
	{
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			this.ID = "datasources";
			this.Title = _("MSGID_WVH_BA43B74");
			this.ShowAlwaysAllItems = true;
			
			ActionsColumn actionsCol = new ActionsColumn("datasource_info");
			// `{0}` is filled from the "datasource_info" column. `odbc_edit` parses that value
			// back with `ODBCDataSource(string)`.
			actionsCol.Actions += new ActionLink(ActionType.View,"overview.aspx?datasource_info={0}");
			actionsCol.Actions += new ActionLink(ActionType.Modify,"edit.aspx?datasource_info={0}");
			// Delete is a command rather than a link. Its event goes through
			// `ParentCommandHandler` instead of navigating.
			actionsCol.Actions += new Action(ActionType.Delete,false);
			actionsCol.Command += new CommandEventHandler(ParentCommandHandler);
			AddColumn(actionsCol);

			HLinkColumn name = new HLinkColumn("DataSourceName" , _("MSGID_WVH_1D5B4EB9"));
			name.DataNavigateUrlField = "datasource_info";
			name.DataNavigateUrlFormatString = "overview.aspx?datasource_info={0}";
			AddColumn(name,true,false,false);

			string Driver = _("MSGID_WVH_3203D2A0");
			AddColumn("Driver", Driver,true,false,false);
		}
	}

	internal class DataSourceListData : DataSource
	{
		private string _sitename;

		private ODBCVSCBackend _backend = null;
		
		public DataSourceListData(ODBCVSCBackend backend, string sitename)
		{
			_backend = backend;
			_sitename = sitename;
		}

		protected override DataView GetData()
		{
			// The dictionary maps each data source name to its backend type. A null result becomes
			// an empty dictionary, so the list shows no rows instead of failing.
			EDictionary dict = _backend.GetAllDataSource();
			if (dict == null)
				dict = new EDictionary();

			Hashtable hashtable = (Hashtable)dict;

			DataTable table = new DataTable("Fliplist Data Table");
			table.Columns.Add(new DataColumn("DataSourceName", typeof(string)));
			table.Columns.Add(new DataColumn("Driver", typeof(string)));
			table.Columns.Add(new DataColumn("datasource_info", typeof(ODBCDataSource)));
			ODBCDataSource dsnData;
			foreach(DictionaryEntry de in (Hashtable)hashtable)
			{
				// The key becomes the name and the value becomes the driver. The driver is still a
				// backend name ("sql" or "access") at this point.
				dsnData = new ODBCDataSource(de.Key.ToString(), de.Value.ToString());
				
				DataRow row = table.NewRow();
				row["DataSourceName"] = dsnData.DataSourceName;
				// The table shows the display name. Any type other than "access" is shown with the
				// SQL display name.
				if(dsnData.Driver == ODBCDrivers.AccessDSNBackendName)
					row["Driver"] = ODBCDrivers.MSAccess;
				else
					row["Driver"] = ODBCDrivers.SQLServer;
				// The whole object is stored so that the actions and `OnDataSourceListCommand`
				// receive the name and backend type together.
				row["datasource_info"] = dsnData;
				table.Rows.Add(row);
			}
			return table.DefaultView;
		}
	}

	/// <summary>
	/// The display names are what the form and the list show. The backend names "sql" and "access"
	/// are the values compared against `_dataSourceDriver` and the `Driver` written by
	/// `mapToODBCDataSource`.
	/// </summary>
	internal class ODBCDrivers
	{
		public static string SQLServer
		{
			get
			{
				return "SQL Server";
			}
		}
		
		public static string MSAccess
		{
			get
			{
				return "Microsoft Access Driver (*.mdb)";
			}
		}

		public static string AccessDSNBackendName
		{
			get
			{
				return "access";
			}
		}

		public static string SQLDSNBackendName
		{
			get
			{
				return "sql";
			}
		}
	}
}
