/*
 * Shows an organization's web traffic as collected by the webalizer component, and removes the
 * dashboard when that component is absent. The left panel lists monthly hit totals and draws a bar
 * chart of either the past week or the past months, chosen by a drop-down that posts back. The
 * center and right panels link into webalizer's report pages. Hit data and URLs come from the
 * provisioning engine through InvokeSvcMethodOnSite and are cached in ViewState, so later
 * postbacks reuse the first results. Rows, the selector and the chart are found again by their
 * control ids, so those ids must match between creation and filling.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Minonex.CP.Lib.Controls;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using Minonex.CP;
using Minonex.WVH;

using Minonex.CoreLib;
using Minonex.InterfaceDefinitions;
using LanmeFen;
using LanmeFen.Exceptions;
using LanmeFen;
using LanmeFen.WVH;

namespace Minonex.Services.WebHosting.Frontend.OrgAdmin 
{
	internal class WebhostingDashboardSection : DashboardSection
	{
		private SectionTable _leftTable;

		/// <summary>
		/// The check runs at construction, before OnInit, so the section can be dropped before any
		/// panel is built.
		/// </summary>
		public WebhostingDashboardSection()
		{
			// If webalizer is not installed, we don't have a dashboard
			if (!ServiceAccess.HasVirtualServiceComponent("webalizer"))
			{
				HasDashboard = false;
			}
		}

		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);

			this.Title = _("MSGID_WVH_D441159" /* Webhosting Stats */);
			this.TitleRow.Description = _("MSGID_WVH_CF4E7C4" /* Summary information about your current webhosting usage for this organization. You can also change the amount of space allocated for your organization on the disk. */);
			this.TitleRow.ImageUrl = "Marketing.gif";
			// Ignite Categories
			this.IgniteCategories = new string[] { 
					  "WebHosting",	
					  "w3svc",	
			};
		}

		override protected void CreateLeftPanel(TableCell parentCell, Panel parentPanel)
		{
			_leftTable = new SectionTable();
			parentPanel.Controls.Add(_leftTable);
			_leftTable.Title = _("MSGID_WVH_D5C483B" /* Monthly usage */);
			_leftTable.ColumnCount = 2;

			// monthly summary
			_leftTable.Rows.Add(new RightAlignTwoColRow(_("MSGID_WVH_35DA5E39" /* Monthly average */), "monthlyAvg"));
			_leftTable.Rows.Add(new RightAlignTwoColRow(_("MSGID_WVH_EADE2F7" /* Last month */), "lastMonth"));
			_leftTable.Rows.Add(new RightAlignTwoColRow(_("MSGID_WVH_815DD4A" /* This month */), "thisMonth"));

			TableRow tr = new TableRow();
			_leftTable.Rows.Add(tr);
			TableCell td = new TableCell();
			tr.Cells.Add(td);
			td.ColumnSpan = 2;
			// A ruler spanning both columns separates the totals from the chart controls.
			td.Controls.Add(new LiteralControl("<hr>"));


			tr = new TableRow();
			_leftTable.Rows.Add(tr);
			td = new TableCell();
			tr.Cells.Add(td);
			td.ColumnSpan = 2;
			td.Controls.Add(new EncLabel(_("MSGID_WVH_20D4414" /* Chart usage for */), "subhead"));
			td.Controls.Add(HtmlUtil.nbsp(2));

			// setup dropdown
			DropDownList selector = new DropDownList();
			selector.ID = "usageChartSelector";
			// AutoPostBack makes a new choice post the page at once, which raises
			// dropDown_SelectedIndexChanged.
			selector.AutoPostBack = true;
			selector.SelectedIndexChanged += new EventHandler(dropDown_SelectedIndexChanged);
			selector.Items.Add(new ListItem(_("MSGID_WVH_A9BBC93" /* Past Week */), "week"));
			selector.Items.Add(new ListItem(_("MSGID_WVH_651B512" /* Past Few Months */), "year"));

			td.Controls.Add(selector);

			tr = new TableRow();
			_leftTable.Rows.Add(tr);
			td = new TableCell();
			tr.Cells.Add(td);
			td.ColumnSpan = 2;

			// usage chart
			BarChart chart = new BarChart();
			// The id "usageChart" is how both the change handler and PrepareDataForLeftPanel find
			// the chart again.
			chart.ID = "usageChart";
			chart.Width = Unit.Pixel(181);
			chart.Height = Unit.Pixel(112);

			td.Controls.Add(chart);
		}

		private void dropDown_SelectedIndexChanged(object sender, EventArgs e)
		{
			DropDownList selector = (DropDownList) sender;
			// The chart sits in another cell, and FindControl from the selector's parent locates
			// it by id.
			BarChart chart = (BarChart) selector.Parent.FindControl("usageChart");

			// Clearing first stops the new bars being appended to the old ones.
			chart.Clear();

			if (selector.SelectedValue == "week")
			{
				SetDataForPastWeek(chart);
			}
			else
			{
				SetDataForPastFewMonths(chart);
			}
		}

		override protected void PrepareDataForLeftPanel(TableCell parentCell, Panel parentPanel)
		{
			// Get Data first
			EDictionary[] data = GetWebalizerMonthlyData();
	
			// we set monthly average, this month, and last month
			if (data != null && data.Length > 0)
			{
				// the current month
				uint hits = (uint) data[0]["Hits"];
				// Values stay 0 for last month and the average when only the current month is
				// known.
				uint lmHits = 0;
				
				// average of the previous months
				ulong aHits = 0;
				// Starting at 1 keeps the division below from dividing by zero when there is a
				// single month.
				uint months = 1;
				if (data.Length >= 2)
				{
					lmHits = (uint) data[1]["Hits"];
					
					months = 0;
					// The average takes every month except the current one. Totals 500, 300 and
					// 100 give a last month of 300, aHits 400 over 2 months, so an average of 200.
					for (int i = 1; i < data.Length; i++)
					{
						months++;
						aHits += (uint) data[i]["Hits"];
					}
				}

				// monthly average
				TwoColRow row = (TwoColRow) parentPanel.FindControl("monthlyAvg");
				// The average is an integer division, so fractions are dropped, and N0 adds group
				// separators.
				row.RightLabel.Text = String.Format("{0:N0}", aHits / months);

				// last month
				row = (TwoColRow) parentPanel.FindControl("lastMonth");
				row.RightLabel.Text = lmHits.ToString("N0");
				
				// current month
				row = (TwoColRow) parentPanel.FindControl("thisMonth");
				row.RightLabel.Text = hits.ToString("N0");
			}

			// show data based on selector
			DropDownList selector = (DropDownList) parentPanel.FindControl("usageChartSelector");

			BarChart chart = (BarChart) parentPanel.FindControl("usageChart");
			// The chart is redrawn from the current selection on each preparation, with "week" or
			// the months view as the only two choices.
			if (selector.SelectedValue == "week")
			{
				SetDataForPastWeek(chart);
			}
			else
			{
				SetDataForPastFewMonths(chart);
			}
		}

		private void SetDataForPastWeek(BarChart chart)
		{
			// Get Data first
			EDictionary[] data = GetWebalizerDailyData();
			// With no daily data the chart is left as it was.
			if (data != null && data.Length > 0)
			{
				// format data for easy querying
				IDictionary table = new Hashtable();
				// Only the first eight entries are indexed, keyed by date as yyyyMMdd, so they can
				// be looked up by day below.
				for (int i = 0; i < 8 && i < data.Length; i++)
				{
					EDictionary entry = (EDictionary) data[i];
					DateTime day = new DateTime((int) entry["Year"], (int) entry["Month"], (int) entry["Day"] );
					table[day.ToString("yyyyMMdd")] = (uint) entry["Hits"];
				}

				DateTime today = DateTime.Now;

				// reset
				chart.Clear();

				// Bars cover the seven days before today, oldest first, and today itself is left
				// out. A day absent from the data is shown as 0 hits.
				for (int i = 7; i >= 1; i--)
				{
					DateTime curDay = today.AddDays(-1 * i);

					string found = curDay.ToString("yyyyMMdd");
					uint hits = 0;
					if (table.Contains(found))
					{
						hits = (uint) table[found];
					}

					// "ddd" gives the abbreviated day name as the bar label.
					chart.Add(curDay.ToString("ddd"), hits);
				}
			}
		}

		private void SetDataForPastFewMonths(BarChart chart)
		{
			// Get Data first
			EDictionary[] data = GetWebalizerMonthlyData();
			if (data == null)
			{
				// An empty array still lets the loop below draw six bars of zero.
				data = new EDictionary[0];
			}

			// format data for easy querying
			IDictionary table = new Hashtable();
			// At most seven entries are indexed, keyed by year and month as yyyyMM.
			for (int i = 0; i <= 6 && i < data.Length; i++)
			{
				EDictionary entry = (EDictionary) data[i];
				DateTime curMonth = new DateTime((int) entry["Year"], (int) entry["Month"], 1 );
				table[curMonth.ToString("yyyyMM")] = (uint) entry["Hits"];
			}

			DateTime today = DateTime.Now;

			// reset
			chart.Clear();

			// Six bars run from five months back up to the current month, oldest first, and each
			// is labelled with its abbreviated month name.
			for (int i = 5; i >= 0; i--)
			{
				DateTime curMonth = today.AddMonths(-1 * i);

				string found = curMonth.ToString("yyyyMM");
				uint hits = 0;
				if (table.Contains(found))
				{
					hits = (uint) table[found];
				}

				chart.Add(curMonth.ToString("MMM"), hits);
			}

		}

		override protected void CreateCenterPanel(TableCell parentCell, Panel parentPanel)
		{
			SectionTable table = new SectionTable();
			parentPanel.Controls.Add(table);
			table.Title = _("MSGID_WVH_694C335" /* Web Site Statistics */);

			// Report sections are reached by appending anchors such as #HOURSTATS to the current
			// month's usage page.
			string usageUrl = WebalizerUsageUrl;
			table.Rows.Add(new LinkRow(_("MSGID_WVH_26010FAF" /* Hits per hour */), usageUrl + "#HOURSTATS", "Webalizer"));
			table.Rows.Add(new LinkRow(_("MSGID_WVH_CF73BD0" /* Hits per day */), usageUrl + "#DAYSTATS", "Webalizer"));
			table.Rows.Add(new LinkRow(_("MSGID_WVH_8A36CEA" /* Broken-down monthly stats */), this.WebalizerRootUrl, "Webalizer"));

			table.Rows.Add(new LinkRow(_("MSGID_WVH_182E0916" /* Files per hour */), usageUrl + "#HOURSTATS", "Webalizer"));
			table.Rows.Add(new LinkRow(_("MSGID_WVH_3356D2FD" /* Files per day */), usageUrl + "#DAYSTATS", "Webalizer"));
			table.Rows.Add(new LinkRow(_("MSGID_WVH_AC3C893" /* Broken-down daily stats */), this.WebalizerRootUrl, "Webalizer"));

			table.Rows.Add(new LinkRow(_("MSGID_WVH_1D0FDED1" /* Most requested pages */), usageUrl + "#TOPURLS", "Webalizer"));
			table.Rows.Add(new LinkRow(_("MSGID_WVH_1DA21689" /* Most requested entry pages */), usageUrl + "#TOPENTRY", "Webalizer"));
			table.Rows.Add(new LinkRow(_("MSGID_WVH_251CE322" /* Most requested exit pages */), usageUrl + "#TOPEXIT", "Webalizer"));
			table.Rows.Add(new LinkRow(_("MSGID_WVH_23A7E47E" /* Sites with most requests*/), usageUrl + "#TOPSITES", "Webalizer"));

			LinkRow lastRow = new LinkRow(_("MSGID_WVH_B2DF44B" /* View full report... */), this.WebalizerRootUrl, "Webalizer");
			lastRow.HorizontalAlign = HorizontalAlign.Right;
			table.Rows.Add(lastRow);
		}

 		override protected void CreateRightPanel(TableCell parentCell, Panel parentPanel)
		{
			SectionTable table = new SectionTable();
			parentPanel.Controls.Add(table);
			table.Title = _("MSGID_WVH_1299DA31" /* Actions */);

			table.Rows.Add(new LinkRow(_("MSGID_WVH_1E7419EC" /* View statistics */), WebalizerRootUrl, "Webalizer"));

			// Show command row
			table.Rows.Add(new CommandRow("action_log"));
		}

		protected string WebalizerUsageUrl
		{
			get
			{
				String url = this.ViewState["WebalizerUsageUrl"] as String;
				if (url == null)
				{
					DateTime curMonth = DateTime.Now;
					// The page name is usage_ followed by year and month as yyyyMM and .html.
					// Because it is cached in ViewState, the month fixed on the first request
					// stays for later postbacks.
					String filename = "usage_" + curMonth.ToString("yyyyMM") + ".html";

					url = WebalizerRootUrl + "/" + filename;
					this.ViewState["WebalizerUsageUrl"] = url;
				}

				return url;
			}
		}

		protected string WebalizerRootUrl
		{
			get
			{
				String url = this.ViewState["WebalizerRootUrl"] as String;
				if (url == null)
				{
					// A null result is stored as null, so the next access asks the provisioning
					// engine again.
					this.ViewState["WebalizerRootUrl"] = url = GetWebalizerUrl();
				}

				return url;
			}
		}

		private String GetWebalizerUrl()
		{
			IProvEngineConn conn = ConnectionManager.CurrentProvEngine();

			VirtualServiceComponentData vsc = ServiceAccess.GetVirtualServiceComponentData("webalizer");
			if (vsc == null)
			{
				// Without the webalizer component there is no URL, and callers get null.
				return null;
			}

			// The site-side method is called by name on the component's id, and the URL is read
			// from the "url" key of the reply.
			EDictionary dict = (EDictionary) conn.InvokeSvcMethodOnSite(vsc.VirtualServiceComponentID, "GetWebalizerUrl", null);
			return (string) dict["url"];
		}

		protected EDictionary[] GetWebalizerMonthlyData()
		{
			// Cached monthly totals from an earlier request are reused, which saves a call to the
			// engine.
			EDictionary[] data = (EDictionary[]) this.ViewState["WebalizerMonthlyData"];
			if (data == null)
			{
				// get UI proxy
				IProvEngineConn conn = ConnectionManager.CurrentProvEngine();

				VirtualServiceComponentData vsc = ServiceAccess.GetVirtualServiceComponentData("webalizer");
				if (vsc == null)
				{
					// This null is not cached, so every call retries while the component is
					// missing.
					return null;
				}

			// PrepareDataForLeftPanel treats the first element as the current month and the second
			// as the previous one.
			this.ViewState["WebalizerMonthlyData"] = data = (EDictionary[])conn.InvokeSvcMethodOnSite(vsc.VirtualServiceComponentID, "GetMonthlyTotals", null);
			}

			return data;
		}
	

		
		protected EDictionary[] GetWebalizerDailyData()
		{
			EDictionary[] data = (EDictionary[]) this.ViewState["WebalizerDailyData"];
			if (data == null)
			{
				// get UI proxy
				IProvEngineConn conn = ConnectionManager.CurrentProvEngine();

				VirtualServiceComponentData vsc = ServiceAccess.GetVirtualServiceComponentData("webalizer");
				if (vsc == null)
				{
					return null;
				}

				// Daily totals are fetched once and then cached in ViewState under their own key,
				// apart from the monthly data.
				this.ViewState["WebalizerDailyData"] = data = (EDictionary[])conn.InvokeSvcMethodOnSite(vsc.VirtualServiceComponentID, "GetDailyTotals", null);
			}

			return data;
		}
	
	}
	
}
