/*
 * Shows a filterable list of sites, lets the user pick some and starts an asynchronous export of
 * them. The export settings are a Hashtable stored under "ExportSettingsSite" in the login-level
 * data. RenderForm reads those settings to show the backup location, and ExportButton_Command
 * reads them again to build the export options. SitesListData fills a DataTable from the
 * provisioning engine's site list. SitesList defines the filters and columns over that table's
 * column names. The selection column is keyed on shortname, so those values become the SiteName of
 * each export request.
 */
using System;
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
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin.exportimport
{
	#region	Page

	/// <summary>
	///	    Page for displaying list of sites.
	///	    This page displays a fliplist to the user.  
	///	    It displays the name of all domains, aliases, and OU's the service provider owns.
	/// </summary>
	
	public class exportsites_list : ISPAdminPage
	{

		#region Fields
		/// <summary>
		/// Created in RenderForm; ExportButton_Command reads the user's selection from it, so it
		/// must be rebuilt on every request before the command handler runs.
		/// </summary>
		private SitesList sites;

		private	Label bklocation;

		#endregion
		#region Overrides


		/// <summary>
		/// Creates the UI
		/// </summary>
		public override void RenderForm()
		{
			Html html = new Html();
			sites = new SitesList();

			// The help topic depends on whether the control panel runs in appliance mode.
			if (Globals.IsAppliance)
				this.HelpId = "exporting_a_site";				
			else
				this.HelpId = "list_organizations";

			// Rows come from SitesListData.GetData, which turns the engine's site list into the
			// columns that SitesList binds to.
			sites.DataSource = new SitesListData();

			html += sites;
			html += HtmlUtil.Br();

			bklocation = new Label();
			bklocation.Text = _("MSGID_10051436");
			bklocation.CssClass	= "subhead";

			// When no settings are stored, or they render as an empty string, the label shows only
			// its prefix text and no location.
			object oSettings = Globals.LoginLevelData["ExportSettingsSite"];
			if (oSettings != null && oSettings.ToString() != "")
			{
				Hashtable htSettings = (Hashtable) oSettings;
				// The location is appended straight after the translated prefix, with nothing
				// between them.
				bklocation.Text	= _("MSGID_10051436") + htSettings["Location"].ToString();
				bklocation.CssClass	= "subhead";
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
			export.Text = _("MSGID_BE5E3F6");
			export.Command += new CommandEventHandler(this.ExportButton_Command);
			buttonpanel.Controls.Add(export);
			
			html += buttonpanel;
			SetHtml(html);
		}
		#endregion

		protected void ExportButton_Command(object sender, CommandEventArgs e)
		{
			try
			{
				// Holds the shortname values ticked in the selection column; with none selected
				// the handler does nothing and shows no message.
				string[] sitesSelected = sites.SelectedSiteList;
				if (sitesSelected.Length > 0)
				{
					// Settings are re-read at click time; if they are missing, the thrown
					// exception is turned into an on-page error by the catch below.
					object oSettings = Globals.LoginLevelData["ExportSettingsSite"];
					if (oSettings == null || oSettings.ToString() == "")
						throw new Exception(_("MSGID_351564B2"));

					Hashtable htSettings = (Hashtable) oSettings;
					if (htSettings == null || htSettings.Count < 0)
						throw new Exception(_("MSGID_351564B2"));

					ExportImportOptionsSite[] expopt	= new ExportImportOptionsSite[sitesSelected.Length];
					// A single service-options array is shared by every site's options, so the
					// ConfigOnly choice applies to all selected sites alike.
					SiteServiceOptions[]  svcOptions	= new SiteServiceOptions[1];

					svcOptions[0]	= new SiteServiceOptions();
					// Only the exact value "ConfigOnly" turns on configuration-only export; any
					// other value exports everything, and a missing key throws into the catch
					// handler.
					if(htSettings["BackupType"].ToString() == "ConfigOnly")
						svcOptions[0].ConfigOnly	= true;
					else
						svcOptions[0].ConfigOnly	= false;

					// One options object per selected site, e.g. three ticked sites give
					// expopt[0..2], all with the same location, description and user setting but
					// different SiteName.
					for(int i = 0; i < sitesSelected.Length; i++)
					{
						expopt[i] = new ExportImportOptionsSite();
						expopt[i].WithAllServices = true;

						// Only the exact string "AllUsers" includes all users.
						if(htSettings["UserOption"].ToString() == "AllUsers")
							expopt[i].WithAllUsers = true;
						else
							expopt[i].WithAllUsers = false;

						expopt[i].SiteFolderLocation = htSettings["Location"].ToString();
						expopt[i].SiteName = sitesSelected[i];
						expopt[i].SvcOptions = svcOptions;
						expopt[i].Description = htSettings["Description"].ToString();
					}

					IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
					// The engine returns an operation ID, and the status page is opened for it
					// with exportorglist.aspx passed along.
					string asyncOpId = conn.AsyncExportSites(expopt);
					ISPAdminGlobals.RedirectToAsyncStatusPage(asyncOpId, "exportorglist.aspx");
				}
			}
			catch (Exception ex)
			{
				// Every failure in the handler, including missing settings, is shown under the
				// same generic message together with the exception.
				SetErrorMessage(_("MSGID_12143520"), ex);
			}
		}
	    
		protected void SettingsButton_Command(object sender, CommandEventArgs e)
		{
			Response.Redirect("settings.aspx", true);
		}
	    
	}
	#endregion

	#region	Classes
	
	/// <summary>
	/// Multi-select fliplist of sites with an all, active and suspended filter; its column field
	/// names must match those added in SitesListData.GetData.
	/// </summary>
	internal class SitesList : Fliplist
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
			Title = _("MSGID_33");
            
			// The active filter checks three conditions: services enabled, administrative access
			// on, and a zero suspend count.
			Comparison[] activeSites = new Comparison[3];
			activeSites[0] = new Comparison("EnableServices", 1);
			activeSites[1] = new Comparison("AdministrativeAccess", 1);
			activeSites[2] = new Comparison("SuspendCount", 0);

			Comparison[] suspendedSites = new Comparison[1];
			// The suspended filter joins "either flag is 0" with "SuspendCount > 0" as
			// disjunctions. For example, a site with both flags on but SuspendCount 2 falls under
			// it.
			CompositeComparison notActive = new CompositeComparison(new Comparison("EnableServices", 0), new Comparison("AdministrativeAccess", 0));
			notActive.disjunction = true;
			notActive.nested = false;

			CompositeComparison suspended = new CompositeComparison(notActive, new Comparison("SuspendCount", CompareType.GreaterThan, 0));
			suspended.disjunction = true;
			suspendedSites[0] = suspended;
           
			
			//========================
			// Filters
			//========================
			
			Filters.Values = new Filter[] {
											   new Filter(_("MSGID_276"), new Comparison[0]),
											   new Filter(_("MSGID_992"), activeSites),
											   new Filter(_("MSGID_283"), suspendedSites) 
										   };

			//========================
			// Columns
			//========================


			selcol = new MultiSelectColumn("selectSites","shortname","Select",false);
            
			// The selection column reads shortname, so SelectedSiteList yields shortnames and not
			// the display or login names.
			AddColumn(selcol);
			
			
			// Combines the two boolean columns servicesenabled and administrativeaccess into one
			// status. Its four tooltips cover both set, only the first, only the second, and
			// neither.
			MultiStatusColumn sorgstatus = new MultiStatusColumn("servicesenabled","administrativeaccess",_("MSGID_261"));
			sorgstatus.StatusBothToolTip = _("MSGID_613");
			sorgstatus.StatusOneFirstToolTip = _("MSGID_777");
			sorgstatus.StatusOneSecondToolTip = _("MSGID_888");
			sorgstatus.StatusNoneToolTip = _("MSGID_652");

			AddColumn(sorgstatus);
			
	
			// Organization Name
			HLinkColumn displayname = new HLinkColumn("displayname", _("MSGID_1035"));
			// Every link column passes shortname as siteName to the site overview page, whatever
			// field it displays.
			displayname.DataNavigateUrlField = "shortname";
			displayname.DataNavigateUrlFormatString = "../sites/overview.aspx?siteName={0}";
			AddColumn(displayname, true, true, false);

			// Organization Login Name
			HLinkColumn name;
			// With short names enabled this column shows name and a separate shortname column is
			// added; otherwise it shows shortname directly.
			if (Globals.HasShortName)
				name = new HLinkColumn("name", _("MSGID_933"));
			else
				name = new HLinkColumn("shortname", _("MSGID_933"));
			name.DataNavigateUrlField = "shortname";
			name.DataNavigateUrlFormatString = "../sites/overview.aspx?siteName={0}";
			AddColumn(name, true, true, false);

			if (Globals.HasShortName) 
			{
				//Username Short Name
				HLinkColumn shortname = new HLinkColumn("shortname", _("MSGID_157AFE80"));
				shortname.DataNavigateUrlField = "shortname";
				shortname.DataNavigateUrlFormatString = "../sites/overview.aspx?siteName={0}";
				AddColumn(shortname, true, true, false);
			}

			if (Globals.HasServices) 
			{
				// Services
				IconsColumn services = new IconsColumn("services", _("MSGID_23"));
				// Shows the icon list built per site in GetData.
				AddColumn(services);
			}
		}

		#endregion

		public string[] SelectedSiteList
		{
			get
			{
				// Builds the child controls first so that selcol exists before its selection is
				// read.
				EnsureChildControls();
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
	///	Data Source class for providing the sites list.
	///	This class provides the data source for the sites
	///	fliplist, based on search and filter criteria, and the associated attributes for each site.
	/// </summary>
	public class SitesListData : DBDataSource
	{
		/// <summary>
		/// Returns a <code>DataView</code> containing the results of a search.
		/// The value of the parameter <code>search</code> indicates the parameters
		/// of the search.
		/// </summary>
		protected override DataView GetData(SearchObject search)
		{
			// The column names here are the field names that SitesList's columns and filters bind
			// to.
			DataTable dt = new DataTable("Fliplist Data Table");
			dt.Columns.Add(new DataColumn("uid", typeof(int)));
			dt.Columns.Add(new DataColumn("displayname", typeof(string)));
			dt.Columns.Add(new DataColumn("name", typeof(string)));
			dt.Columns.Add(new DataColumn("shortname", typeof(string)));
			dt.Columns.Add(new DataColumn("servicesenabled", typeof(bool)));
			dt.Columns.Add(new DataColumn("administrativeaccess", typeof(bool)));
			dt.Columns.Add(new DataColumn("services", typeof(string)));
			dt.Columns.Add(new DataColumn("select", typeof(string)));
			dt.Columns.Add(new DataColumn("roleid", typeof(int)));
            
			IProvEngine provEngine = ConnectionManager.CurrentProvEngine(); 

			SiteInfoList sitesList = provEngine.GetSiteInfoList(search, false);
            
			// The item count is the engine's total count, not the number of rows added below.
			this.itemCount = sitesList.totalCount;
            
			foreach (SiteInfo siteNode in sitesList.sites)
			{
				SiteData site = siteNode.Site;
                
				DataRow newRow = dt.NewRow();

				newRow["uid"] = site.OUID.ID;
				newRow["displayname"] = site.DisplayName;
				newRow["name"] = site.Name;
				newRow["shortname"] = site.ShortName;
				// A suspended site shows services as disabled even when EnableServices is true:
				// EnableServices true with IsSuspended true stores false.
				newRow["servicesenabled"] = site.EnableServices && !site.IsSuspended;
				newRow["administrativeaccess"] = site.AdministrativeAccess;
				// The select column holds Name, while the selection column itself uses shortname.
				newRow["select"] = site.Name;
				newRow["roleid"] = site.RoleID;

				MinonexIconsList icons = new MinonexIconsList();
				foreach (VirtualServiceInfo service in siteNode.Services)
				{
					// A service with no front-end handler gets no icon. The others get their icon
					// URL and a tooltip of the translated display name followed by the version.
					IVirtualService serviceFlip = Minonex.CP.services.ServiceManager.GetVirtualService(service);
					if (serviceFlip != null)
					{
						icons = icons + new MinonexIcon(serviceFlip.IconURL, String.Format("{0} {1}", _(service.VirtualService.ServiceDisplayName), service.VirtualService.ServiceVersion));
					}
				}
				newRow["services"] = icons;

				dt.Rows.Add(newRow);
			}			
			return dt.DefaultView;
		}
        
		public override string GetSingleItemViewURL()
		{
			// Builds the overview link from the first row's name, and returns null when there is
			// no view or table.
			if (DataView != null && DataView.Table != null && DataView.Table.Rows[0] != null)
			{

				string url = String.Format("../sites/overview.aspx?siteName={0}", (string)DataView.Table.Rows[0]["name"]);
				return url;
			}
			return null;
		}
	}
	#endregion

}
