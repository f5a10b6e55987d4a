/*
 * Renders an organization's site overview as a stack of titled sections: general, service status,
 * disk space, data transfer, network settings, contact information and power tools. Each section
 * is built in two phases. CreateChildControls lays out every section on each request. OnLoad fills
 * in values only on the first, non-postback request. The Create and SetData methods of a section
 * locate each other's controls only through shared string ids, so those ids must match. Data
 * transfer is delegated to a BandwidthHelper, and the power tools list is cached in ViewState.
 */
using System;
using System.Collections;
using LanmeFen.UI;
using Minonex.CP;
using Minonex.CP.Lib;
using Minonex.CP.Lib.Controls;
using LanmeFen.UI.Controls;
using Minonex.WVH;
using LanmeFen.WVH;
using LanmeFen.Notification;

namespace Minonex.Services.WebHosting.Frontend.OrgAdmin
{
	using System.Web.UI.WebControls;
	/// <summary>
	/// Derives from MinonexTable, and each section adds its own rows directly to this table's Rows
	/// collection.
	/// </summary>
	internal class SiteOverviewSection : MinonexTable
	{
		/// <summary>
		/// Each Create call appends rows to this table, so the call order here is the order in
		/// which the sections appear on the page.
		/// </summary>
		protected void CreateSections()
		{
			CreateGeneralSection();
			CreateServiceStatusSection();
			CreateDiskSpaceSection();
			CreateDataTransferSection();
			CreateNetworkSettingsSection();
			CreateContactInformationSection();
			CreatePowerToolsSection();
		}

		/// <summary>
		/// Must run after CreateSections, because every SetData method finds its section table with
		/// FindControl by id and then uses the result without a null check.
		/// </summary>
		public void PrepareSectionData()
		{
			SetDataGeneralSection();
			SetDataServiceStatusSection();
			SetDataDiskSpaceSection();
			SetDataDataTransferSection();
			SetDataNetworkSettingsSection();
			SetDataContactInformationSection();
			SetDataPowerToolsSection();
		}


		protected void CreateGeneralSection()
		{
			// With two columns, AddTable returns a table with one row of two cells, so Cells[0]
			// and Cells[1] both exist here.
			Table table = AddTable(_("MSGID_WVH_26A9A173"), "general", 2);

			TableCell leftCell = table.Rows[0].Cells[0];

			Table leftTable = CreateTable(null, 0, 0);
			leftCell.Controls.Add(leftTable);
			leftTable.Rows.Add(new TwoColRow(_("MSGID_WVH_1E7C7BB1"), "sitename"));
			leftTable.Rows.Add(new TwoColRow(_("MSGID_WVH_2A3699FB"), "sitedomainname"));
			// The short name row exists only when Globals.HasShortName is true.
			if (Globals.HasShortName)
			{
				leftTable.Rows.Add(new TwoColRow(_("MSGID_WVH_23DA2F18"), "shortname"));
			}
			leftTable.Rows.Add(new CheckedImageRow(_("MSGID_WVH_1B01AC52"), "siteenabled"));

			TableCell rightCell = table.Rows[0].Cells[1];
			Table rightTable = CreateTable(null, 0, 0);
			rightCell.Controls.Add(rightTable);
			rightTable.Rows.Add(new ProgressBarRow(_("MSGID_WVH_3329A7AF"), "usersbar"));
			rightTable.Rows.Add(new ProgressBarRow(_("MSGID_WVH_1137F322"), "subdomainbar"));
		}

