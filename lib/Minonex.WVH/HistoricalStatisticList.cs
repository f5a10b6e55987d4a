using System;

namespace Minonex.WVH
{
	/// <summary>
	/// One page of HistoricalStatisticItem, and how many there are in all.
	/// </summary>
	[Serializable]
	public class HistoricalStatisticList
	{
		public HistoricalStatisticItem[] stats;
		public int totalCount;
	}
}
