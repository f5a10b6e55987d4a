using System;
using System.Collections;
using System.Reflection;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.WVH.ServicePlugin;

namespace Minonex.CP.services
{
	/// <summary>
	/// The front-end plug-ins installed on this control panel (ServiceManager finds
	/// them): which of the catalogue's services they serve, which services a site's
	/// users can be given, and the versions of the plug-ins.
	/// </summary>
	public class PluginManager
	{
		private static PluginManager s_Instance = new PluginManager();

		private static readonly Type[] ServiceKinds = new Type[] { typeof(Minonex.WVH.ServiceFrontendPlugin.Service), typeof(VirtualService), typeof(VirtualServiceUser) };
		private static readonly Type[] ComponentKinds = new Type[] { typeof(ServiceComponent), typeof(VirtualServiceComponent),
			typeof(ServiceComponentInstance), typeof(VirtualServiceComponentUser) };

		public static PluginManager Instance
		{
			get { return s_Instance; }
		}

		/// <summary>The catalogue's services that a front-end plug-in here serves.</summary>
		public ICollection GetInstalledServices()
		{
			ArrayList installed = new ArrayList();
			foreach (ServiceInfo info in ConnectionManager.CurrentProvEngine().GetServiceInfoList())
			{
				if (FindPlugin(ServiceKinds, ServiceManager.IdOf(info)) != null)
					installed.Add(info);
			}
			return installed;
		}

		/// <summary>
		/// The site's services that its users can be given: those with a front end
		/// for users, of the service or of one of its components.
		/// </summary>
		public VirtualServiceInfo[] GetUserProvisionableServices(VirtualServiceInfo[] services)
		{
			ArrayList provisionable = new ArrayList();
			foreach (VirtualServiceInfo service in services)
			{
				bool forUsers = FindPlugin(new Type[] { typeof(VirtualServiceUser) }, ServiceManager.IdOf(service)) != null;
				foreach (VirtualServiceComponentData component in service.VirtualServiceComponents)
				{
					if (FindPlugin(new Type[] { typeof(VirtualServiceComponentUser) }, ServiceManager.IdOf(component)) != null)
						forUsers = true;
				}
				if (forUsers)
					provisionable.Add(service);
			}
			return (VirtualServiceInfo[]) provisionable.ToArray(typeof(VirtualServiceInfo));
		}

		/// <summary>
		/// The version of the plug-in named by a service's or component's name and
		/// version followed by the kind of entry (its PluginType, by name or number:
		/// "WebHosting 2.0.0Service", "msdns 2.0.01"); null when none is installed.
		/// </summary>
		public VersionInfo GetVersionInfo(string uid)
		{
			Hashtable ids = new Hashtable();
			foreach (Type kind in ServiceKinds)
				AddIds(ids, kind);
			foreach (Type kind in ComponentKinds)
				AddIds(ids, kind);

			foreach (ServiceComponentID id in ids.Keys)
			{
				string name = id.ToString();
				if (!uid.StartsWith(name, StringComparison.OrdinalIgnoreCase))
					continue;
				string suffix = uid.Substring(name.Length);
				if (suffix.Length == 0 || !Enum.IsDefined(typeof(PluginType), ParseKind(suffix)))
					continue;
				PluginType kind = (PluginType) ParseKind(suffix);
				Type plugin = FindPlugin(IsComponentKind(kind) ? ComponentKinds : ServiceKinds, id);
				if (plugin == null)
					continue;

				VersionInfo version = new VersionInfo();
				version.UID = id;
				version.ComponentType = kind;
				Assembly assembly = plugin.Assembly;
				version.AssemblyVersion = assembly.GetName().Version.ToString();
				object[] copyright = assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
				if (copyright.Length > 0)
					version.AssemblyCopyright = ((AssemblyCopyrightAttribute) copyright[0]).Copyright;
				object[] description = assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
				if (description.Length > 0)
					version.AssemblyDescription = ((AssemblyDescriptionAttribute) description[0]).Description;
				return version;
			}
			return null;
		}

		private static void AddIds(Hashtable ids, Type kind)
		{
			foreach (ServiceComponentID id in ServiceManager.PluginsOf(kind).Keys)
				ids[id] = id;
		}

		/// <summary>The kind a suffix names, by number or name; -1 when it names none.</summary>
		private static int ParseKind(string suffix)
		{
			int number;
			if (Int32.TryParse(suffix, out number))
				return number;
			foreach (string name in Enum.GetNames(typeof(PluginType)))
			{
				if (name == suffix)
					return (int) Enum.Parse(typeof(PluginType), name);
			}
			return -1;
		}

		/// <summary>The kinds of entry of a service's components (the others are the service's own).</summary>
		private static bool IsComponentKind(PluginType kind)
		{
			switch (kind)
			{
				case PluginType.Component:
				case PluginType.ComponentMenu:
				case PluginType.ResellerComponent:
				case PluginType.ResellerComponentMenu:
				case PluginType.VirtualServiceComponent:
				case PluginType.VirtualServiceComponentInstance:
					return true;
				default:
					return false;
			}
		}

		private static Type FindPlugin(Type[] kinds, ServiceComponentID id)
		{
			foreach (Type kind in kinds)
			{
				Type plugin = ServiceManager.PluginsOf(kind)[id] as Type;
				if (plugin != null)
					return plugin;
			}
			return null;
		}
	}
}