		protected void SetDataGeneralSection()
		{
			SiteData siteData = Globals.WorkingSiteInfo().Site;

			VirtualServiceInfo wvhServiceInfo = ServiceAccess.GetVirtualServiceInfo("WebHosting");
			WebHostingConfig wvhConfig = (WebHostingConfig) wvhServiceInfo.VirtualService.config.GetMapper(typeof(WebHostingConfig));

			// The section table is a naming container, so row ids such as "siteenabled" are looked
			// up inside it, not on the page as a whole.
			Table table = FindControl("general") as Table;
			
			IDictionary hash = new Hashtable();
			hash["sitename"]            = siteData.DisplayName;
			hash["sitedomainname"]      = siteData.Name;
			hash["shortname"]           = siteData.ShortName;
			TwoColRow.SetValues(table, hash);

			CheckedImageRow cRow = table.FindControl("siteenabled") as CheckedImageRow;
			cRow.Checked = siteData.EnableServices;

			ProgressBarRow pbRow = table.FindControl("usersbar") as ProgressBarRow;
			// The user counts are converted to double because the progress bar takes doubles.
			pbRow.ProgressBar.Used = (double) wvhConfig.CurrentUsersCount;
			pbRow.ProgressBar.Total = (double) wvhConfig.MaxUsers;

			EDictionary apacheConfig = ServiceAccess.GetVirtualServiceComponentConfig("w3svc");
			pbRow = table.FindControl("subdomainbar") as ProgressBarRow;
			// Without a "w3svc" component config there are no subdomain figures, so the bar is
			// hidden instead of being filled.
			if (apacheConfig == null)
			{
				pbRow.Visible = false;
			}
			else
			{
				// Each value is unboxed as int before the conversion, so the dictionary must hold
				// boxed ints or the cast throws InvalidCastException.
				pbRow.ProgressBar.Used = (double) ((int) (apacheConfig["CurrentSubDomainCount"]));
				pbRow.ProgressBar.Total = (double) ((int) (apacheConfig["MaxSubDomains"]));
			}
		}

		protected void CreateServiceStatusSection()
		{
			Table table = AddTable(_("MSGID_WVH_23C26F6C"), "serviceStatus", 1);

			TableCell cell = table.Rows[0].Cells[0];
			OptionsTable tbl = new OptionsTable();
			cell.Controls.Add(tbl);
			// This ID is the key SetDataServiceStatusSection uses to find the control again.
			tbl.ID = "svcStatusCtrl";
			
			tbl.ColumnCount = 6;
			tbl.ImageOn = Globals.ImagePath + "/status_up.gif";
			tbl.ImageOff = Globals.ImagePath + "/status_down.gif";
		}

		protected void SetDataServiceStatusSection() 
		{
			Table tbl = FindControl("serviceStatus") as Table;
			OptionsTable opTbl = tbl.FindControl("svcStatusCtrl") as OptionsTable;

			VirtualServiceInfo wvhServiceInfo = ServiceAccess.GetVirtualServiceInfo("WebHosting");
			foreach (VirtualServiceComponentData comp in wvhServiceInfo.VirtualServiceComponents) 
			{
				// Adds one entry per web hosting component, pairing its translated display name
				// with its current status.
				opTbl.Fields.Add(_(comp.DisplayName), comp.CurrentStatus);
			}
		}

		protected void CreateDiskSpaceSection()
		{
			Table table = AddTable(_("MSGID_WVH_1D3F5E2A"), "diskspace", 2);

			TableCell cell = table.Rows[0].Cells[0];
			Table tbl = CreateTable(null, 0, 0);
			cell.Controls.Add(tbl);
			tbl.Rows.Add(new RightAlignTwoColRow(_("MSGID_WVH_37C1EA5A"), "totalOrgDiskSpace"));
			tbl.Rows.Add(new RightAlignTwoColRow(_("MSGID_WVH_81EB64"), "usedOrgDiskSpace"));

			TwoColRow totalRow = new RightAlignTwoColRow(_("MSGID_WVH_2E32DD89"), "availableOrgDiskSpace");
			tbl.Rows.Add(totalRow);

			TableCell pieCell = table.Rows[0].Cells[1];
			PieChart pie = new PieChart(260, 70);
			pie.ID = "diskSpacePie";
			pie.chartWidthPercentage = 0.4;
			pie.thicknessPercentage = 0.2;

			pieCell.Controls.Add(pie);
		}

