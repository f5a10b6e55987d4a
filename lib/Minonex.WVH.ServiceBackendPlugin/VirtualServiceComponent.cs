using System;
using Minonex.ResourceManager;
using Minonex.WVH;
using Minonex.WVH.ServicePlugin;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// Base of a service component's plug-in for one site (w3svc, mail, DNS...):
	/// the engine provisions, removes, enables (Start) and disables (Stop) the
	/// component for the site and calls its [SvcMethod]s. Its config field holds
	/// the component's config for the site, and its imports are bound, before the
	/// subclass's constructor body runs. The verbs do nothing unless the subclass
	/// has work for them.
	/// </summary>
	public abstract class VirtualServiceComponent : IVirtualServiceComponent
	{
		/// <summary>
		/// The component's record for the site (also Data).
		/// </summary>
		protected VirtualServiceComponentData data;

		/// <summary>
		/// The site's virtual service plug-in.
		/// </summary>
		protected IVirtualService virtualService;

		protected VirtualServiceComponent(VirtualServiceComponentData vscData, IVirtualService vs, SiteData site)
		{
			data = vscData;
			virtualService = vs;
			PluginLoader.Attach(this, vscData);
		}

		public VirtualServiceComponentData Data
		{
			get { return data; }
		}

		public virtual void Provision()
		{
		}

		public virtual void Destroy()
		{
		}

		public virtual void Start()
		{
		}

		public virtual void Stop()
		{
		}

		public virtual void Refresh()
		{
		}

		/// <summary>
		/// Applies the config entries named in items after they were changed.
		/// </summary>
		protected virtual void UpdateItems(string[] items)
		{
		}

		/// <summary>
		/// As UpdateItems(items), with the values before the change in oldConfig.
		/// </summary>
		protected virtual void UpdateItems(string[] items, IPluginConfig oldConfig)
		{
			UpdateItems(items);
		}

		public virtual void Export(string datafolderpath)
		{
		}

		public virtual void Import(string datafolderpath)
		{
		}

		/// <summary>
		/// Sets the usage of each quota the component counts.
		/// </summary>
		public virtual void GetUsageAndAllocations(QuotaData[] quotas)
		{
		}

		public virtual void ChangeMainAdminPassword(string username, string newPassword)
		{
		}
	}
}
