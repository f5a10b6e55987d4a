using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A service's settings in a plan, and its components'.
	/// </summary>
	[Serializable]
	public class ServicePlanConfigInfo : ComponentBundle
	{
		public ServicePlanConfig ServicePlanConfig
		{
			get { return (ServicePlanConfig) Data; }
			set { Data = value; }
		}

		public ServiceComponentPlanConfigData[] ServiceComponentPlanConfigs
		{
			get { return (ServiceComponentPlanConfigData[]) Typed(ComponentList, typeof(ServiceComponentPlanConfigData)); }
			set { ComponentList = value; }
		}
	}
}