		protected void SetDataDiskSpaceSection()
		{
			WebHostingVSCBackend webHostObj = new WebHostingVSCBackend();
			EDictionary orgDiskUsage = webHostObj.GetOrganizationDiskUsage();
			
			// An unboxing cast, so the dictionary must store these values as boxed doubles.
			double spaceTotal = (double)(orgDiskUsage["diskquota"]);

			double spaceUsed = (double)(orgDiskUsage["diskusage"]);

			EDictionary userDiskUsages = webHostObj.GetUserDiskUsage();
			
			Table table = FindControl("diskspace") as Table;

			IDictionary hash = new Hashtable();
			// The total is shown with two decimals and the other figures with one. For example, a
			// total of 10 and usage of 4 show "10.00", "4.0" and "6.0".
			hash["totalOrgDiskSpace"] = spaceTotal.ToString("F2");
			hash["usedOrgDiskSpace"] = spaceUsed.ToString("F1");
			// The text is not clamped, so it turns negative when usage is over quota.
			hash["availableOrgDiskSpace"] = (spaceTotal - spaceUsed).ToString("F1");
			TwoColRow.SetValues(table, hash);

			PieChart pie = (PieChart)(table.FindControl("diskSpacePie"));
			
			double spaceUsedFromPie = spaceUsed;

			double spaceAvailableFromPie = spaceTotal - spaceUsed;

			// The pie clamps only its available slice at zero, so no slice is negative. For
			// example, a total of 10 and usage of 12 show "-2.0" in the text, while the pie gets
			// 12 used and 0 available.
			if (spaceUsed > spaceTotal)
			{
				spaceAvailableFromPie = 0;
			}

			pie.Add(_("MSGID_WVH_81EB64"), spaceUsedFromPie);
			pie.Add(_("MSGID_WVH_2E32DD89"), spaceAvailableFromPie);
		}

		protected void CreateDataTransferSection()
		{
			Table table = AddTable(_("MSGID_WVH_1490C43A"), "datatransfer", 2);

			TableCell leftCell = table.Rows[0].Cells[0];
			Table leftTable = CreateTable(null, 0, 0);
			leftTable.ID = "leftDataTransferTbl";
			leftCell.Controls.Add(leftTable);

			// title and data transfer range selection
			TableRow leftRow = new TableRow();
			leftTable.Rows.Add(leftRow);
			TableCell leftTitleCell = new TableCell();
			leftRow.Cells.Add(leftTitleCell);
			leftTitleCell.Controls.Add(new EncLabel(_("MSGID_WVH_239F82B"), "subhead"));
			leftTitleCell.Controls.Add(HtmlUtil.nbsp());
			DropDownList selection = new DropDownList();
			selection.ID = "dataTransferSelection";
			// AutoPostBack makes a selection change post the page back, and SelectedIndexChanged
			// then calls OnDataTransferRefresh.
			selection.AutoPostBack = true;
			selection.SelectedIndexChanged += new EventHandler(OnDataTransferRefresh);
			leftTitleCell.Controls.Add(selection);

			// The helper receives the dropdown and two container cells, and it fills them itself
			// when refreshed.
			BandwidthHelper helper = new BandwidthHelper();
			helper.ID = "bandwidthWidthHelper";
			helper._selection = selection;

			// total
			TableRow totalRow = new TableRow();
			leftTable.Rows.Add(totalRow);
			TableCell totalContainer = new TableCell();
			totalRow.Cells.Add(totalContainer);
			helper._totalContainer = totalContainer;

			TableCell rightCell = table.Rows[0].Cells[1];
			Table rightTable = CreateTable(null, 0, 0);
			rightTable.ID = "rightDataTransferTbl";
			rightCell.Controls.Add(rightTable);

			TableRow serviceRow = new TableRow();
			rightTable.Rows.Add(serviceRow);
			TableCell serviceCell = new TableCell();
			serviceRow.Cells.Add(serviceCell);
			helper._svcContainer = serviceCell;

			// The helper joins the control tree only after all its containers are set. Its Load
			// event then drives refreshes on postback.
			leftTitleCell.Controls.Add(helper);
			helper.Load += new EventHandler(bwHelper_Load);
		}

