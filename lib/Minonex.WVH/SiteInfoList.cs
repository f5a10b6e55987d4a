using System;

namespace Minonex.WVH
{
	/// <summary>
	/// One page of SiteInfo, and how many there are in all.
	/// </summary>
	[Serializable]
	public class SiteInfoList
	{
		public SiteInfo[] sites;
		public int totalCount;
	}
}
