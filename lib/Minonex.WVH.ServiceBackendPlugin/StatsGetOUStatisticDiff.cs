using System;
using Minonex.WVH;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// The statistic manager's call for how much an organization's statistic grew between two times.
	/// </summary>
	public delegate long StatsGetOUStatisticDiff(OUKey ouid, StatisticInstanceKey statistic, DateTime from, DateTime to);
}
