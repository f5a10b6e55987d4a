using System;

namespace Minonex.WVH
{
	/// <summary>
	/// How bandwidth figures are summed: per organization, per reseller, per day.
	/// </summary>
	[Serializable]
	public enum BandwidthAggregationType
	{
		Organization,
		Reseller,
		DAY,
		DailyNoSubsite
	}
}
