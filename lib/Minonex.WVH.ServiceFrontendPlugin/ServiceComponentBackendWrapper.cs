using System;
using Minonex.WVH;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// Calls the backend plug-in of a service component across all servers: the
	/// one the ISP admin pages work on ("SelectedServiceComponentID"). Its Config
	/// is the component's own config.
	/// </summary>
	public abstract class ServiceComponentBackendWrapper : BackendWrapper
	{
		private ServiceComponentKey m_Key;

		internal override ConfigData FindCurrent(IProvEngine engine)
		{
			m_Key = ControlPanelContext.ServiceComponent;
			if (m_Key == null)
				return null;
			return engine.GetServiceComponentConfig(m_Key);
		}

		internal override object InvokeOn(IProvEngine engine, string method, object[] args)
		{
			return engine.InvokeSvcMethodOnServiceComponent(m_Key, method, args);
		}
	}
}
