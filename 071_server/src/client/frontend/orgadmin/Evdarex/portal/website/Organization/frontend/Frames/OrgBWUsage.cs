/*
 * Shows an organization's bandwidth usage. RenderForm fetches the usage from the backend. When
 * data comes back, it builds a top table with a selection dropdown, a current-usage cell and a
 * per-service cell, then a bottom table with a 600 by 400 history chart, and it adds a
 * BandwidthHelper wired to those controls to the output. With no data, it shows a message instead.
 * Changing the dropdown posts back and calls the helper's Refresh, so RenderForm must have created
 * _bwHelper earlier in that same request.
 */
namespace Minonex.CP.orgadmin.usage {
    using System;
    using System.Web.UI.WebControls;
    
    using Minonex.CP.Lib;
    using LanmeFen;
    using LanmeFen.UI;
    using LanmeFen.UI.Controls;
    using LanmeFen.WVH;
    using Minonex.Services.WebHosting;
    using Minonex.Services.WebHosting.Frontend;

    public class OrgBWUsage : Minonex.CP.siteadmin.VirtualServicePage {
	private BandwidthHelper _bwHelper;
	private EDictionary _bwData;
	protected System.Web.UI.WebControls.DropDownList _selection;

	private void Page_Load(object sender, System.EventArgs e) {
	}


	private void SelectionChanged(object sender, EventArgs args) 
	{
	    _bwHelper.Refresh();
	}

	public override void RenderForm()
	{
	    Html output = new Html();
	    WebHostingVSCBackend backend = new WebHostingVSCBackend();
	    // bwData is set through the type name, so it is a static member shared by all instances,
	    // while _bwData gets its own second fetch for the count test.
	    BandwidthHelper.bwData = backend.GetOrganizationBandwidthUsage();
	    _bwData= backend.GetOrganizationBandwidthUsage();

	    // An empty result takes the message branch below.
	    if(_bwData.Count > 0)
	    {

	    MinonexTable up = new MinonexTable();

	    up.TitleRow.Text = this.@_("MSGID_WVH_86C7A39");
	    up.TitleRow.ColumnSpan = 2;
	    this.HelpId = "wvh_viewing_bandwidth_monitoring_information";

	    TableRow bw_monitor_option = new TableRow();
	    up.Rows.Add(bw_monitor_option);

	    TableCell option_label = new TableCell();
	    bw_monitor_option.Cells.Add(option_label);
	    option_label.CssClass = "tableContent-leftColumn";

	    EncLabel bw_monitor_label = new EncLabel(this.@_("MSGID_WVH_36D89E7F"));
	    bw_monitor_label.CssClass = "subhead";
	    option_label.Controls.Add(bw_monitor_label);
	    // spacing between label and dropdown
	    option_label.Controls.Add(HtmlUtil.nbsp(2));

	    this._selection = new DropDownList();
	    // AutoPostBack makes each selection change post the form back, so SelectionChanged runs on
	    // the server.
	    this._selection.AutoPostBack = true;
	    this._selection.SelectedIndexChanged += new EventHandler(SelectionChanged);
	    option_label.Controls.Add(this._selection);

	    // current bw usage stat
	    up.Rows.Add(
		new SubtitleTableRow(
		    this.@_("MSGID_WVH_CFE37F4")));

	    bw_monitor_option = new TableRow();
	    up.Rows.Add(bw_monitor_option);

	    // This cell and service_usage_stats are left empty here; the helper receives them as
	    // _totalContainer and _svcContainer.
	    TableCell usage_stats = new TableCell();
	    bw_monitor_option.Cells.Add(usage_stats);
	    usage_stats.CssClass = "tableContent-leftColumn";

	    up.Rows.Add(
		new SubtitleTableRow(
		    this.@_("MSGID_WVH_3778CE7")));

	    bw_monitor_option = new TableRow();
	    up.Rows.Add(bw_monitor_option);

	    // for service level bw usage distribution
	    TableCell service_usage_stats = new TableCell();
	    bw_monitor_option.Cells.Add(service_usage_stats);
	    service_usage_stats.CssClass = "tableContent-leftColumn";

	    output += up;
	    output += HtmlUtil.Br();
	    // historical stat 
	    MinonexTable down = new MinonexTable();
	    down.TitleRow.Text = this.@_("MSGID_WVH_20806F95");
	    bw_monitor_option = new TableRow();
	    down.Rows.Add(bw_monitor_option);

	    TableCell usage_chart = new TableCell();
	    bw_monitor_option.Cells.Add(usage_chart);
	    usage_chart.CssClass = "tableContent-leftColumn";

	    BWHistoryChart graph = new BWHistoryChart();
	    graph.Width = 600;
	    graph.Height = 400;
	    usage_chart.Controls.Add(graph);

	    output += down;

	    // The helper is wired to the cells, the dropdown and the chart built above, and it is then
	    // added to the output after both tables.
	    this._bwHelper = new BandwidthHelper();
	    this._bwHelper._totalContainer = usage_stats;
	    this._bwHelper._svcContainer = service_usage_stats;
	    this._bwHelper._selection = this._selection;
	    this._bwHelper._usageDistributionChart = graph;
	    output += this._bwHelper;

	    }
	    else // BW Usage data only for Ignite and Webalizer
	    {
		Label NoIgnite = new Label();
		NoIgnite.Text="Bandwidth usage data is availabe only if atleast one of the FTP or W3Svc service components are provisioned for this site.";
		NoIgnite.CssClass=@"wizard-instructions";
		output += NoIgnite;
	    }
	    
	    SetHtml(output);
	}

	#region Web Form Designer generated code
	/// <summary>
	/// InitializeComponent attaches Page_Load before base.OnInit runs.
	/// </summary>
	override protected void OnInit(System.EventArgs e) {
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
	private void InitializeComponent() {
	    this.Load += new System.EventHandler(this.Page_Load);
	}
	#endregion
    }
}
