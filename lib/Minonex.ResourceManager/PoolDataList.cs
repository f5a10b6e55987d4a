using System;

namespace Minonex.ResourceManager
{
	/// <summary>
	/// One page of pools from a search, with the number of pools that match in all.
	/// </summary>
	[Serializable]
	public class PoolDataList
	{
		public PoolData[] items;
		public int totalCount;
	}
}
