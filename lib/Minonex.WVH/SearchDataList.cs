using System;

namespace Minonex.WVH
{
	/// <summary>
	/// One page of the global search's hits, and how many there are in all.
	/// </summary>
	[Serializable]
	public class SearchDataList
	{
		public SearchData[] SearchResults;
		public int TotalCount;
	}
}
