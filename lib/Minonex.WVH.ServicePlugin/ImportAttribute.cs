using System;

namespace Minonex.WVH.ServicePlugin
{
	/// <summary>
	/// Asks for a member that another plug-in (or an engine manager) exports under
	/// Name: on a delegate field it is bound to the export; on a method, the method
	/// is added to the exported delegate. Plugin names the exporter (a service such
	/// as "w3svc", or "ConfigManager"); without it any exporter of Name serves.
	/// An import marked optional may stay unbound.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
	public class ImportAttribute : Attribute
	{
		private string m_name;
		private PluginType m_type;
		private string m_plugin;

		public bool optional;

		public ImportAttribute(string name, string plugin)
		{
			m_name = name;
			m_plugin = plugin;
		}

		public ImportAttribute(string name, PluginType type)
		{
			m_name = name;
			m_type = type;
		}

		public ImportAttribute(string name, PluginType type, string plugin)
		{
			m_name = name;
			m_type = type;
			m_plugin = plugin;
		}

		public string Name
		{
			get { return m_name; }
		}

		public PluginType Type
		{
			get { return m_type; }
		}

		public string Plugin
		{
			get { return m_plugin; }
		}
	}
}
