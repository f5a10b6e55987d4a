using System;

namespace Minonex.ResourceManager
{
	/// <summary>
	/// One page of capacities from a search, with the number of capacities that match in all.
	/// </summary>
	[Serializable]
	public class CapacityDataList
	{
		public CapacityData[] items;
		public int totalCount;
	}
}
