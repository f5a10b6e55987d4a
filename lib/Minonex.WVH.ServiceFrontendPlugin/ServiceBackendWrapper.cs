using System;
using Minonex.WVH;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// Calls the backend plug-in of a service: the one the ISP admin pages work on
	/// ("SelectedServiceID", from their sid). Its Config is the service's config.
	/// </summary>
	public abstract class ServiceBackendWrapper : BackendWrapper
	{
		private ServiceKey m_Key;

		internal override ConfigData FindCurrent(IProvEngine engine)
		{
			m_Key = ControlPanelContext.Service;
			if (m_Key == null)
				return null;
			ServiceInfo info = engine.GetServiceInfo(m_Key);
			return info == null ? null : info.Service;
		}

		internal override object InvokeOn(IProvEngine engine, string method, object[] args)
		{
			return engine.InvokeSvcMethodOnService(m_Key, method, args);
		}
	}
}
