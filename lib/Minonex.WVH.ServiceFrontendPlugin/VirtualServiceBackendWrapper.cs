using System;
using Minonex.CP.Lib;
using Minonex.WVH;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// Calls the backend plug-in of a site's service: the one the site pages work
	/// on ("SelectedVirtualService", from their vsid). Its Config is the service's
	/// config for the site, as the site's record holds it.
	/// </summary>
	public abstract class VirtualServiceBackendWrapper : BackendWrapper
	{
		private VirtualServiceKey m_Key;

		internal override ConfigData FindCurrent(IProvEngine engine)
		{
			m_Key = ControlPanelContext.VirtualService;
			if (m_Key == null)
				return null;
			foreach (VirtualServiceInfo service in Globals.WorkingSiteInfo().Services)
			{
				if (m_Key.Equals(service.VirtualService.VirtualServiceID))
					return service.VirtualService;
			}
			return null;
		}

		internal override object InvokeOn(IProvEngine engine, string method, object[] args)
		{
			return engine.InvokeSvcMethodOnVirtualService(m_Key, method, args);
		}
	}
}
