using System;
using Minonex.CP;
using Minonex.WVH;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// Calls the backend plug-in of a site's service component: the one the site
	/// pages work on ("SelectedVirtualServiceComponent", from their vscid). Its
	/// Config is the component's config for the site; SaveConfigChanges stores the
	/// changes made to it.
	/// </summary>
	public abstract class VirtualServiceComponentBackendWrapper : BackendWrapper
	{
		private VirtualServiceComponentKey m_Key;

		protected VirtualServiceComponentBackendWrapper()
		{
		}

		protected VirtualServiceComponentBackendWrapper(string backendName) : base(backendName)
		{
		}

		internal override ConfigData FindCurrent(IProvEngine engine)
		{
			m_Key = ControlPanelContext.VirtualServiceComponent;
			if (m_Key == null)
				return null;
			return engine.GetVirtualServiceComponent(m_Key);
		}

		internal override object InvokeOn(IProvEngine engine, string method, object[] args)
		{
			return engine.InvokeSvcMethodOnSite(m_Key, method, args);
		}

		public void SaveConfigChanges()
		{
			ConnectionManager.CurrentProvEngine().SetVirtualServiceComponent(m_Key, StoredConfig);
		}
	}
}
