using System;
using Minonex.WVH;
using Minonex.WVH.Site;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// Base of a service's back-end plug-in (one per service, e.g. WebHosting): the
	/// engine creates it from the service's record; before the subclass's
	/// constructor body runs, its config field holds the service's config and its
	/// imports are bound.
	/// </summary>
	public abstract class Service : IService
	{
		protected Service(ServiceInfo info, SCInstantiator i)
		{
			PluginLoader.Attach(this, info.Service);
		}

		/// <summary>
		/// Subscribes the service's handlers to the engine's events.
		/// </summary>
		public virtual void RegisterListeners(ITriggerManager triggerManager)
		{
		}
	}
}
