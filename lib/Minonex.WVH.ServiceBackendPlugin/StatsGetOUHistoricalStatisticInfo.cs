using System;
using Minonex.WVH;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// The statistic manager's call for an organization's statistic samples between two times.
	/// </summary>
	public delegate HistoricalStatisticList StatsGetOUHistoricalStatisticInfo(OUKey ouid, StatisticInstanceKey statistic, DateTime from, DateTime to, StatisticInterval interval);
}