		private void bwHelper_Load(object sender, EventArgs e)
		{
			// Only postbacks refresh here. When the selection has changed, ASP.NET raises
			// SelectedIndexChanged after Load, so OnDataTransferRefresh calls Refresh a second
			// time on that request.
			if (Page.IsPostBack)
			{
				BandwidthHelper helper = (BandwidthHelper) sender;
				helper.Refresh();
			}
		}

		protected void OnDataTransferRefresh(object sender, EventArgs e)
		{
			Table table = FindControl("datatransfer") as Table;
			// The helper sits inside the naming container table, so it is found through that table
			// rather than directly on this control.
			BandwidthHelper helper = table.FindControl("bandwidthWidthHelper") as BandwidthHelper;
			helper.Refresh();
		}

		protected void SetDataDataTransferSection()
		{
			FindControl("datatransfer");
		}

	
		protected void CreateNetworkSettingsSection()
		{
			Table table = AddTable(_("MSGID_WVH_D1ED09B"), "networksettings", 2);

			TableCell cell = table.Rows[0].Cells[0];
			Table tbl = CreateTable(null, 0, 0);
			cell.Controls.Add(tbl);
			tbl.Rows.Add(new TwoColRow(_("MSGID_WVH_3B3B5418"), "hostname"));
			tbl.Rows.Add(new TwoColRow(_("MSGID_WVH_35E06BF2"), "DefaultGateway"));
			tbl.Rows.Add(new TwoColRow(_("MSGID_WVH_173F26B8"), "ipaddress"));

			TableCell cell2 = table.Rows[0].Cells[1];
			Table tbl2 = CreateTable(null, 0, 0);
			cell2.Controls.Add(tbl2);
			tbl2.Rows.Add(new TwoColRow(_("MSGID_WVH_326FDB2"), "domainname"));
			tbl2.Rows.Add(new TwoColRow(_("MSGID_WVH_34E65C8F"), "primarydns"));
			tbl2.Rows.Add(new TwoColRow(_("MSGID_WVH_32D64D39"), "netmask"));
		}

		protected void SetDataNetworkSettingsSection() 
		{
			EDictionary wvhSettings = ServiceAccess.GetVirtualServiceConfig("WebHosting");

			WebHostingVSCBackend webHostObj = new WebHostingVSCBackend();
			EDictionary wvhDetails = webHostObj.GetWebHostingDetails();

			Table table = FindControl("networksettings") as Table;

			IDictionary hash = new Hashtable();

			string ip = wvhSettings["ip"] as string;
			string ipWithType = ip;
			// When the settings mark the site as IP-based, the address is inserted as {0} into a
			// localized format string.
			if ((bool) wvhSettings["IsIpbased"]) 
			{
				ipWithType = string.Format(_("MSGID_WVH_DD64910"), ip);
			}
			
			hash["hostname"]       = wvhDetails["ServerHostname"] as string;
			hash["defaultgateway"] = wvhDetails["DefaultGateway"] as string;
			hash["domainname"]     = wvhDetails["ServerDomain"] as string;
			hash["primarydns"]     = wvhDetails["PrimaryDNS"] as string;
			hash["ipaddress"]      = ipWithType;
			hash["netmask"]        = wvhSettings["netmask"] as string;
			
			TwoColRow.SetValues(table, hash);
		}


