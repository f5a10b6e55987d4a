using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A user plan.
	/// </summary>
	[Serializable]
	public class UserPlanInfo : PlanDefInfo
	{
		public PlanDefData UserPlan
		{
			get { return (PlanDefData) Data; }
			set { Data = value; }
		}
	}
}
