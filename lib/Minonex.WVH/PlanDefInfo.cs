/*
 * Plan casts Data to PlanDefData and throws InvalidCastException if Data holds another type.
 * ServicePlanConfigs passes ServiceList through Typed, which copies it into a new
 * ServicePlanConfigInfo[] unless it already is one.
 */
using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A plan and its services' settings.
	/// </summary>
	[Serializable]
	public class PlanDefInfo : ServiceBundle
	{
		public PlanDefData Plan
		{
			get { return (PlanDefData) Data; }
			set { Data = value; }
		}

		public ServicePlanConfigInfo[] ServicePlanConfigs
		{
			get { return (ServicePlanConfigInfo[]) Typed(ServiceList, typeof(ServicePlanConfigInfo)); }
			set { ServiceList = value; }
		}
	}
}
