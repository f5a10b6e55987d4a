using System;
using Minonex.WVH;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// Base of a service's plug-in for one user of a site: provisions and removes
	/// the service for the user and hands out the user's component plug-ins
	/// through the engine's VSCUInstantiator. Its config field holds the user's
	/// config, and its imports are bound, before the subclass's constructor body runs.
	/// </summary>
	public abstract class VirtualServiceUser : IVirtualServiceUser
	{
		private VSCUInstantiator m_instantiator;

		protected VirtualServiceUser(VirtualServiceUserInfo info, IVirtualService service, UserData user, VSCUInstantiator i)
		{
			m_instantiator = i;
			PluginLoader.Attach(this, info.User);
		}

		/// <summary>
		/// The user's plug-in of the named component (e.g. "mail"), or null when the
		/// user does not have that component.
		/// </summary>
		public IComponent GetComponent(string name)
		{
			if (m_instantiator == null)
				return null;
			foreach (IComponent component in m_instantiator.GetComponents(this))
			{
				VirtualServiceComponentUser vscu = component as VirtualServiceComponentUser;
				if (vscu == null)
					continue;
				if (String.Compare(vscu.Data.Name, name, true) == 0
					|| String.Compare(vscu.Data.ComponentName, name, true) == 0)
					return component;
			}
			return null;
		}

		public virtual void Provision()
		{
		}

		public virtual void Destroy()
		{
		}

		public virtual void Export(string datafolderpath)
		{
		}

		public virtual void Import(string datafolderpath)
		{
		}
	}
}
