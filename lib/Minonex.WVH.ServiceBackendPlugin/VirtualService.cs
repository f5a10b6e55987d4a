using System;
using System.Collections;
using Minonex.ResourceManager;
using Minonex.WVH;
using Minonex.WVH.ServicePlugin;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// Base of a service's plug-in for one site (e.g. WebHosting's): provisions and
	/// removes the service for the site and hands out the site's component plug-ins
	/// through the engine's VSCInstantiator. Its config field holds the virtual
	/// service's config, and its imports are bound, before the subclass's
	/// constructor body runs.
	/// </summary>
	public abstract class VirtualService : IVirtualService
	{
		private VirtualServiceInfo m_info;
		private VSCInstantiator m_instantiator;

		protected VirtualService(VirtualServiceInfo info, SiteData site, VSCInstantiator i)
		{
			m_info = info;
			m_instantiator = i;
			PluginLoader.Attach(this, info.VirtualService);
		}

		public VirtualServiceData Data
		{
			get { return m_info.VirtualService; }
		}

		public VirtualServiceInfo Info
		{
			get { return m_info; }
		}

		/// <summary>
		/// The site's component plug-in objects: all of them, or only the enabled ones.
		/// </summary>
		public IComponent[] ComponentList(bool all)
		{
			if (m_instantiator == null)
				return new IComponent[0];
			return m_instantiator.GetComponents(this, all);
		}

		public virtual void Provision()
		{
		}

		public virtual void Destroy()
		{
		}

		/// <summary>
		/// Applies the config entries named in items after they were changed;
		/// oldConfig holds the values before the change.
		/// </summary>
		protected virtual void UpdateItems(string[] items, IPluginConfig oldConfig)
		{
		}

		/// <summary>
		/// Sets the usage of each quota the service counts.
		/// </summary>
		public virtual void GetUsageAndAllocations(QuotaData[] quotas)
		{
		}

		/// <summary>
		/// The site's traffic between two times, by kind: none by default.
		/// </summary>
		public virtual Hashtable GetBandwidthUsage(DateTime start, DateTime end)
		{
			return new Hashtable();
		}

		public virtual void Export(string datafolderpath)
		{
		}

		public virtual void Import(string datafolderpath)
		{
		}
	}
}
