using System;
using Minonex.ResourceManager;

namespace Minonex.WVH
{
	/// <summary>
	/// A server resource with the service it runs, the service's own quotas on it and its
	/// components' instances there (each with its component's quotas).
	/// </summary>
	[Serializable]
	public class ResourceDetails
	{
		public ResourceData Resource;
		public ServiceData Service;
		public QuotaData[] ServiceQuotas;
		public ServiceComponentInstanceData[] ServiceComponents;
	}
}
