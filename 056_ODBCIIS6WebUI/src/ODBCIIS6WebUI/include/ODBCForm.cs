/*
 * Builds the add and edit form for one ODBC data source, fills it with values, and turns the
 * submitted values back into a data source object. Which rows exist depends on
 * `_dataSourceDriver`, which holds a backend name ("sql" or "access"). Callers must set
 * `_dataSourceDriver` before `OnInit` runs, because the rows are created there. The same value
 * then picks the branch in `LoadForm` and in `mapToODBCDataSource`. Row ids, property keys and
 * mapped fields have to agree by name. A second form only shows two read-only limits taken from
 * the backend configuration.
 */
using System;
using System.Web.UI;
using System.Collections;

using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.I18N;
using Minonex.CP.Lib.Pages;
using Minonex.CP.siteadmin;
using Minonex.WVH;

namespace Minonex.Services.ODBC
{
	internal class ODBCForm : FormTable
	{
		/// <summary>
		/// The default is a display name, not a backend name. So unless a caller sets "sql" or
		/// "access", `OnInit` adds no rows and `mapToODBCDataSource` returns a bare
		/// `ODBCDataSource`.
		/// </summary>
		public string _dataSourceDriver = ODBCDrivers.SQLServer;
		
		protected override void OnInit(EventArgs e)
		{
			// Each row id doubles as the key used by `SetFormProperties`, `GetFormProperties` and
			// `mapToODBCDataSource`. Renaming an id means changing all three.
			if(_dataSourceDriver == ODBCDrivers.SQLDSNBackendName)
			{
				string dataSourceName = _("MSGID_WVH_28490022");
				TextBoxRow dataSourceNameRow = new TextBoxRow("DataSourceName", dataSourceName, FormTableFlags.REQUIRED);
				// The name is only displayed, not editable, in Edit mode. When the mapped name
				// comes back empty, `odbc_edit` falls back to the name from its query string.
				dataSourceNameRow.EditStyle = FormTableRowStyle.Display;
				this.Rows.Add(dataSourceNameRow);

				string dataSourceDriver = _("MSGID_WVH_F9E2AF5");
				TextBoxRow dataSourceDriverRow = new TextBoxRow("Driver", dataSourceDriver, FormTableFlags.REQUIRED);
				dataSourceDriverRow.EditStyle = FormTableRowStyle.Display;
				// The driver is display-only in Add mode as well, so the user never types it.
				// `LoadForm` supplies the driver's display name.
				dataSourceDriverRow.AddStyle = FormTableRowStyle.Display;
				this.Rows.Add(dataSourceDriverRow);

				string dataSourceDesc = _("MSGID_WVH_1FF2DFF6");
				TextBoxRow dataSourceDescRow = new TextBoxRow("Description", dataSourceDesc);
				dataSourceDescRow.Rows=3;
				this.Rows.Add(dataSourceDescRow);

				string server = _("MSGID_WVH_90713B4");
				TextBoxRow serverRow = new TextBoxRow("Server", server, FormTableFlags.REQUIRED);
				this.Rows.Add(serverRow);

				string database = _("MSGID_WVH_34FBC82F");
				TextBoxRow databaseRow = new TextBoxRow("Database", database);
				this.Rows.Add(databaseRow);
			}
			// This is a separate `if`, but the two backend names differ, so at most one block adds
			// rows.
			if(_dataSourceDriver  == ODBCDrivers.AccessDSNBackendName)
			{
				this.Rows.Add(new SubtitleRow(_("MSGID_WVH_2BF08399")));
				// Generic Options:
				string dataSourceName = _("MSGID_WVH_28490022");
				TextBoxRow dataSourceNameRow = new TextBoxRow("DataSourceName", dataSourceName, FormTableFlags.REQUIRED);
				dataSourceNameRow.EditStyle = FormTableRowStyle.Display;
				this.Rows.Add(dataSourceNameRow);

				string dataSourceDriver = _("MSGID_WVH_F9E2AF5");
				TextBoxRow dataSourceDriverRow = new TextBoxRow("Driver", dataSourceDriver, FormTableFlags.REQUIRED);
				dataSourceDriverRow.EditStyle = FormTableRowStyle.Display;
				dataSourceDriverRow.AddStyle = FormTableRowStyle.Display;
				this.Rows.Add(dataSourceDriverRow);

				string dataSourceDesc = _("MSGID_WVH_1FF2DFF6");
				TextBoxRow dataSourceDescRow = new TextBoxRow("Description", dataSourceDesc);
				dataSourceDescRow.Rows=3;
				this.Rows.Add(dataSourceDescRow);

				string fileName = _("MSGID_WVH_46ED109");
				TextBoxRow fileNameRow = new TextBoxRow("FileName", fileName, FormTableFlags.REQUIRED);
				fileNameRow.EmbeddedHelpMsg = _("MSGID_WVH_2FDDE074");
				this.Rows.Add(fileNameRow);

				// Advanced Options
				this.Rows.Add(new SubtitleRow(_("MSGID_WVH_2B381CB8")));
				string PageTimeoutString = _("MSGID_WVH_158E8D4A");
				// Unlike `MaxBufferSize` and `NumThreads`, which are plain `NumericRow`s with no
				// bounds, `PageTimeout` is limited to 1 through 65535. Its default of 5 lies
				// inside that range.
				MyRangeNumericRow PageTimeoutRow = new MyRangeNumericRow("PageTimeout", PageTimeoutString, 1, 65535);
				PageTimeoutRow.ExtraRightColumnText = _("MSGID_WVH_1B566C69");
				this.Rows.Add(PageTimeoutRow);

				string browserString = _("MSGID_WVH_139891AD");
				NumericRow browserRow = new NumericRow("MaxBufferSize", browserString);
				browserRow.Unit = Units.Bytes;
				this.Rows.Add(browserRow);

				string ExclusiveString = _("MSGID_WVH_B71026E");
				this.Rows.Add(new CheckBoxRow("Exclusive", ExclusiveString));
				string ReadOnlyString = _("MSGID_WVH_3068A4D2");
				this.Rows.Add(new CheckBoxRow("ReadOnly", ReadOnlyString));

				// User ID
				this.Rows.Add(new SubtitleRow(_("MSGID_WVH_377DEDCB")));
				string uidString = _("MSGID_WVH_1270DFC7");
				this.Rows.Add(new TextBoxRow("UID", uidString));
				string pwdString = _("MSGID_WVH_1ACB30D5");
				PasswordRow pwdRow = new PasswordRow("PWD", pwdString, FormTableFlags.REQUIRED);
				pwdRow.EditStyle = FormTableRowStyle.DisplayEmpty;
				this.Rows.Add(pwdRow);

				// Multi-Thread
				this.Rows.Add(new SubtitleRow(_("MSGID_WVH_FAFDCE9")));
				string NumThreadsString = _("MSGID_WVH_1A371C47");
				this.Rows.Add(new NumericRow("NumThreads", NumThreadsString));
				string MaxScanRowsString = _("MSGID_WVH_239CB778");
				// `MaxScanRows` only accepts 1 through 16. `LoadForm` starts it at 8.
				this.Rows.Add(new MyRangeNumericRow("MaxScanRows", MaxScanRowsString, 1, 16));
				string ImplicitCommitSyncString = _("MSGID_WVH_380C6BD6");
				this.Rows.Add(new CheckBoxRow("ImplicitCommitSync", ImplicitCommitSyncString));
				string UserCommitSyncString = _("MSGID_WVH_139D39C4");
				this.Rows.Add(new CheckBoxRow("UserCommitSync", UserCommitSyncString));
			}
		}

