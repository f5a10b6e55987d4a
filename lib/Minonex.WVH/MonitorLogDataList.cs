using System;

namespace Minonex.WVH
{
	/// <summary>
	/// One page of MonitorLogData, and how many there are in all.
	/// </summary>
	[Serializable]
	public class MonitorLogDataList
	{
		public MonitorLogData[] monitorlogs;
		public int totalCount;
	}
}
