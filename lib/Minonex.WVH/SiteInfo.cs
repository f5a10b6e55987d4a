using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A site and its services.
	/// </summary>
	[Serializable]
	public class SiteInfo : ServiceBundle
	{
		public SiteInfo()
		{
		}

		/// <summary>The site alone, with none of its services.</summary>
		public SiteInfo(SiteData site) : this(site, new VirtualServiceInfo[0])
		{
		}

		public SiteInfo(SiteData site, VirtualServiceInfo[] services)
		{
			Site = site;
			Services = services;
		}

		public SiteData Site
		{
			get { return (SiteData) Data; }
			set { Data = value; }
		}

		public VirtualServiceInfo[] Services
		{
			get { return (VirtualServiceInfo[]) Typed(ServiceList, typeof(VirtualServiceInfo)); }
			set { ServiceList = value; }
		}
	}
}
