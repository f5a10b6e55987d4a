using System;

namespace Minonex.WVH
{
	/// <summary>
	/// One page of SiteData, and how many there are in all.
	/// </summary>
	[Serializable]
	public class SiteDataList
	{
		public SiteData[] sites;
		public int totalCount;
	}
}
