using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A reseller plan.
	/// </summary>
	[Serializable]
	public class ResellerPlanInfo : PlanDefInfo
	{
		public ResellerPlanData ResellerPlan
		{
			get { return (ResellerPlanData) Data; }
			set { Data = value; }
		}
	}
}
