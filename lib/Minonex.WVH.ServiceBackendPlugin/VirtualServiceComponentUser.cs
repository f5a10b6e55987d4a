using System;
using Minonex.WVH;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// Base of a service component's plug-in for one user (a mail box, an FTP
	/// account...). Its config field holds the user's component config, and its
	/// imports are bound, before the subclass's constructor body runs. The verbs do
	/// nothing unless the subclass has work for them.
	/// </summary>
	public abstract class VirtualServiceComponentUser : IComponent
	{
		private VirtualServiceComponentUserData m_data;

		protected VirtualServiceComponentUser(VirtualServiceComponentUserData data, IVirtualServiceComponent component,
			IVirtualService service, IVirtualServiceUser vsUser, UserData user)
		{
			m_data = data;
			PluginLoader.Attach(this, data);
		}

		public VirtualServiceComponentUserData Data
		{
			get { return m_data; }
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

		public virtual void Export(string datafolderpath)
		{
		}

		public virtual void Import(string datafolderpath)
		{
		}

		public virtual void ChangePassword(string newPassword)
		{
		}
	}
}
