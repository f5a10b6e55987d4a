using System;

namespace Minonex.ResourceManager
{
	/// <summary>
	/// One page of resources from a search, with the number of resources that match in all.
	/// </summary>
	[Serializable]
	public class ResourceDataList
	{
		public ResourceData[] items;
		public int totalCount;
	}
}
