using System;
using Minonex.WVH;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// Base of a service component's back-end plug-in (one per component of a
	/// service): the engine creates it from the component's record and calls its
	/// [SvcMethod]s. Its config field is filled before the subclass's constructor
	/// body runs.
	/// </summary>
	public abstract class ServiceComponent
	{
		private ServiceComponentData m_data;

		protected ServiceComponent(ServiceComponentData data)
		{
			m_data = data;
			PluginLoader.Attach(this, data);
		}

		public ServiceComponentData Data
		{
			get { return m_data; }
		}
	}
}
