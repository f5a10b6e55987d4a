using System;
using Minonex.ResourceManager;

namespace Minonex.WVH
{
	/// <summary>
	/// A server resource with the service it runs and the service's quotas and components.
	/// </summary>
	[Serializable]
	public class ResourceDetails
	{
		public ResourceData Resource;
		public ServiceData Service;
		public QuotaExtData[] ServiceQuotas;
		public ServiceComponentData[] ServiceComponents;
	}
}
