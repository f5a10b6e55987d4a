/*
 * Renders a reseller's bandwidth usage page and tracks which service is selected. A "sid" query
 * value, when present, is stored as the current service in login-level data. RenderForm builds the
 * layout: a period drop-down, empty containers for the total usage and the per-service breakdown,
 * and a history chart. The containers are kept in fields so the refresh logic can fill them later.
 * On the first request Page_Load fills the drop-down and refreshes for its default value; after
 * that, changing the drop-down posts back and refreshes for the new value. The helpers turn a byte
 * count and quota into a label or progress bar, a dictionary into a pie chart, and the working
 * domain's history into chart items.
 */
namespace Minonex.CP.ispadmin.usage{
    using System;
    using System.Net.Sockets;
    using System.Web;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using LanmeFen;
    using LanmeFen.DataBase;
    using LanmeFen.UI;
    using LanmeFen.UI.Fliplist;
	
	using Minonex.CP.Lib.Controls;
	using LanmeFen.UI.Controls;

    using Minonex.ResourceManager;
    using Minonex.CP.Lib;
    using Minonex.WVH;
    using LanmeFen.WVH;
    using Minonex.CP.usage.reseller;
    
	using Minonex.Services.WebHosting;
    using Minonex.Services.WebHosting.Frontend;
	using Minonex.Services.WebHosting.Frontend.Service;


    public partial class ResBWUsage : ServicePage
    {
        protected System.Web.UI.WebControls.DropDownList _selection;
        private BWHistoryChart _usageDistributionChart;
        private WebControl _totalContainer;
        private WebControl _svcContainer;
        /// <summary>
        /// Start, end and interval of the history query; LoadHistoryData reads all three, so this
        /// must be set before that call.
        /// </summary>
        private DateTimePeriod _graphPeriod;

        protected void ReadQueryString()
        {
            String sid = Request["sid"];
            if (sid != null)
            {
                // Int32.Parse throws on non-numeric or out-of-range text; that error is wrapped
                // with the raw value. A missing "sid" leaves the stored service untouched.
                try
                {
                    int serviceId = Int32.Parse(sid);
                    Globals.LoginLevelData["ServiceID"] = serviceId;
                    Globals.LoginLevelData["SelectedService"] = serviceId;
                }
                catch (Exception e)
                {
                    throw new InternalErrorException(
                        String.Format("Invalid argument for ServiceID: {0}", sid), e);
                }
            }
        }


        private void Page_Load(object sender, System.EventArgs e)
        {
            ReadQueryString();
            LocalLog.Info("**Working domain=" + Globals.WorkingDomain);
            LocalLog.Info("**OUID=" + Globals.MasterOUID);
            // Postbacks skip this block; on those the drop-down's change handler does the refresh
            // instead.
            if (!Page.IsPostBack){
                // InitializeSelection and RefreshData both use _selection, which is assigned only
                // in RenderForm.
                EnsureChildControls(); // does it automatically on EL Framwork page but for legacy pages this control should be called explicitly
                // Put user code to initialize the page here
                InitializeSelection();
                // The first item added, "billingcycle", is the value selected when nothing has
                // been chosen yet.
                RefreshData(_selection.SelectedValue);
            }
        }



        protected void InitializeSelection()
        {
            // The second argument is the value passed to RefreshData; only the display text is
            // localized.
            _selection.Items.Add(new ListItem(_("MSGID_WVH_1334EAE3"), "billingcycle"));
            _selection.Items.Add(new ListItem(_("MSGID_WVH_3B66A28F"), "day"));
            _selection.Items.Add(new ListItem(_("MSGID_WVH_345C0F66"), "week"));
            _selection.Items.Add(new ListItem(_("MSGID_WVH_11010070"), "month"));
            _selection.Items.Add(new ListItem(_("MSGID_WVH_6531AB3"), "year"));
        }

        private void SelectionChanged(Object sender, System.EventArgs args)
        {
            DropDownList selection = (DropDownList) sender;

            RefreshData(selection.SelectedValue);
        }

        protected int BillingCycleStartDay
        {
            get
            {
                // Fixed at 1 regardless of reseller.
                return 1;

            }
        }


        /// <summary>
        /// Scans the reseller's capacity for the WebHosting service and returns the limit of the
        /// first finite quota with the given type id. It returns 0 if none matches; a 0 quota makes
        /// RenderTotalUsage show plain text instead of a bar.
        /// </summary>
        private int GetResellerBandwidthQuota(string resellername)
        {
            Int32 bandwidth = 0;
            ResellerServiceInfo[] info = ProvEngine.GetResellerCapacity(new OUKey(resellername), null);
            for (int i = 0; i < info.Length; i++)
            {
                if (info[i].Service.ServiceName == "WebHosting")
                {
                    foreach (QuotaData quota in info[i].Quotas)
                    {
                        // ToUpper makes the id match regardless of its case.
                        if (quota.quotaTypeId.ToUpper() == "E365F62C-76A1-4167-B08A-75443F8D488C" &&
                            quota.isFinite)
                        {
                            // The cast to Int32 drops any fraction, e.g. 1500.7 becomes 1500.
                            bandwidth = (Int32)(Double)quota.limit;
                            LocalLog.Info("**g_reselerBand=" + bandwidth.ToString());
                            return bandwidth;
                        }
                    }
                }
            }

            return bandwidth;
        }

