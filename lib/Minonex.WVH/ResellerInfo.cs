using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A reseller and the services it was given.
	/// </summary>
	[Serializable]
	public class ResellerInfo : ServiceBundle
	{
		public ResellerData Reseller
		{
			get { return (ResellerData) Data; }
			set { Data = value; }
		}

		public ResellerServiceInfo[] Services
		{
			get { return (ResellerServiceInfo[]) Typed(ServiceList, typeof(ResellerServiceInfo)); }
			set { ServiceList = value; }
		}
	}
}
