using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A service's settings in a plan, and its components'.
	/// </summary>
	[Serializable]
	public class ServicePlanConfigInfo : ComponentBundle
	{
		/// <summary>A new service of a plan: the wizards fill its settings in and pick its components.</summary>
		public ServicePlanConfigInfo()
		{
			Data = new ServicePlanConfig();
			ComponentList = new ServiceComponentPlanConfigData[0];
		}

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
