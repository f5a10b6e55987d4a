using System;
using Minonex.CP;
using Minonex.ResourceManager;
using Minonex.WVH;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// Calls the backend plug-in of a service component on a server: the one the
	/// ISP admin pages work on ("SelectedResourceID" and
	/// "SelectedServiceComponentID", set when a server's component is opened). Its
	/// Config is the component's config on that server; SaveConfigChanges stores
	/// the changes made to it.
	/// </summary>
	public abstract class ServiceComponentInstanceBackendWrapper : BackendWrapper
	{
		private ResourceData m_Resource;
		private ServiceComponentKey m_Key;

		protected ServiceComponentInstanceBackendWrapper()
		{
		}

		protected ServiceComponentInstanceBackendWrapper(string backendName) : base(backendName)
		{
		}

		internal override ConfigData FindCurrent(IProvEngine engine)
		{
			m_Resource = new ResourceData(ControlPanelContext.Resource);
			m_Key = ControlPanelContext.ServiceComponent;
			if (m_Key == null)
				return null;
			object instance = engine.GetServiceComponentInstance(m_Resource, m_Key);
			return instance as ConfigData;
		}

		internal override object InvokeOn(IProvEngine engine, string method, object[] args)
		{
			return engine.InvokeSvcMethodOnServer(m_Resource, m_Key, method, args);
		}

		public void SaveConfigChanges()
		{
			ConnectionManager.CurrentProvEngine().SetServiceComponentInstance(m_Resource, m_Key, StoredConfig);
		}
	}
}
