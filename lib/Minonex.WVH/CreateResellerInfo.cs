using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A new reseller and the services to give it.
	/// </summary>
	[Serializable]
	public class CreateResellerInfo
	{
		public ResellerData Reseller;
		public CreateResellerServiceInfo[] Services;
	}
}
