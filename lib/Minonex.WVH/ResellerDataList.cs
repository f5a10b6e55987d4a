using System;

namespace Minonex.WVH
{
	/// <summary>
	/// One page of ResellerData, and how many there are in all.
	/// </summary>
	[Serializable]
	public class ResellerDataList
	{
		public ResellerData[] resellers;
		public int totalCount;
	}
}
