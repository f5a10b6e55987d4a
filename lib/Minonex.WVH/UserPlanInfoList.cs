using System;

namespace Minonex.WVH
{
	/// <summary>
	/// One page of UserPlanInfo, and how many there are in all.
	/// </summary>
	[Serializable]
	public class UserPlanInfoList
	{
		public UserPlanInfo[] plans;
		public int totalCount;
	}
}
