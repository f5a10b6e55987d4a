using System;
using LanmeFen.WVH;
using Minonex.WVH;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// Base of a service component's plug-in on one server: the engine starts,
	/// stops, refreshes and checks the component there. Its config field is filled
	/// before the subclass's constructor body runs. The verbs do nothing unless
	/// the subclass has work for them.
	/// </summary>
	public abstract class ServiceComponentInstance
	{
		private ServiceComponentInstanceData m_data;

		protected ServiceComponentInstance(ServiceComponentInstanceData data)
		{
			m_data = data;
			PluginLoader.Attach(this, data);
		}

		public ServiceComponentInstanceData Data
		{
			get { return m_data; }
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
		/// Throws when the component cannot be reached on its server.
		/// </summary>
		public virtual void VerifyAccessible()
		{
		}

		/// <summary>
		/// The result of each named check: none by default.
		/// </summary>
		public virtual EDictionary Monitor(string[] checknames)
		{
			return new EDictionary();
		}

		/// <summary>
		/// The named statistics of each named organization: none by default.
		/// </summary>
		public virtual OrgStatisticMap GetOrgStatistics(string[] orgNames, params string[] statisticNames)
		{
			return new OrgStatisticMap();
		}

		/// <summary>
		/// Applies the config entries named in items after they were changed.
		/// </summary>
		protected virtual void UpdateItems(string[] items)
		{
		}
	}
}
