using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A user plan.
	/// </summary>
	[Serializable]
	public class UserPlanInfo : PlanDefInfo
	{
		/// <summary>A new plan: the wizards fill its data in.</summary>
		public UserPlanInfo()
		{
			Data = new PlanDefData();
		}

		public PlanDefData UserPlan
		{
			get { return (PlanDefData) Data; }
			set { Data = value; }
		}
	}
}
