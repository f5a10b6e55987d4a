using System;
using Minonex.ResourceManager;

namespace Minonex.WVH
{
	/// <summary>
	/// A service to give a reseller: from which pool, with which quotas and components.
	/// </summary>
	[Serializable]
	public class CreateResellerServiceInfo
	{
		public ServiceKey Service;
		public PoolData Pool;
		public CreateResellerServiceComponentInfo[] ServiceComponents;
		public QuotaData[] Quotas;
	}
}
