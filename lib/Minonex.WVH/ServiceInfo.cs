using System;
using Minonex.ResourceManager;

namespace Minonex.WVH
{
	/// <summary>
	/// A service of the catalogue, its components and quota groups.
	/// </summary>
	[Serializable]
	public class ServiceInfo : ComponentBundle
	{
		public QuotaGroupDetails[] QuotaGroups;

		public ServiceData Service
		{
			get { return (ServiceData) Data; }
			set { Data = value; }
		}

		public ServiceComponentData[] ServiceComponents
		{
			get { return (ServiceComponentData[]) Typed(ComponentList, typeof(ServiceComponentData)); }
			set { ComponentList = value; }
		}
	}
}