        public override void RenderForm()
        {
            Html frm = new Html();

            MinonexTable mainTable = new MinonexTable();
            mainTable.TitleRow.Text = _("MSGID_WVH_193DFB4F");
            mainTable.TitleRow.ColumnSpan = 2;
            HelpId = "wvh_collecting_bandwidth_information_for_all_resellers";
            
		TableRow yrow = new TableRow();
            mainTable.Rows.Add(yrow);

            TableCell y1Cell = new TableCell();
            yrow.Cells.Add(y1Cell);
            y1Cell.CssClass = "tableContent-leftColumn";
            y1Cell.Controls.Add(new EncLabel(_("MSGID_WVH_36D89E7F")) { CssClass = "subhead" });
            y1Cell.Controls.Add(HtmlUtil.nbsp(2));

            _selection = new DropDownList();
            // AutoPostBack makes each new choice post the page back, which raises
            // SelectionChanged.
            _selection.AutoPostBack = true;
            _selection.SelectedIndexChanged += SelectionChanged;
            y1Cell.Controls.Add(_selection);

		mainTable.Rows.Add(new SubtitleTableRow(_("MSGID_WVH_CFE37F4")));
            
		TableRow trow = new TableRow();
            mainTable.Rows.Add(trow);

            TableCell t1Cell = new TableCell();
            trow.Cells.Add(t1Cell);
            t1Cell.CssClass = "tableContent-leftColumn";
            // Left empty here; the total-usage control is placed into this cell later.
            _totalContainer = t1Cell;

		mainTable.Rows.Add(new SubtitleTableRow(_("MSGID_WVH_3778CE7")));

            TableRow row = new TableRow();
            mainTable.Rows.Add(row);
            TableCell cell = new TableCell();
            row.Cells.Add(cell);
            cell.CssClass = "tableContent-leftColumn";
            // Holds the per-service distribution chart once data is loaded.
            _svcContainer = cell;

		 frm += mainTable;
            frm += HtmlUtil.Br();
            
		MinonexTable histTable = new MinonexTable();
            histTable.TitleRow.Text = _("MSGID_WVH_20806F95");

            row = new TableRow();
            histTable.Rows.Add(row);
            cell = new TableCell();
            row.Cells.Add(cell);
            cell.CssClass = "tableContent-leftColumn";

            _usageDistributionChart = new BWHistoryChart();
            _usageDistributionChart.Width = 600;
            _usageDistributionChart.Height = 400;
            cell.Controls.Add(_usageDistributionChart);

		frm += histTable;

		SetHtml(frm);

	}

        /// <summary>
        /// Picks the largest binary unit that keeps the value at 1 or more. For example, 1536 bytes
        /// becomes 1.5 in KB, and 3221225472 bytes becomes 3.0 in GB.
        /// </summary>
        protected Control RenderTotalUsage(int BWQuota, long BWUsed)
        {
            string title = _("MSGID_WVH_37C1EA5A");
            double bw = BWUsed;
            string units = "";

            if (BWUsed < 1024)
            {
                bw = BWUsed;
                units = _("MSGID_WVH_A125DD6"); // Bytes
            }
            else if (BWUsed >= 1024 && BWUsed < 1048576)
            {
                bw = BWUsed / 1024.0;
                units = _("MSGID_WVH_2CAD1B5C"); // Kb
            }
            else if (BWUsed >= 1048576 && BWUsed < 1073741824)
            {
                bw = BWUsed / (1024.0 * 1024.0);
                units = _("MSGID_WVH_ADC76AA"); // MB
            }
            else if (BWUsed >= 1073741824)
            {
                bw = BWUsed / (1024.0 * 1024.0 * 1024.0);
                units = _("MSGID_WVH_52DBCD8"); // GB
            }
            // A zero quota means no limit to draw against, so only the label and amount are shown.
            if (BWQuota == 0)
            {
                Panel panel = new Panel();
                panel.Controls.Add(new EncLabel(String.Format("{0}:", title), "subhead"));
                panel.Controls.Add(HtmlUtil.nbsp(2));
                panel.Controls.Add(new EncLabel(String.Format("{0} {1}", bw, units)));
                return panel;
            }
            else
            {
                ProgressBar bar = new ProgressBar();
                bar.EnableViewState = false;
                bar.Title = title;
                bar.Used = (Double)bw;
                // The quota is taken as megabytes and scaled into the same unit as bw. For
                // example, with BWUsed = 2147483648, bw = 2.0 GB and quota 4096 MB: 4096 * 1048576
                // * 2 / 2147483648 = 4, so the bar shows 2 of 4. The cast to Double comes before
                // the multiply, so a large quota does not overflow int. With zero usage the raw
                // quota is used as the total.
                bar.Total = BWUsed > 0 ? (Double)BWQuota * 1048576 * bw / BWUsed : (Double)BWQuota;
                // The bar switches to its warning state at 80% of the total.
                bar.WarningLevelPercent = 80;
                bar.Units = units;
                return bar;
            }
        }

        protected Control RenderServiceCompUsageDistribution(System.Collections.IDictionary data)
        {
	
           
		PieChart chart = new PieChart(350, 100, data);
            chart.chartWidthPercentage  = 0.4;
            chart.thicknessPercentage   = 0.2;

	    return chart;
        }

        private HistoricalStatisticItem[] LoadHistoryData()
        {

            WebhostingServiceBackend b =  new WebhostingServiceBackend();
            // History is always for Globals.WorkingDomain, not for the service chosen through
            // "sid".
            return b.GetResellerHistoricalBandwidthUsage(
                Globals.WorkingDomain, _graphPeriod.Start, _graphPeriod.End, _graphPeriod.Interval
            );
            
        }
        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent hooks Page_Load to Load before base.OnInit runs, so the handler is
        /// in place for this request.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();

            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion


    }
}
