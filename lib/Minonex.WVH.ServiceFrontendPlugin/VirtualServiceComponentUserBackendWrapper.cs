using System;
using Minonex.CP;
using Minonex.WVH;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// Calls the backend plug-in of a user's service component: the one the user's
	/// pages, or the site administrator's pages on a user, work on
	/// ("SelectedVirtualServiceComponentUser", from their vscuid), of the user
	/// chosen ("SelectedUser") or else the login's own. Its Config is the
	/// component's config for the user; SaveConfigChanges stores the changes made
	/// to it with the user's service.
	/// </summary>
	public abstract class VirtualServiceComponentUserBackendWrapper : BackendWrapper
	{
		private VirtualServiceComponentUserKey m_Key;
		private UserKey m_User;
		private VirtualServiceUserInfo m_Service;
		private VirtualServiceComponentUserData m_Component;

		internal override ConfigData FindCurrent(IProvEngine engine)
		{
			m_Key = ControlPanelContext.VirtualServiceComponentUser;
			if (m_Key == null)
				return null;
			m_User = ControlPanelContext.User;
			UserInfo user = engine.GetUserInfo(m_User);
			if (user == null || user.Services == null)
				return null;
			foreach (VirtualServiceUserInfo service in user.Services)
			{
				if (service.Components == null)
					continue;
				foreach (VirtualServiceComponentUserData component in service.Components)
				{
					if (m_Key.Equals(component.VirtualServiceComponentUserID))
					{
						m_Service = service;
						m_Component = component;
						return component;
					}
				}
			}
			return null;
		}

		internal override object InvokeOn(IProvEngine engine, string method, object[] args)
		{
			return engine.InvokeSvcMethodOnVirtualServiceComponentUser(m_Key, method, args);
		}

		public void SaveConfigChanges()
		{
			m_Component.config = StoredConfig;
			ConnectionManager.CurrentProvEngine().UserUpdateServices(m_User, new VirtualServiceUserInfo[] { m_Service });
		}
	}
}
