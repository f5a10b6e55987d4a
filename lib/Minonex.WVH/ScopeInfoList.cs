using System;

namespace Minonex.WVH
{
	/// <summary>
	/// One page of ScopeInfo, and how many there are in all.
	/// </summary>
	[Serializable]
	public class ScopeInfoList
	{
		public ScopeInfo[] list;
		public int totalCount;
	}
}
