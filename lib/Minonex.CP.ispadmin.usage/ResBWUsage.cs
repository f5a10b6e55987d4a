using System;
using LanmeFen.WVH;
using Minonex.CP.Lib;
using Minonex.Services.WebHosting;
using Minonex.Services.WebHosting.Frontend;

namespace Minonex.CP.ispadmin.usage
{
	/// <summary>
	/// The half of the reseller's bandwidth screen that fills it for the period chosen:
	/// this month's traffic of the working reseller against its bandwidth capacity, the
	/// traffic by kind, and the history of the period in the chart.
	/// </summary>
	public partial class ResBWUsage
	{
		private void RefreshData(string type)
		{
			_graphPeriod = new DateTimePeriod(type, BillingCycleStartDay);
			string reseller = Globals.WorkingDomain;
			EDictionary usage = new WebhostingServiceBackend().GetResellerBandwidthUsage(reseller);
			long used = 0;
			foreach (object key in usage.Keys)
			{
				used += Convert.ToInt64(usage[key]);
			}
			_totalContainer.Controls.Clear();
			_totalContainer.Controls.Add(RenderTotalUsage(GetResellerBandwidthQuota(reseller), used));
			_svcContainer.Controls.Clear();
			_svcContainer.Controls.Add(RenderServiceCompUsageDistribution(usage));
			_usageDistributionChart.Interval = _graphPeriod.Interval;
			_usageDistributionChart.DataSource = LoadHistoryData();
			_usageDistributionChart.DataBind();
		}
	}
}
