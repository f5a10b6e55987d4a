using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A statistic's value for the interval that starts at 'from'.
	/// </summary>
	[Serializable]
	public class HistoricalStatisticItem
	{
		public DateTime from;
		public long StatisticValue;
	}
}
