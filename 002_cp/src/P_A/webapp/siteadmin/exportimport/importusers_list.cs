/*
 * Lists exported user backups in a selectable list and starts an asynchronous import of the chosen
 * ones. ExportListData builds a table keyed on "id" from the provisioning engine's export list,
 * limited to type "User", and ExportFlipList shows it with a multi-select column bound to that
 * key. The page renders the list, the current backup location and two buttons. The import handler
 * turns the selected ids back into rows and merges them with the "ExportSettingsUser" hashtable in
 * Globals.LoginLevelData, which the export-import settings form fills in.
 */
using System;
using System.Collections;
using System.Data;
using Minonex.WVH;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using Minonex.CP.Lib;
using Minonex.CP.Lib.Pages;
using Minonex.CP;
using System.Web.UI.WebControls;
using LanmeFen.DataBase;


namespace Minonex.CP.siteadmin.exportimport
{
	public class importusers_list : SiteAdminPage
	{
		private ExportFlipList exports;
	
		private Label  bklocation ;
    
		public override void RenderForm()
		{
			
			Html ctlHtml = new Html();

			exports = new ExportFlipList();
			if (Globals.IsAppliance)
				HelpId = "importing_a_site";
			else
				HelpId = "list_organizations";
			exports.DataSource = new ExportListData();
			ctlHtml += exports;

			ctlHtml += HtmlUtil.Br();

			bklocation = new Label();
			bklocation.Text =  _("MSGID_385FC64");   // "Backup Location : ";

			// Display Backup Folder Location
			object obj = Globals.LoginLevelData["ExportSettingsUser"];
			// The location from the settings is appended only when the settings hashtable exists;
			// otherwise the label shows just its prefix.
			if ((obj != null) && (obj.ToString() != ""))
			{
				Hashtable ht = (Hashtable)obj;
				bklocation.Text =  _("MSGID_385FC64") + ht["Location"].ToString();   // "Backup Location : ";
			}
			ctlHtml += bklocation;

			Panel ActionsPanel = new Panel();
			ActionsPanel.HorizontalAlign = HorizontalAlign.Right;
			Button ActionsButton = new Button();
			ActionsButton.Text = _("MSGID_792");    // Backup Settings
			ActionsButton.Command += new CommandEventHandler (SettingsButton_Command);
			ActionsPanel.Controls.Add (ActionsButton);
			ActionsPanel.Controls.Add(HtmlUtil.nbsp());

			Button ActionsButton2 = new Button();
			ActionsButton2.Text =  _("MSGID_12531262");    // Import Organizations
			ActionsButton2.Command += new CommandEventHandler (ImportButton_Command);
			ActionsPanel.Controls.Add (ActionsButton2);

			ctlHtml += ActionsPanel;


			SetHtml (ctlHtml);
		}

