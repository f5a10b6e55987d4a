/*
 * Lists the site exports known to the provisioning engine, shows the backup location from the
 * login-level settings, and starts imports of the selected sites. RenderForm builds the fliplist
 * over ExportListData, which queries only exports of type Site and converts each export time by
 * the client timezone offset. The Import button turns the stored settings into one options object
 * per selected site, starts an asynchronous import and goes to the status page. The Settings
 * button sends the user to settings.aspx with option=import, so that page returns here when it is
 * done.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Minonex;
using Minonex.ApplicationServices;
using LanmeFen;
using LanmeFen.WebUI;
using LanmeFen.UI;
using LanmeFen.UI.ListTable;
using LanmeFen.UI.Fliplist;
using LanmeFen.DataBase;
using LanmeFen.WebForm;
using LanmeFen.WebInterface;
using LanmeFen.Web;
using Minonex.WVH;
using Minonex.CP.Lib;


namespace Minonex.CP.ispadmin.exportimport
{
	#region	Page

	/// <summary>
	///	    Page for displaying list of exports.
	///	    This page displays a fliplist to the user.  
	/// </summary>
	public class importsites_list : ISPAdminPage 
	{

		#region Fields

		private ExportFlipList exports;

		private	Label bklocation;

		#endregion

		/// <summary>
		/// Creates the UI
		/// </summary>
		public override void RenderForm()
		{
			Html html = new Html();
			exports = new ExportFlipList();
            
			if (Globals.IsAppliance)
				this.HelpId = "importing_a_site";				
			else
				this.HelpId = "list_organizations";

			exports.DataSource = new ExportListData();

			html += exports;
			html += HtmlUtil.Br();

			bklocation = new Label();
			bklocation.Text = _("MSGID_385FC64");


			// Settings exist only after the Settings page has loaded or saved them; until then the
			// label shows only its prefix.
			object oSettings = Globals.LoginLevelData["ExportSettingsSite"];
			if (oSettings != null && oSettings.ToString() != "")
			{
				Hashtable htSettings = (Hashtable) oSettings;
				bklocation.Text	= _("MSGID_385FC64") + htSettings["Location"].ToString();
			}

			html += bklocation;
			Panel buttonpanel = new Panel();
			buttonpanel.HorizontalAlign	= HorizontalAlign.Right;
			
			Button settings = new Button();
			settings.Text = _("MSGID_792");
			settings.Command += new CommandEventHandler(this.SettingsButton_Command);
			buttonpanel.Controls.Add(settings);
			buttonpanel.Controls.Add(HtmlUtil.nbsp());
			
			Button export = new Button();
			export.Text = _("MSGID_12531262");
			export.Command += new CommandEventHandler(this.ImportButton_Command);
			buttonpanel.Controls.Add(export);
			
			html += buttonpanel;
			SetHtml(html);
		}

		protected void ImportButton_Command(object sender, CommandEventArgs e)
		{
			try
			{
				// The selected values are the ouname values of the checked rows; with no
				// selection, the handler does nothing.
				string[] sitesSelected = exports.SelectedSiteList;
				if (sitesSelected.Length > 0)
				{
					object oSettings = Globals.LoginLevelData["ExportSettingsSite"];
					// Missing settings raise an exception, which the catch below shows as an error
					// message.
					if (oSettings == null || oSettings.ToString() == "")
						throw new Exception(_("MSGID_53C2C55"));


					Hashtable htSettings = (Hashtable) oSettings;
					if (htSettings == null || htSettings.Count < 0)
						throw new Exception(_("MSGID_53C2C55"));

					ExportImportOptionsSite[] expopt	= new ExportImportOptionsSite[sitesSelected.Length];
					// A single SiteServiceOptions array is shared by every site entry, so all
					// sites get the same ConfigOnly flag.
					SiteServiceOptions[]  svcOptions	= new SiteServiceOptions[1];

					svcOptions[0]	= new SiteServiceOptions();
					// ConfigOnly is true only when BackupType is exactly "ConfigOnly"; any other
					// value imports configuration and data.
					if(htSettings["BackupType"].ToString() == "ConfigOnly")
						svcOptions[0].ConfigOnly	= true;
					else
						svcOptions[0].ConfigOnly	= false;

					for(int i = 0; i < sitesSelected.Length; i++)
					{
						expopt[i]	= new ExportImportOptionsSite();
						expopt[i].WithAllServices	= true;

						// Only "AllUsers" sets WithAllUsers; "AdminOnly" or any other value clears
						// it.
						if(htSettings["UserOption"].ToString() == "AllUsers")
							expopt[i].WithAllUsers	= true;
						else
							expopt[i].WithAllUsers	= false;

						// Every entry gets the same folder and differs only in SiteName; for
						// example, selecting two sites gives two entries with the same Location
						// and SvcOptions.
						expopt[i].SiteFolderLocation	= htSettings["Location"].ToString();
						expopt[i].SiteName				= sitesSelected[i];
						expopt[i].SvcOptions			= svcOptions;
					}

					IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
					// The import runs asynchronously, and the returned operation id lets the
					// status page track it before it returns to importorglist.aspx.
					string asyncOpId = conn.AsyncImportSites(expopt);
					ISPAdminGlobals.RedirectToAsyncStatusPage(asyncOpId, "importorglist.aspx");
				}
			}
			catch (Exception ex)
			{
				// Any failure above, including missing settings or an engine error, is shown here
				// instead of leaving the page.
				SetErrorMessage(_("MSGID_2E158759"), ex);
			}
		}
	    
		protected void SettingsButton_Command(object sender, CommandEventArgs e)
		{
			// The option value decides where the Settings page redirects after save or cancel.
			Response.Redirect("settings.aspx?option=import", true);
		}
	    
		#region Web Form Designer generated code

		/// <summary>
		///	Required method for Designer support - do not modify
		///	the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion

		#region event handlers

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#endregion
	}
	#endregion

	#region	Classes
	
	/// <summary>
	/// A fliplist of site exports whose checkbox column supplies the site names used for import.
	/// </summary>
	internal class ExportFlipList : Fliplist
	{
		#region Private Fields

		MultiSelectColumn selcol;
		string[] selectedValue;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes the <code>Fliplist</code>, setting its
		/// data item type, ID, title, columns and filters.
		/// </summary>
		protected override void OnInit(System.EventArgs e)
		{
			this.ID = "sites";
			Title = _("MSGID_2D0C1A0E");
            
			//========================
			// Columns
			//========================


			selcol = new MultiSelectColumn("selectSites","ouname","Select",false);
            
			// The selection column is keyed on "ouname", so its selected values are site names
			// that become SiteName in each import entry.
			AddColumn(selcol);
			
			AddColumn("ouname", _("MSGID_1035"), true, true, false);
			AddColumn("description", _("MSGID_535"), true, true, false);
			AddColumn("location", _("MSGID_1D3342B9"), true, false, true);
			AddColumn("datetimeofexport", _("MSGID_24005E4"), true, false, false);
		}

		#endregion

		public string[] SelectedSiteList
		{
			get
			{
				EnsureChildControls();
				// Returns the values from the selection column; the value stored by the setter is
				// not used here.
				return this.selcol.SelectedValue;
			}
			set
			{
				selectedValue = value;
			}
		}
	}
	#endregion

    #region	DataSource

	/// <summary>
	///	Data Source class for importing sites.
	/// </summary>
	public class ExportListData : DBDataSource
	{
		/// <summary>
		/// Returns a <code>DataView</code> containing the results of a search.
		/// The value of the parameter <code>search</code> indicates the parameters
		/// of the search.
		/// </summary>
		protected override DataView GetData(SearchObject search)
		{
			DataTable dt = new DataTable("Fliplist Data Table");
			DataColumn primaryKeyColumn = new DataColumn("id", typeof(int));
			dt.Columns.Add(primaryKeyColumn);
			dt.Columns.Add(new DataColumn("ouname", typeof(string)));
			dt.Columns.Add(new DataColumn("type", typeof(string)));
			dt.Columns.Add(new DataColumn("description", typeof(string)));
			dt.Columns.Add(new DataColumn("location", typeof(string)));
			dt.Columns.Add(new DataColumn("datetimeofexport", typeof(DateTime)));
            
			// The "id" column, filled from each export's ID, is the table's primary key.
			dt.PrimaryKey = new DataColumn[] {primaryKeyColumn};
            
			// The search is limited to site exports before it is sent to the engine.
			search.AddComparison("Type", "Site");
			IProvEngine provEngine = ConnectionManager.CurrentProvEngine(); 
			ExportList exportList = provEngine.GetExportList(search);
			// itemCount takes the engine's total count rather than the number of rows added here.
			this.itemCount = exportList.totalCount;
            
			foreach (ExportImportData export in exportList.entries)
			{
				DataRow newRow = dt.NewRow();

				newRow["id"] = export.ID.ID;
				newRow["ouname"] = export.OUName;
				newRow["type"] = export.Type;
				newRow["description"] = export.Description;
				newRow["location"] = export.Location;
				
				DateTime utcTime	= export.DateTimeOfExport;
				// The offset is divided by -60 to get hours; for example, an offset of 300 adds -5
				// hours and one of -120 adds 2 hours.
				utcTime 			= utcTime.AddHours(((Double)Globals.ClientTimezoneOffset()/-60));
				// Formatting and parsing back in the current culture keeps the shifted time but
				// drops its fractional seconds.
				newRow["datetimeofexport"] = DateTime.Parse(utcTime.ToString(), CultureInfo.CurrentCulture);
				
				dt.Rows.Add(newRow);
			}

			return dt.DefaultView;
		}
        
		public override string GetSingleItemViewURL()
		{
			if (DataView != null && DataView.Table != null && DataView.Table.Rows[0] != null)
			{
				// Builds the overview link from the first row's site name, for example
				// overview.aspx?siteName=site1.
				string url = String.Format("overview.aspx?siteName={0}", (string)DataView.Table.Rows[0]["ouname"]);
				return url;
			}
			return null;
		}
	}
	#endregion
}
