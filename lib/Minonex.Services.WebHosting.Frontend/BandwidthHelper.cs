using System;
using LanmeFen.WVH;

namespace Minonex.Services.WebHosting.Frontend
{
	/// <summary>
	/// The half of the site's bandwidth widget that fills it for the period chosen: the
	/// site's traffic of its billing cycle (bwData, as the page read it) against its
	/// bandwidth quota, the traffic by kind, and the history of the period in the chart.
	/// </summary>
	internal partial class BandwidthHelper
	{
		private void RefreshData(string type)
		{
			_graphPeriod = new DateTimePeriod(type, BillingCycleStartDay);
			WebHostingVSCBackend backend = new WebHostingVSCBackend();
			EDictionary usage = bwData != null ? bwData : backend.GetOrganizationBandwidthUsage();
			long used = 0;
			foreach (object key in usage.Keys)
			{
				used += Convert.ToInt64(usage[key]);
			}
			_totalContainer.Controls.Clear();
			_totalContainer.Controls.Add(RenderTotalUsage(backend.Config.BandwidthQuota, used));
			_svcContainer.Controls.Clear();
			_svcContainer.Controls.Add(RenderServiceCompUsageDistribution(usage));
			_usageDistributionChart.Interval = _graphPeriod.Interval;
			_usageDistributionChart.DataSource = LoadHistoryData();
			_usageDistributionChart.DataBind();
		}
	}
}
