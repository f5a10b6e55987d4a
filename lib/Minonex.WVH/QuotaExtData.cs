using System;
using Minonex.ResourceManager;

namespace Minonex.WVH
{
	/// <summary>
	/// A quota with the service component it limits (none for the service's own).
	/// </summary>
	[Serializable]
	public class QuotaExtData
	{
		public ServiceComponentData ServiceComponent;
		public QuotaData QuotaData;
		public bool IsInstanceQuota;
	}
}
