using System;
using Minonex.WVH;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// Base of a service's front end for sites (siteadmin area): its pages,
	/// shortcuts and options forms, its site plan forms and quotas. A plug-in's
	/// Config field follows the site's service it is given.
	/// </summary>
	public abstract class VirtualService : FrontendPlugin, IVirtualService
	{
		private VirtualServiceData m_Data;

		internal override string Area
		{
			get { return "siteadmin"; }
		}

		public VirtualServiceData VirtualServiceData
		{
			get { return m_Data; }
			set
			{
				m_Data = value;
				FillConfig("Config", value);
			}
		}

		public virtual ServiceComponentForm CreateSitePlan()
		{
			return null;
		}

		public virtual ServiceComponentForm EditSitePlan()
		{
			return null;
		}

		public virtual ServiceComponentForm OverviewSitePlan()
		{
			return null;
		}

		public virtual QuotaObject[] QuotaObjects
		{
			get { return null; }
		}
	}
}
