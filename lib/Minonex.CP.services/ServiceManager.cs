using System;
using System.Collections;
using System.Reflection;
using Minonex.CP;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.CP.services
{
	/// <summary>
	/// Finds the front-end plug-in of a service or service component: among the
	/// classes of the loaded assemblies that derive from the front-end base of the
	/// kind asked for (Service, VirtualService, VirtualServiceComponent...), the one
	/// whose PluginID is the service's or component's name and version. It makes a
	/// new one for each call and gives it the record it was asked for, so that its
	/// Config follows that site's or user's object. Null when no plug-in serves it.
	/// </summary>
	public class ServiceManager
	{
		/// <summary>
		/// Kind of plug-in (the front-end base type) to a table of ServiceComponentID to plug-in
		/// class. It is guarded by locking on itself and emptied whenever the number of loaded
		/// assemblies changes.
		/// </summary>
		private static Hashtable s_Plugins = new Hashtable();
		private static int s_AssemblyCount;

		public static IService GetService(ServiceData service)
		{
			// Only the Service level gets the service's record filled into its Config; the other
			// getters leave the plug-in as the constructor made it.
			FrontendPlugin plugin = Create(typeof(Minonex.WVH.ServiceFrontendPlugin.Service), new ServiceComponentID(service.Name, service.Version));
			if (plugin != null)
				plugin.FillConfig("Config", service);
			return (IService) plugin;
		}

		public static ServiceComponent GetServiceComponent(ComponentData component)
		{
			return (ServiceComponent) Create(typeof(ServiceComponent), IdOf(component));
		}

		public static IServiceComponentInstance GetServiceComponentInstance(ServiceComponentID id)
		{
			return (IServiceComponentInstance) Create(typeof(ServiceComponentInstance), id);
		}

		/// <summary>
		/// The plug-in of a server's component; the component is looked up in the
		/// catalogue when the instance's key does not name it.
		/// </summary>
		public static IServiceComponentInstance GetServiceComponentInstance(ServiceComponentInstanceData instance)
		{
			ServiceComponentKey key = instance.ServiceComponentID;
			ServiceComponentID id;
			if (key.ComponentName != null)
				id = new ServiceComponentID(key.ComponentName, key.ComponentVersion);
			else
				id = IdOf(ConnectionManager.CurrentProvEngine().GetServiceComponentConfig(key));
			return GetServiceComponentInstance(id);
		}

		public static IVirtualService GetVirtualService(ServiceComponentID id)
		{
			return (IVirtualService) Create(typeof(VirtualService), id);
		}

		/// <summary>
		/// The plug-in of a service (a site's, a reseller's or the catalogue's); a
		/// site's service becomes the plug-in's VirtualServiceData, and a catalogue
		/// service's config (the one a new site's service starts from) its Config.
		/// </summary>
		public static IVirtualService GetVirtualService(ComponentBundle service)
		{
			IVirtualService plugin = GetVirtualService(IdOf(service));
			VirtualServiceInfo info = service as VirtualServiceInfo;
			// A bundle that is a VirtualServiceInfo only gets VirtualServiceData set, never
			// FillConfig. Any other bundle except a ServiceInfo gets the bare plug-in.
			if (plugin != null && info != null)
				plugin.VirtualServiceData = info.VirtualService;
			else if (plugin != null && service is ServiceInfo)
				((FrontendPlugin) plugin).FillConfig("Config", ((ServiceInfo) service).Service);
			return plugin;
		}

		public static IVirtualServiceComponent GetVirtualServiceComponent(ServiceComponentID id)
		{
			return (IVirtualServiceComponent) Create(typeof(VirtualServiceComponent), id);
		}

		/// <summary>
		/// The plug-in of a component (a site's, a reseller's or the catalogue's):
		/// it gets the component's catalogue key, and a site's component becomes its
		/// VirtualServiceComponentData.
		/// </summary>
		public static IVirtualServiceComponent GetVirtualServiceComponent(ComponentData component)
		{
			IVirtualServiceComponent plugin = GetVirtualServiceComponent(IdOf(component));
			if (plugin != null)
			{
				plugin.ServiceComponentID = component.ServiceComponentID;
				VirtualServiceComponentData data = component as VirtualServiceComponentData;
				if (data != null)
					plugin.VirtualServiceComponentData = data;
			}
			return plugin;
		}

		public static IVirtualServiceUser GetVirtualServiceUser(ServiceComponentID id)
		{
			return (IVirtualServiceUser) Create(typeof(VirtualServiceUser), id);
		}

		public static IVirtualServiceComponentUser GetVirtualServiceComponentUser(ServiceComponentID id)
		{
			return (IVirtualServiceComponentUser) Create(typeof(VirtualServiceComponentUser), id);
		}

		/// <summary>
		/// The plug-in of a component; a user's component becomes its
		/// VirtualServiceComponentUserData.
		/// </summary>
		public static IVirtualServiceComponentUser GetVirtualServiceComponentUser(ComponentData component)
		{
			IVirtualServiceComponentUser plugin = GetVirtualServiceComponentUser(IdOf(component));
			VirtualServiceComponentUserData data = component as VirtualServiceComponentUserData;
			if (plugin != null && data != null)
				plugin.VirtualServiceComponentUserData = data;
			return plugin;
		}

		/// <summary>The name and version a component's record gives it.</summary>
		internal static ServiceComponentID IdOf(ComponentData component)
		{
			// A name on the record wins, then the name of a site's, user's or catalogue component
			// record, and last the record's ComponentID.
			if (component.ComponentName != null)
				return new ServiceComponentID(component.ComponentName, component.ComponentVersion);
			VirtualServiceComponentData vsc = component as VirtualServiceComponentData;
			if (vsc != null)
				return new ServiceComponentID(vsc.Name, vsc.Version);
			VirtualServiceComponentUserData vscu = component as VirtualServiceComponentUserData;
			if (vscu != null)
				return new ServiceComponentID(vscu.Name, vscu.Version);
			ServiceComponentData sc = component as ServiceComponentData;
			if (sc != null)
				return new ServiceComponentID(sc.Name, sc.Version);
			return component.ComponentID;
		}

		/// <summary>The name and version of the service a bundle holds.</summary>
		internal static ServiceComponentID IdOf(ComponentBundle service)
		{
			VirtualServiceData vs = service.Data as VirtualServiceData;
			if (vs != null)
				return new ServiceComponentID(vs.ServiceName, vs.ServiceVersion);
			VirtualServiceUserData vsu = service.Data as VirtualServiceUserData;
			if (vsu != null)
				return new ServiceComponentID(vsu.ServiceName, vsu.ServiceVersion);
			// A bundle whose Data is none of the three types ends here with an
			// InvalidCastException.
			ServiceData s = (ServiceData) service.Data;
			return new ServiceComponentID(s.Name, s.Version);
		}

		private static FrontendPlugin Create(Type kind, ServiceComponentID id)
		{
			// Each call makes a new instance, so no state is shared between callers. An ID with no
			// registered class gives null.
			Type type = PluginsOf(kind)[id] as Type;
			if (type == null)
				return null;
			return (FrontendPlugin) Activator.CreateInstance(type);
		}

		/// <summary>
		/// The plug-in classes of a kind by the ID they serve, found in the loaded
		/// assemblies other than generated ones (looked for again when more
		/// assemblies have been loaded).
		/// </summary>
		internal static Hashtable PluginsOf(Type kind)
		{
			lock (s_Plugins)
			{
				Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
				// The assembly count is the only sign that something new was loaded. When it
				// differs, every kind's table is rebuilt on its next request, not just this one.
				if (assemblies.Length != s_AssemblyCount)
				{
					s_Plugins.Clear();
					s_AssemblyCount = assemblies.Length;
				}
				Hashtable plugins = s_Plugins[kind] as Hashtable;
				if (plugins == null)
				{
					plugins = new Hashtable();
					foreach (Assembly assembly in assemblies)
					{
						if (assembly.IsDynamic)
							continue;
						foreach (Type type in TypesOf(assembly))
						{
							// A null entry comes from a type that failed to load (see TypesOf).
							// Abstract classes and classes without a public parameterless
							// constructor cannot be made by CreateInstance, so they are passed
							// over.
							if (type == null || type.IsAbstract || !type.IsSubclassOf(kind)
								|| type.GetConstructor(Type.EmptyTypes) == null)
								continue;
							// Every candidate class is constructed once, under the lock, just to
							// read its PluginID. A constructor that throws aborts the scan, and
							// nothing is cached for this kind.
							ServiceComponentID id = ((FrontendPlugin) Activator.CreateInstance(type)).PluginID;
							// When two classes give the same ID, the first found in assembly and
							// type order keeps it.
							if (id != null && !plugins.ContainsKey(id))
								plugins[id] = type;
						}
					}
					s_Plugins[kind] = plugins;
				}
				return plugins;
			}
		}

		private static Type[] TypesOf(Assembly assembly)
		{
			try
			{
				// GetTypes throws when some types cannot be loaded. The exception still carries
				// the ones that did, with null in place of the rest.
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types;
			}
		}
	}
}
