/*
 * Renders an organization's bandwidth usage as total usage, a pie chart of distribution and
 * historical data from WebHostingVSCBackend. On the first, non-postback load it builds child
 * controls, fills the period dropdown and refreshes for the selected period. Refresh repeats that
 * refresh later with the current selection. The billing cycle start day is read from the backend
 * once and then cached in ViewState. Display strings are message IDs resolved through _.
 */
namespace Minonex.Services.WebHosting.Frontend {
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Collections;

    using LanmeFen;
    using LanmeFen.WVH;
    using LanmeFen.UI;
    using LanmeFen.UI.I18N;
    using LanmeFen.UI.Controls;
    using Minonex.WVH;
    using Minonex.CP.Lib;
    using Minonex.CP.Lib.Controls;

    internal partial class BandwidthHelper : WebControl, INamingContainer {
	public BWHistoryChart _usageDistributionChart = null;
	public WebControl _totalContainer = null;
	public WebControl _svcContainer = null;
	public DropDownList _selection = null;
	private DateTimePeriod _graphPeriod;
		
	public static EDictionary bwData;
	
	protected override void OnLoad(EventArgs e) {
	    base.OnLoad(e);
	    
	    if(!Page.IsPostBack)
	    {
		// Child controls must exist before the dropdown is filled and read.
		EnsureChildControls();
		InitializeSelection();
		RefreshData(this._selection.SelectedValue);
	    }
	}
	
	protected void InitializeSelection() 
	{
	    // With no dropdown present, no options are added.
	    if (this._selection != null) 
	    {
		SetBandwidthOptions(this._selection.Items);
	    }
	}
	
	public void Refresh() 
	{
	    if (this._selection != null) 
	    {
		RefreshData(this._selection.SelectedValue);
	    }
	}

	protected int BillingCycleStartDay 
	{
		get
		{
		    object day = ViewState["BillingCycleStartDay"];
		    if(day == null)
		    {
		        WebHostingVSCBackend backend = new WebHostingVSCBackend();
			// The backend is queried only when ViewState lacks the value, and later postbacks
			// reuse the stored day.
			day = ViewState["BillingCycleStartDay"] = backend.Config.BillingCycleStartDay;
		    }
		    
		    return (int) day;
		}
	}
	
	protected Control RenderTotalUsage(int BWQuota, long BWUsed) {
	    string heading = _("MSGID_WVH_37C1EA5A");
	    double used = BWUsed;
	    string unit = "";
	    // Byte counts are scaled by powers of 1024. For example, 3145728 bytes falls in the third
	    // tier and shows as 3.
	    if (BWUsed < 1024) {
		used = BWUsed;
		unit = _("MSGID_WVH_39EC0D68");
	    } else if (BWUsed >= 1024 && BWUsed < 1048576) {
		used = (double) BWUsed / 1024;
		unit = _("MSGID_WVH_28C5CC39");
	    } else if (BWUsed >= 1048576 && BWUsed < 1073741824) {
		used = (double) BWUsed / 1048576;
		unit = _("MSGID_WVH_1CF0ABCB");
	    } else if (BWUsed >= 1073741824) {
		used = (double) BWUsed / 1073741824.0;
		unit = _("MSGID_WVH_52DBCD8");
	    }

	    // no bandwidth quota set
	    if (BWQuota == 0)
	    {
		Panel btn = new Panel();
		btn.Controls.Add(new EncLabel(string.Format("{0}:", heading), "subhead"));
		// non break space
		btn.Controls.Add(HtmlUtil.nbsp(2));
		// used prints with default double formatting, so 1536 bytes shows as 1.5 in the second
		// unit.
		btn.Controls.Add(new EncLabel(string.Format("{0} {1}", used, unit)));
		return btn;
	    
	    } else {
		ProgressBar p = new ProgressBar();
		p.EnableViewState = false;
		p.Title = heading;
		p.Used = used;
		// Converts the quota, taken as units of 1048576 bytes, into the same unit as used. For
		// example, quota 100 with BWUsed 2097152 gives used 2 and Total 100*1048576*2/2097152 =
		// 100. With zero usage the raw quota is used.
		p.Total = BWUsed > 0 ? (double) BWQuota * 1048576 * used / BWUsed : BWQuota;
		p.WarningLevelPercent = 80;
		p.Units = unit;
		return p;
	    }
	}

	protected Control RenderServiceCompUsageDistribution(IDictionary data) {
	    PieChart chart = new PieChart(260, 70, data);
	    chart.chartWidthPercentage = 0.4;
	    chart.thicknessPercentage = 0.2;
	    return chart;
	}

	private Minonex.WVH.HistoricalStatisticItem[] LoadHistoryData()
	{
	    WebHostingVSCBackend backend = new WebHostingVSCBackend();
	    // The range and interval come from _graphPeriod, which must already hold the period when
	    // this runs.
	    return backend.GetOrganizationHistoricalBandwidthUsage(_graphPeriod.Start, _graphPeriod.End, _graphPeriod.Interval);
	}
	
	public static void SetBandwidthOptions(ListItemCollection list) 
	{
	    // These values are what RefreshData later receives through SelectedValue.
	    list.Add(new ListItem(_("MSGID_WVH_1334EAE3"), "billingcycle"));
	    list.Add(new ListItem(_("MSGID_WVH_3B66A28F"), "day"));
	    list.Add(new ListItem(_("MSGID_WVH_345C0F66"), "week"));
	    list.Add(new ListItem(_("MSGID_WVH_11010070"), "month"));
	    list.Add(new ListItem(_("MSGID_WVH_6531AB3"), "year"));
	}

	/// <summary>
	/// Looks up the localized text for a message ID through GlobalStrings.
	/// </summary>
	protected static string _(string str) 
	{
	    return GlobalStrings.GetString(str);
	}
    }
}