		/// <summary>
		/// Supplies default values for Add mode. A `SortedList` keyed by row id is handed to
		/// `SetFormProperties`. Any other driver value yields an empty list.
		/// </summary>
		public void LoadForm()
		{
			SortedList slProperties = new SortedList();
			if(_dataSourceDriver == ODBCDrivers.SQLDSNBackendName)
			{
				slProperties["DataSourceName"] = "";
				// `Driver` holds the display name here, while `mapToODBCDataSource` writes the
				// backend name into the data source's `Driver`.
				slProperties["Driver"] = ODBCDrivers.SQLServer;
				slProperties["Description"] = "";
			slProperties["Server"] = "";
			slProperties["Database"] = "";
			}
			if(_dataSourceDriver == ODBCDrivers.AccessDSNBackendName)
			{
				slProperties["DataSourceName"] = "";
				slProperties["Driver"] = ODBCDrivers.MSAccess;
				slProperties["Description"] = "";
			slProperties["DBQ"] = "";
			// These Access defaults are 5 for `PageTimeout`, 2048 bytes for `MaxBufferSize`, 3
			// threads, 8 scan rows, not exclusive, read-only, and both commit-sync flags on.
			slProperties["PageTimeout"] = 5;
			slProperties["MaxBufferSize"] = 2048;
			slProperties["Exclusive"] = false;
			slProperties["ReadOnly"] = true;
			slProperties["UID"] = "";
			slProperties["PWD"] = "";
			slProperties["NumThreads"] = 3;
			slProperties["MaxScanRows"] = 8;
			slProperties["ImplicitCommitSync"] = true;
			slProperties["UserCommitSync"] = true;
			}
			
			SetFormProperties(slProperties);
		}

