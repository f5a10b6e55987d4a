using System;

namespace Minonex.WVH
{
	/// <summary>
	/// One page of ResellerPlanInfo, and how many there are in all.
	/// </summary>
	[Serializable]
	public class ResellerPlanInfoList
	{
		public ResellerPlanInfo[] plans;
		public int totalCount;
	}
}
