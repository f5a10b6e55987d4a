using System;
using Minonex.ResourceManager;

namespace Minonex.WVH
{
	/// <summary>
	/// A service component to give a reseller, with its quotas.
	/// </summary>
	[Serializable]
	public class CreateResellerServiceComponentInfo
	{
		public ServiceComponentKey ServiceComponent;
		public QuotaData[] Quotas;
	}
}
