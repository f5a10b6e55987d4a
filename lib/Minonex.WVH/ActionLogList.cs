using System;

namespace Minonex.WVH
{
	/// <summary>
	/// One page of ActionLogEntryData, and how many there are in all.
	/// </summary>
	[Serializable]
	public class ActionLogList
	{
		public ActionLogEntryData[] entries;
		public int totalCount;
	}
}
