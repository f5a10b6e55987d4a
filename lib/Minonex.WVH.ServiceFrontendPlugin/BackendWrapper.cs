using System;
using LanmeFen.WVH;
using Minonex.CP;
using Minonex.WVH;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// What the backend wrappers share. A wrapper works on the object the control
	/// panel is working on (a site's component, a server's component, a user's
	/// component, a service...), found when it is made from the keys the pages
	/// keep (ControlPanelContext). Its public Config field, of the config interface
	/// the subclass declares, is then filled from the object's stored config, or
	/// left null when there is no such object; Invoke calls one of the backend
	/// plug-in's [SvcMethod]s by name through the engine, on that object.
	/// </summary>
	public abstract class BackendWrapper
	{
		private EDictionary m_Config;

		protected BackendWrapper()
		{
			ConfigData data = FindCurrent(ConnectionManager.CurrentProvEngine());
			if (data != null)
				m_Config = data.config != null ? new EDictionary(data.config) : new EDictionary();
			ConfigField.Fill(this, "Config", m_Config);
		}

		/// <summary>
		/// As the plug-in names its backend (DNS: "svc.dns.DNSBackend"); the engine
		/// finds the backend by the object worked on, so the name is not sent.
		/// </summary>
		protected BackendWrapper(string backendName) : this()
		{
		}

		/// <summary>The config behind Config, with the changes made through it.</summary>
		internal EDictionary StoredConfig
		{
			get { return m_Config; }
		}

		/// <summary>
		/// Finds the object worked on and keeps its keys for the calls; returns its
		/// record (null when none is selected, or when its record holds no config).
		/// </summary>
		internal abstract ConfigData FindCurrent(IProvEngine engine);

		/// <summary>Calls the method on the object worked on through the engine.</summary>
		internal abstract object InvokeOn(IProvEngine engine, string method, object[] args);

		/// <summary>Calls the backend plug-in's method of that name with the arguments; returns its result.</summary>
		public object Invoke(string method, params object[] args)
		{
			if (args == null)
				args = new object[0];
			return InvokeOn(ConnectionManager.CurrentProvEngine(), method, args);
		}
	}
}
