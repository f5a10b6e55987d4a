using System;

namespace Minonex.WVH
{
	/// <summary>
	/// The length of the intervals a statistic is summed over.
	/// </summary>
	[Serializable]
	public enum StatisticInterval
	{
		Hour,
		Day,
		Week,
		Month,
		Hourly = Hour,
		Hours = Hour,
		Daily = Day,
		Days = Day,
		Weekly = Week,
		Weeks = Week,
		Monthly = Month,
		Months = Month
	}
}