		protected void CreateContactInformationSection()
		{
			Table table = AddTable(_("MSGID_WVH_2AD6C9FA"), "contactinformation", 2);

			TableCell cell = table.Rows[0].Cells[0];
			Table tbl = CreateTable(null, 0, 0);
			cell.Controls.Add(tbl);
			tbl.Rows.Add(new TwoColRow(_("MSGID_WVH_1FD600FC"), "contactname"));
			tbl.Rows.Add(new TwoColRow(_("MSGID_WVH_12FE6F66"), "phone"));

			TableCell cell2 = table.Rows[0].Cells[1];
			Table tbl2 = CreateTable(null, 0, 0);
			cell2.Controls.Add(tbl2);
			tbl2.Rows.Add(new TwoColRow(_("MSGID_WVH_24075A65"), "email"));
			tbl2.Rows.Add(new TwoColRow(_("MSGID_WVH_13EB74EE"), "alerts"));
		}

		protected void SetDataContactInformationSection() 
		{
			SiteData siteData = Globals.WorkingSiteInfo().Site;
			// The hosting page must be a SiteAdminPage, otherwise this cast throws
			// InvalidCastException.
			EDictionary settings = ((Minonex.CP.siteadmin.SiteAdminPage) Page).Settings;

			Table table = FindControl("contactinformation") as Table;

			IDictionary hash = new Hashtable();
			hash["contactname"]  = siteData.ContactName;
			hash["phone"]        = siteData.ContactPhone;
			hash["email"]        = siteData.ContactEmail;
			// The alerts value is set only when the page settings contain the "alerts" key.
			if (settings.ContainsKey("alerts"))
			{
				hash["alerts"]       = settings["alerts"];
			}
			TwoColRow.SetValues(table, hash);
		}

		
		protected void CreateOptionsSection()
		{
			Table table = AddTable(_("MSGID_WVH_D4930A6"), "options", 1);

			TableCell cell = table.Rows[0].Cells[0];
			OptionsTable opTbl = new OptionsTable();
			cell.Controls.Add(opTbl);
			opTbl.ID = "optionsCtrl";
			opTbl.ColumnCount = 6;
		}

		protected void SetDataOptionsSection() 
		{
			Table tbl = FindControl("options") as Table;
			OptionsTable opTbl = tbl.FindControl("optionsCtrl") as OptionsTable;
		}


		protected void CreatePowerToolsSection()
		{
			Table table = AddTable(_("MSGID_WVH_15E7070E"), "powertools", 1);

			TableCell cell = table.Rows[0].Cells[0];
			OptionsTable opTbl = new OptionsTable();
			cell.Controls.Add(opTbl);
			opTbl.ID = "powerToolsCtrl";
			opTbl.ColumnCount = 6;
		}

		protected void SetDataPowerToolsSection() 
		{
			// Sites without a powertools component lose both the subtitle row and the content row
			// of this section.
			if (! ServiceAccess.HasVirtualServiceComponent("powertools"))
			{
				HideTable("powertools");
				return;
			}

			Table tbl = FindControl("powertools") as Table;
			OptionsTable opTbl = tbl.FindControl("powerToolsCtrl") as OptionsTable;

			EDictionary[] wvhPowerTools = GetPowerToolsList();
			foreach (EDictionary wvhPowerTool in wvhPowerTools) 
			{
				string displayName = (string) (wvhPowerTool["DisplayName"]);
				bool status = (bool) (wvhPowerTool["Status"]);
				opTbl.Fields.Add(displayName, status);
			}
		}

		protected EDictionary[] GetPowerToolsList() 
		{
			// The first call fetches the list from the provisioning engine and stores it in
			// ViewState. Later calls that receive the same view state reuse the cached array.
			object o = ViewState["PowerToolsList"];
			if (o == null) 
			{
				IProvEngineConn connAsOrg = ConnectionManager.CurrentProvEngine();
				VirtualServiceComponentData wvhPowerTool = ServiceAccess.GetVirtualServiceComponentData("powertools");
				if (wvhPowerTool == null)
				{
					// A null result is returned without being cached, so the next call tries the
					// lookup again.
					return null;
				}
				// The site method is invoked with a one-element argument array whose only element
				// is null.
				ViewState["PowerToolsList"] = o = (EDictionary[]) connAsOrg.InvokeSvcMethodOnSite(wvhPowerTool.VirtualServiceComponentID, "GetPowerToolsListAsDictionary", new object[1]);
			}
			return (EDictionary[]) o;
		}

