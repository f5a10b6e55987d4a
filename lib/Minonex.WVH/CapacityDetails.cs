using System;
using Minonex.ResourceManager;

namespace Minonex.WVH
{
	/// <summary>
	/// A capacity (quotas of a pool given to an owner) with its service and quotas.
	/// </summary>
	[Serializable]
	public class CapacityDetails
	{
		public CapacityData CapacityData;
		public ServiceData Service;
		public QuotaExtData[] CapacityQuotas;
	}
}