		protected void ImportButton_Command(object sender, CommandEventArgs e)
		{
			try
			{
				string[] sdrights = exports.SelectedUserList;
				// With nothing selected the handler does nothing and the page stays as it is.
				if (sdrights.Length > 0)
				{
					object obj = Globals.LoginLevelData["ExportSettingsUser"];
					// Missing settings raise an exception, which the catch below turns into the
					// page's error message.
					if ((obj == null)||(obj.ToString() == ""))      throw new Exception (_("MSGID_53C2C55"));
				
					Hashtable ht = (Hashtable)obj;
					if ((ht == null)||(ht.Count < 0))  throw new Exception (_("MSGID_53C2C55"));

					ExportImportOptionsUser [] addOptions = new ExportImportOptionsUser[(sdrights.Length)];
					// A single UserServiceOptions instance is shared as SvcOptions by every entry,
					// so the ConfigOnly choice applies to all selected users alike.
					UserServiceOptions []      serviceOptionparams = new UserServiceOptions[1] ;
					
					serviceOptionparams[0] = new UserServiceOptions ();
					if (ht["BackupType"].ToString() == "ConfigOnly")  
					{
						serviceOptionparams[0].ConfigOnly = true;
					} else
					{
						serviceOptionparams[0].ConfigOnly = false;
					}
					for(int i = 0; i < sdrights.Length; i++)
					{
						addOptions[i] = new ExportImportOptionsUser();
						addOptions[i].WithAllServices = true;
						// Find works only because GetData set "id" as the table's primary key, and
						// the selected values come from that same column.
						DataRow dr = exports.DataSource.DataView.Table.Rows.Find( new string[] {sdrights[i]});
	
						string userbackuppath = ht["Location"].ToString();
						// An empty Location in the settings falls back to each backup's own
						// location column, so different users can import from different folders.
						if ((userbackuppath == "")||(userbackuppath == null))
						{
							userbackuppath = dr["Location"].ToString();
						}
						addOptions[i].UserFolderLocation = userbackuppath;
						addOptions[i].UserName = dr["ouname"].ToString();
						addOptions[i].SvcOptions = serviceOptionparams;
					}
		
					IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
					// The import runs asynchronously; the returned event id drives the status
					// page, which leads back to importuserlist.aspx.
					string EventID = conn.AsyncImportUsersFromBackup (addOptions);
				
					ISPAdminGlobals.RedirectToAsyncStatusPage (EventID, "importuserlist.aspx");	

				}
			}
			catch (Exception moh)
			{
				SetErrorMessage (_("MSGID_2E158759"), moh);     // Failed to backup users.
			}
		}
		protected void SettingsButton_Command(object sender, CommandEventArgs e)
		{
			// option=import makes the settings page return here after save or cancel instead of to
			// the export list.
			Response.Redirect("settings.aspx?option=import");

		}
		#region Web Form Designer generated code
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
		}
	}

	internal class ExportFlipList : Fliplist
	{

		private MultiSelectColumn selcol;
		
		protected override void OnInit (EventArgs e)
		{
			ID = "Users";

			Title = _("MSGID_2D0C1A0E");      //"List of Items";
			// Binding the select column to "id" makes SelectedUserList return primary-key values
			// that Rows.Find can look up.
			selcol = new MultiSelectColumn("selectusers", "id", _("MSGID_673"), false);	// Select
			AddColumn (selcol);

			AddColumn ("ouname", _("MSGID_1035") ,true, true,false);       // Name
			AddColumn ("description", _("MSGID_535"),true, true,false);             // Description
			AddColumn ("location", _("MSGID_1D3342B9"),true, false,true);           // Location
			AddColumn ("datetimeofexport", _("MSGID_24005E4"),true, false,false);   // Date and Time of Export

		}

		public string[] SelectedUserList
		{
			get
			{
				EnsureChildControls();
				return selcol.SelectedValue;
			}

			set
			{
				selectedValue = value;
			}
		}
		private string[] selectedValue;
	}
	
	public class ExportListData : DBDataSource
	{
		protected override DataView GetData (LanmeFen.DataBase.SearchObject search)
		{
			DataTable tbl = new DataTable("Fliplist Data Table");
			DataColumn colid = new DataColumn("id",typeof(string));

			tbl.Columns.Add(colid);    
			tbl.Columns.Add(new DataColumn("ouname",typeof(string)));    
			tbl.Columns.Add(new DataColumn("type",typeof(string)));    
			tbl.Columns.Add(new DataColumn("description",typeof(string)));     
			tbl.Columns.Add(new DataColumn("location",typeof(string)));     
			tbl.Columns.Add(new DataColumn("datetimeofexport",typeof(DateTime)));     

			// The primary key is what lets the import handler call Rows.Find with a selected id.
			tbl.PrimaryKey = new DataColumn[] { colid };

			search.AddComparison ("Type", "User");

			ExportList buList = ConnectionManager.CurrentProvEngine().GetExportList(search);
			// itemCount comes from the engine's total, which can differ from the number of entries
			// returned for this search.
			itemCount = buList.totalCount;
			 
			foreach ( ExportImportData buInfo  in  buList.entries )
			{
				DataRow row = tbl.NewRow();
				row["id"] = ((Minonex.WVH.Key)buInfo.ID).ID.ToString();
				row["ouname"] = buInfo.OUName;
				row["type"] = buInfo.Type;
				row["description"] = buInfo.Description;
				row["location"] = buInfo.Location;
				DateTime utctime = buInfo.DateTimeOfExport;
				// The offset is divided by -60 to get hours; an offset of -120 gives +2, so an
				// export at 10:00 UTC is shown as 12:00.
				double offsetTime = Globals.ClientTimezoneOffset()/(-60d);
				utctime = utctime.AddHours(offsetTime);
				row["datetimeofexport"] = DateTime.Parse(	utctime.ToString(), System.Globalization.CultureInfo.CurrentCulture);
				tbl.Rows.Add(row);
			}

			return tbl.DefaultView;
		}

		public override string GetSingleItemViewURL ()
		{
			// Returns the overview URL for the first row's ouname, or null when there is no view
			// or table.
			if (DataView != null && DataView.Table != null && DataView.Table.Rows[0] != null)
			{	
				string OverViewURL = string.Format("overview.aspx?userName={0}", (string)DataView.Table.Rows[0]["ouname"]);
				return OverViewURL;
			}

			return null;
		}

	}
}