		/// <summary>
		/// Loads values fetched from the backend. It writes `Driver` into the caller's table,
		/// replacing whatever the backend returned with a display name. Any driver other than
		/// "access" gets the SQL display name.
		/// </summary>
		public void LoadForm(Hashtable ht)
		{
			if(_dataSourceDriver == ODBCDrivers.AccessDSNBackendName)
				ht["Driver"] =  ODBCDrivers.MSAccess;
			else
				ht["Driver"] = ODBCDrivers.SQLServer;
			SetFormProperties(ht);
		}

		/// <summary>
		/// Reads the current field values from the form and maps them with the overload below.
		/// </summary>
		public ODBCDataSource mapToODBCDataSource()
		{
			IDictionary properties = GetFormProperties();
			return mapToODBCDataSource(properties);
		}

		/// <summary>
		/// Builds the concrete subclass that matches `_dataSourceDriver`, and sets `Driver` to the
		/// backend name rather than the display name. `Convert.ToInt32` turns null into 0 and
		/// parses numeric strings. The `(string)` and `(bool)` casts need values of exactly those
		/// types, and a `(bool)` cast throws on null. A driver that is neither name yields an empty
		/// `ODBCDataSource`.
		/// </summary>
		public ODBCDataSource mapToODBCDataSource(IDictionary prop)
		{
			if(_dataSourceDriver == ODBCDrivers.SQLDSNBackendName)
			{
				SQLServerDataSource dataSource = new SQLServerDataSource();
				dataSource.DataSourceName = (string)prop["DataSourceName"];
				dataSource.Driver = ODBCDrivers.SQLDSNBackendName;
				dataSource.Desc = (string)prop["Description"];
				dataSource.SQLServer = (string)prop["Server"];
				dataSource.DefaultDatabase = (string)prop["Database"];
				return dataSource as ODBCDataSource;
			}
			else if(_dataSourceDriver == ODBCDrivers.AccessDSNBackendName)
			{
				AccessDataSource dataSource = new AccessDataSource();
				dataSource.DataSourceName = (string)prop["DataSourceName"];
				dataSource.Driver = ODBCDrivers.AccessDSNBackendName;
				dataSource.Desc = (string)prop["Description"];
				dataSource.FileName = (string)prop["FileName"];
				/* Advanced options */
				dataSource.PageTimeout = Convert.ToInt32(prop["PageTimeout"]);
				dataSource.MaxBufferSize = Convert.ToInt32(prop["MaxBufferSize"]);

				dataSource.Exclusive = (bool)prop["Exclusive"];
				dataSource.ReadOnly = (bool)prop["ReadOnly"];

				/* User ID */
				dataSource.Login = (string)prop["UID"];
				dataSource.Password = (string)prop["PWD"];

				/* Multi-Thread */
				dataSource.NumThreads = Convert.ToInt32(prop["NumThreads"]);
				dataSource.MaxScanRows = Convert.ToInt32(prop["MaxScanRows"]);

				dataSource.ImplicitCommitSync = (bool)prop["ImplicitCommitSync"];
				dataSource.UserCommitSync = (bool)prop["UserCommitSync"];
				return dataSource as ODBCDataSource;
			}
			else
			{
				return new ODBCDataSource();
			}
		}
	}

	/// <summary>
	/// A read-only view showing how many SQL and Access data sources the configuration allows.
	/// </summary>
	internal class ODBCOverviewForm : FormTable
	{
		int _maxSqlSources;
		int _maxAccessSources;

		/// <summary>
		/// `Config` must be non-null here. Both counts are copied once, so later changes to the
		/// configuration do not reach this form.
		/// </summary>
		public ODBCOverviewForm(odbcVSCConfig Config)
		{
			_maxSqlSources = Config.TotalSQLDSNCount;
			_maxAccessSources = Config.TotalAccessDSNCount;
		}
		
		protected override void OnInit(EventArgs e)
		{
			string maxSqlSources = _("MSGID_WVH_313CFC42");
			TextBoxRow maxSqlSourcesRow = new TextBoxRow("MaxSQLSources", maxSqlSources);
			maxSqlSourcesRow.EditStyle = FormTableRowStyle.Display;
			this.Rows.Add(maxSqlSourcesRow);

			string maxAccessSources = _("MSGID_WVH_1A7FC0EE");
			TextBoxRow maxAccessSourcesRow = new TextBoxRow("MaxAccessSources", maxAccessSources);
			maxAccessSourcesRow.EditStyle = FormTableRowStyle.Display;
			this.Rows.Add(maxAccessSourcesRow);

			// No buttons are shown, because nothing on this form can be submitted.
			HasButtons = false;
		}

		public void LoadForm()
		{
			SortedList slProperties = new SortedList();
			slProperties["MaxSQLSources"] = _maxSqlSources;
			slProperties["MaxAccessSources"] = _maxAccessSources;
			SetFormProperties(slProperties);
		}
	}
}
