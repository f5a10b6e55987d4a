using System;

namespace Minonex.WVH
{
	/// <summary>
	/// One page of ResellerInfo, and how many there are in all.
	/// </summary>
	[Serializable]
	public class ResellerInfoList
	{
		public ResellerInfo[] resellers;
		public int totalCount;
	}
}
