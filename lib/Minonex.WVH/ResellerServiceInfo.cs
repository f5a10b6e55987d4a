using System;
using Minonex.ResourceManager;

namespace Minonex.WVH
{
	/// <summary>
	/// A service given to a reseller, its components and its quotas.
	/// </summary>
	[Serializable]
	public class ResellerServiceInfo : ComponentBundle
	{
		public QuotaData[] Quotas;
		public string DefaultPoolName;

		public ServiceData Service
		{
			get { return (ServiceData) Data; }
			set { Data = value; }
		}

		public ResellerServiceComponentData[] ServiceComponents
		{
			get { return (ResellerServiceComponentData[]) Typed(ComponentList, typeof(ResellerServiceComponentData)); }
			set { ComponentList = value; }
		}
	}
}
