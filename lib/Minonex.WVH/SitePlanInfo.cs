using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A site plan.
	/// </summary>
	[Serializable]
	public class SitePlanInfo : PlanDefInfo
	{
		/// <summary>A new plan: the wizards fill its data in.</summary>
		public SitePlanInfo()
		{
			Data = new PlanDefData();
		}

		/// <summary>The plan's own row, as the site plan pages name it.</summary>
		public PlanDefData SitePlan
		{
			get { return Plan; }
			set { Plan = value; }
		}
	}
}
