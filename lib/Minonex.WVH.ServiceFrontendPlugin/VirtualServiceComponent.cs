using System;
using Minonex.WVH;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// Base of a service component's front end for sites (siteadmin area): its
	/// pages, shortcuts and options forms, its site plan forms and quotas, and the
	/// actions the ISP administrator finds for a site's component (ispadmin area).
	/// A plug-in's public Config field follows the site's component it is given.
	/// </summary>
	public abstract class VirtualServiceComponent : FrontendPlugin, IVirtualServiceComponent
	{
		private VirtualServiceComponentData m_Data;
		private ServiceComponentKey m_ServiceComponentID;

		internal override string Area
		{
			get { return "siteadmin"; }
		}

		public VirtualServiceComponentData VirtualServiceComponentData
		{
			get { return m_Data; }
			set
			{
				m_Data = value;
				FillConfig("Config", value);
			}
		}

		public ServiceComponentKey ServiceComponentID
		{
			get { return m_ServiceComponentID; }
			set { m_ServiceComponentID = value; }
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

		/// <summary>The actions for the ISP administrator on a site's component, relative to the plug-in's ispadmin folder.</summary>
		public virtual ShortcutLink[] ParentActions
		{
			get { return null; }
		}

		public ShortcutLink[] ParentActionURLs
		{
			get { return Resolve(ParentActions, "ispadmin"); }
		}
	}
}
