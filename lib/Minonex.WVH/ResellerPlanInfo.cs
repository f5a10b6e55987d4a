using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A reseller plan.
	/// </summary>
	[Serializable]
	public class ResellerPlanInfo : PlanDefInfo
	{
		/// <summary>A new plan: the wizards fill its data in.</summary>
		public ResellerPlanInfo()
		{
			Data = new ResellerPlanData();
		}

		public ResellerPlanData ResellerPlan
		{
			get { return (ResellerPlanData) Data; }
			set { Data = value; }
		}
	}
}
