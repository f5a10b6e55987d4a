using System;

namespace Minonex.WVH
{
	/// <summary>
	/// One page of SitePlanInfo, and how many there are in all.
	/// </summary>
	[Serializable]
	public class SitePlanInfoList
	{
		public SitePlanInfo[] plans;
		public int totalCount;
	}
}