		private void HideTable(string id)
		{
			// Relies on the "_subtitlerow" and "_tablerow" id suffixes that AddTable assigns.
			TableRow subtitleRow = FindControl(id + "_subtitlerow") as TableRow;
			subtitleRow.Visible = false;
			TableRow row = FindControl(id + "_tablerow") as TableRow;
			row.Visible = false;
		}

		private Table AddTable(string title, string id)
		{
			return AddTable(title, id, 0);
		}

		/// <summary>
		/// Appends a subtitle row and a content row to this table. The content row holds one
		/// full-width cell, and that cell holds the section table with the given id.
		/// </summary>
		private Table AddTable(string title, string id, int columnCount)
		{
			SubtitleTableRow subtitleRow = new SubtitleTableRow(title);
			subtitleRow.ID = id + "_subtitlerow";
			Rows.Add(subtitleRow);

			TableRow row = new TableRow();
			Rows.Add(row);
			row.ID = id + "_tablerow";
			
			TableCell cell = new TableCell();
			row.Cells.Add(cell);
			cell.Width = Unit.Percentage(100);
			
			// A columnCount of 0 gives zero rows, which produces an empty section table that the
			// caller fills itself.
			int rowCount = columnCount > 0 ? 1 : 0;
			// Passing namingContainer as true scopes child ids per section, so rows in different
			// sections can reuse an id without colliding.
			Table table = CreateTable(null, rowCount, columnCount, true);
			table.ID = id;
			cell.Controls.Add(table);
			
			return table;
		}

		private static Table CreateTable(string cssclass, int rowCount, int columnCount)
		{
			return CreateTable(cssclass, rowCount, columnCount, false);
		}

		private static Table CreateTable(string cssclass, int rowCount, int columnCount, bool namingContainer)
		{
			Table table = null;

			if (namingContainer)
			{
				table = new NamingContainerTable();
			}
			else
			{
				table = new Table();
			}
			if (cssclass != null)
			{
				table.CssClass = cssclass;
			}
			table.Width = Unit.Percentage(100);
			// The width is split evenly across the columns. For example, 2 columns give 50% each
			// and 6 columns give about 16.67% each. With 0 columns, no cells are created.
			double columnWidth = columnCount > 0 ? (100.0 / columnCount) : 100.0;
			for (int i=0; i<rowCount; ++i)
			{
				TableRow row = new TableRow();
				table.Rows.Add(row);

				for (int j=0; j<columnCount; ++j)
				{
					TableCell cell = new TableCell();
					cell.VerticalAlign = VerticalAlign.Top;
					cell.Width = Unit.Percentage(columnWidth);
					row.Cells.Add(cell);
				}
			}
			return table;
		}

		/// <summary>
		/// Sets the title, description and icon of the overview's title row during Init.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			TitleRow.Text = _("MSGID_WVH_8D882C6");
			TitleRow.Description = _("MSGID_WVH_117DCC8");
			TitleRow.ImageUrl = "site-family.gif";
		}

		/// <summary>
		/// Runs on every request, so the section controls exist on postbacks for view state restore
		/// and for the dropdown and helper events.
		/// </summary>
		protected override void CreateChildControls()
		{
			base.CreateChildControls();
			CreateSections();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Values are filled only on the first request. EnsureChildControls forces the sections
			// to be built before PrepareSectionData looks them up.
			if (! Page.IsPostBack)
			{
				EnsureChildControls();
				PrepareSectionData();
			}
		}
	}
}
