// Part of the stand-in for the provisioning engine: the services catalogue, the components' instances on the
// servers, a site's and a user's services (added, updated, removed, suspended, resumed, moved), each change
// carried out by the plug-ins (PluginHost.cs), and the [SvcMethod] calls on the plug-ins.
using System;
using System.Collections;
using LanmeFen.WVH;
using Minonex.ResourceManager;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;

namespace Minonex.ProvEngine.WWP
{
	public partial class EngineCalls
	{
		// ---- the catalogue ----

		private ServiceInfo ResolveService(ServiceKey key)
		{
			ServiceInfo service = key == null ? null : store.FindService(key);
			if (service == null)
				throw new DBNoMatchException();
			return service;
		}

		/// <summary>The catalogue's component a key names: by id, or by the component's (and its service's) name and version.</summary>
		internal ServiceComponentData FindComponent(ServiceComponentKey key)
		{
			if (key == null)
				return null;
			foreach (ServiceInfo service in store.Catalogue)
			{
				foreach (ServiceComponentData component in service.ServiceComponents)
				{
					if (key.ID != 0 ? component.ServiceComponentID.ID == key.ID
						: (String.Compare(component.ComponentName, key.ComponentName != null ? key.ComponentName : key.Name, true) == 0
							&& (key.ComponentVersion == null || key.ComponentVersion == component.ComponentVersion)
							&& (key.ServiceName == null || String.Compare(key.ServiceName, service.Name, true) == 0)))
						return component;
				}
			}
			return null;
		}

		private ServiceComponentData ResolveComponent(ServiceComponentKey key)
		{
			ServiceComponentData component = FindComponent(key);
			if (component == null)
				throw new DBNoMatchException();
			return component;
		}

		/// <summary>The catalogue's service a component belongs to.</summary>
		private ServiceInfo ServiceOf(ServiceComponentData component)
		{
			foreach (ServiceInfo service in store.Catalogue)
			{
				if (Array.IndexOf(service.ServiceComponents, component) >= 0)
					return service;
			}
			return null;
		}

		public ServiceInfo[] GetServiceInfoList()
		{
			ArrayList list = new ArrayList();
			foreach (ServiceInfo info in store.Catalogue)
				list.Add(ServiceOut(info));
			return (ServiceInfo[]) list.ToArray(typeof(ServiceInfo));
		}

		public ServiceInfo GetServiceInfo(ServiceKey service)
		{
			return ServiceOut(ResolveService(service));
		}

		/// <summary>
		/// A catalogue service as the control panel reads it: its quota group holds the service's own quota
		/// types, those of none of its components (each component carries its own), so that a quota table
		/// shows each quota once.
		/// </summary>
		private static ServiceInfo ServiceOut(ServiceInfo info)
		{
			ServiceInfo copy = (ServiceInfo) info.Clone();
			if (info.QuotaGroups.Length == 0)
				return copy;
			ArrayList own = new ArrayList();
			foreach (QuotaTypeData type in info.QuotaGroups[0].quotaTypes)
			{
				bool ofComponent = false;
				foreach (ServiceComponentData component in info.ServiceComponents)
				{
					if (Array.IndexOf(Store.QuotaTypeIds(component), type.id) >= 0)
						ofComponent = true;
				}
				if (!ofComponent)
					own.Add(type);
			}
			copy.QuotaGroups = new QuotaGroupDetails[] { new QuotaGroupDetails(info.QuotaGroups[0].quotaGroup, (QuotaTypeData[]) own.ToArray(typeof(QuotaTypeData))) };
			return copy;
		}

		/// <summary>Disables a service for every site: each site's enabled components of it are stopped.</summary>
		public void SuspendService(ServiceKey service)
		{
			RequireIsp();
			SetServiceStatus(ResolveService(service), false);
		}

		public void ResumeService(ServiceKey service)
		{
			RequireIsp();
			SetServiceStatus(ResolveService(service), true);
		}

		private void SetServiceStatus(ServiceInfo service, bool enabled)
		{
			if (service.Service.ServiceStatus == enabled)
				return;
			foreach (OURecord site in Sites())
			{
				VirtualServiceInfo info = SiteService(site, service.ServiceID);
				if (info == null)
					continue;
				SitePlugins plugins = LoadSite(site);
				foreach (VirtualServiceComponentData data in info.VirtualServiceComponents)
				{
					if (data.Status && info.VirtualService.CurrentStatus)
						ComponentVerb(plugins, data, enabled ? "Start" : "Stop");
					data.ServiceStatus = enabled;
				}
			}
			service.Service.ServiceStatus = enabled;
		}

		public void SetServiceConfig(ServiceKey service, EDictionary config)
		{
			RequireIsp();
			ResolveService(service).Service.config = config;
		}

		public ServiceComponentData GetServiceComponentConfig(ServiceComponentKey serviceComponent)
		{
			return ResolveComponent(serviceComponent);
		}

		public void SetServiceComponentConfig(ServiceComponentKey serviceComponent, EDictionary config)
		{
			RequireIsp();
			ResolveComponent(serviceComponent).config = config;
		}

		/// <summary>The caller's own settings of a service (its resellers' and sites' defaults): its own, else those of the nearest above.</summary>
		public EDictionary GetResellerServiceConfig(ServiceKey service)
		{
			RequireProvider();
			string key = "Service/" + ResolveService(service).ServiceID.ID;
			for (OURecord ou = caller.OU; ou != null; ou = ou.Parent)
			{
				if (ou.Config.ContainsKey(key))
					return (EDictionary) ou.Config[key];
			}
			return new EDictionary();
		}

		public void SetResellerServiceConfig(ServiceKey service, EDictionary config)
		{
			RequireProvider();
			caller.OU.Config["Service/" + ResolveService(service).ServiceID.ID] = config;
		}

		// ---- the components' instances on the servers ----

		private ServiceComponentInstanceData Instance(ResourceRecord resource, ServiceComponentKey key)
		{
			foreach (ServiceComponentInstanceData instance in resource.Root.Instances)
			{
				if (instance.ServiceComponentID.Equals(key) || (key.ID == 0 && instance.ServiceComponentID.Equals(ResolveComponent(key).ServiceComponentID)))
				{
					// the component's config on the server, which its plug-in reads and changes
					instance.config = (EDictionary) resource.Root.Configs[instance.ServiceComponentID.ID];
					return instance;
				}
			}
			throw new DBNoMatchException();
		}

		public ServiceComponentInstanceData[] GetServiceComponentInstanceList(ResourceData resource)
		{
			return (ServiceComponentInstanceData[]) ResolveResource(resource).Root.Instances.ToArray(typeof(ServiceComponentInstanceData));
		}

		public ServiceComponentInstanceData GetServiceComponentInstance(ResourceData resource, ServiceComponentKey scKey)
		{
			return Instance(ResolveResource(resource), scKey);
		}

		/// <summary>Starts or stops a component on a server through its instance plug-in.</summary>
		private void InstanceVerb(ResourceData resource, ServiceComponentKey scKey, string verb)
		{
			RequireIsp();
			ResourceRecord record = ResolveResource(resource);
			ServiceComponentInstanceData instance = Instance(record, scKey);
			ServiceComponentData component = ResolveComponent(instance.ServiceComponentID);
			ServiceComponentInstance plugin = InstancePlugin(NewWiring(), component, instance);
			PluginStep(verb + " " + component.ComponentName + " on " + instance.ServerName, delegate
			{
				if (verb == "Start")
					plugin.Start();
				else
					plugin.Stop();
				return null;
			});
			instance.Status = verb == "Start";
		}

		public void StartServiceComponentInstance(ResourceData resource, ServiceComponentKey scKey)
		{
			InstanceVerb(resource, scKey, "Start");
		}

		public void StopServiceComponentInstance(ResourceData resource, ServiceComponentKey scKey)
		{
			InstanceVerb(resource, scKey, "Stop");
		}

		public void RestartServiceComponentInstance(ResourceData resource, ServiceComponentKey scKey)
		{
			InstanceVerb(resource, scKey, "Stop");
			InstanceVerb(resource, scKey, "Start");
		}

		/// <summary>Adds a component of the resource's service to the server: its instance with the config.</summary>
		public void AddServiceComponentInstance(ResourceData resource, ServiceComponentKey scKey, EDictionary config)
		{
			RequireIsp();
			ResourceRecord record = ResolveResource(resource).Root;
			ServiceComponentData component = ResolveComponent(scKey);
			if (ServiceOf(component) != record.Service)
				throw new RMInvalidOperationException(component.ComponentName + " is not a component of " + record.Service.Name);
			if (record.Components.Contains(component))
				throw new DBDuplicateKeyException(ServiceComponentInstanceData.TABLE_NAME, "ServiceComponentID");
			ServiceComponentInstanceData instance = new ServiceComponentInstanceData();
			instance.ServiceComponentInstanceID = new ServiceComponentInstanceKey(store.NextId());
			instance.ServiceComponentID = component.ServiceComponentID;
			instance.DisplayName = component.DisplayName;
			instance.DisplayVersion = component.Version;
			instance.ServerName = record.Server.Name;
			instance.IsStartable = ClassesOf(component.ServiceComponentID.ID).Instance != null;
			instance.Status = true;
			record.Components.Add(component);
			record.Instances.Add(instance);
			record.Configs[component.ServiceComponentID.ID] = config != null ? config : new EDictionary();
		}

		/// <summary>Changes a component's config on a server; its instance plug-in is told which entries changed.</summary>
		public void SetServiceComponentInstance(ResourceData resource, ServiceComponentKey scKey, EDictionary config)
		{
			RequireIsp();
			ResourceRecord record = ResolveResource(resource).Root;
			ServiceComponentInstanceData instance = Instance(record, scKey);
			ServiceComponentData component = ResolveComponent(instance.ServiceComponentID);
			EDictionary stored = (EDictionary) record.Configs[component.ServiceComponentID.ID];
			EDictionary old = (EDictionary) stored.Clone();
			string[] changed = Replace(stored, config);
			if (ClassesOf(component.ServiceComponentID.ID).Instance != null)
				UpdateItems(InstancePlugin(NewWiring(), component, instance), component.ComponentName, null, changed, old);
		}

		// ---- [SvcMethod]s ----

		/// <summary>Runs a [SvcMethod] of a site's component plug-in.</summary>
		public object InvokeSvcMethodOnSite(VirtualServiceComponentKey vsc, string method, params object[] args)
		{
			RequireAdmin();
			OURecord site;
			VirtualServiceComponentData data = FindSiteComponent(vsc, out site);
			SitePlugins plugins = LoadSite(site);
			return SvcMethod(ComponentPlugin(plugins, data), data.ComponentName + On(site), method, args);
		}

		/// <summary>Runs a [SvcMethod] of a site's virtual service plug-in.</summary>
		public object InvokeSvcMethodOnVirtualService(VirtualServiceKey vsKey, string method, params object[] args)
		{
			RequireAdmin();
			OURecord site;
			VirtualServiceInfo info = FindSiteService(vsKey, out site);
			SitePlugins plugins = LoadSite(site);
			VirtualService vs = plugins.Services[info] as VirtualService;
			if (vs == null)
				throw new PluginMissingException(info.Name);
			return SvcMethod(vs, info.Name + On(site), method, args);
		}

		/// <summary>Runs a [SvcMethod] of a component's plug-in (the ServiceComponent level).</summary>
		public object InvokeSvcMethodOnServiceComponent(ServiceComponentKey scKey, string method, params object[] args)
		{
			ServiceComponentData component = ResolveComponent(scKey);
			object plugin = ComponentPlugin(NewWiring(), ServiceOf(component), component);
			return SvcMethod(plugin, component.ComponentName, method, args);
		}

		/// <summary>Runs a [SvcMethod] of a service's plug-in (the Service level).</summary>
		public object InvokeSvcMethodOnService(ServiceKey sKey, string method, params object[] args)
		{
			ServiceInfo service = ResolveService(sKey);
			if (ClassesOf(service.ServiceID).Service == null)
				throw new PluginMissingException(service.Name);
			return SvcMethod(ServicePlugin(NewWiring(), service), service.Name, method, args);
		}

		/// <summary>
		/// Runs a [SvcMethod] of a component's plug-in on a server (its instance); with no server
		/// named, on each registered server that runs the component (the last one's answer).
		/// </summary>
		public object InvokeSvcMethodOnServer(ResourceData resource, ServiceComponentKey scKey, string method, params object[] args)
		{
			RequireProvider();
			if (resource == null)
			{
				ArrayList servers = new ArrayList();
				foreach (ResourceRecord each in store.Resources)
				{
					if (each.Parent != null || PoolOf(each) == null || !PoolOwner(PoolOf(each)).IsWithin(caller.OU))
						continue;
					foreach (ServiceComponentInstanceData running in each.Instances)
					{
						if (running.ServiceComponentID.Equals(scKey) || (scKey.ID == 0 && running.ServiceComponentID.Equals(ResolveComponent(scKey).ServiceComponentID)))
							servers.Add(each.Data);
					}
				}
				if (servers.Count == 0)
					throw new DBNoMatchException();
				object last = null;
				foreach (ResourceData server in servers)
					last = InvokeSvcMethodOnServer(server, scKey, method, args);
				return last;
			}
			ResourceRecord record = ResolveResource(resource);
			ServiceComponentInstanceData instance = Instance(record, scKey);
			ServiceComponentData component = ResolveComponent(instance.ServiceComponentID);
			ServiceComponentInstance plugin = InstancePlugin(NewWiring(), component, instance);
			return SvcMethod(plugin, component.ComponentName + " on " + instance.ServerName, method, args);
		}

		/// <summary>Runs a [SvcMethod] of a user's component plug-in.</summary>
		public object InvokeSvcMethodOnVirtualServiceComponentUser(VirtualServiceComponentUserKey vscuKey, string method, params object[] args)
		{
			UserRecord user = null;
			VirtualServiceUserInfo info = null;
			VirtualServiceComponentUserData data = null;
			foreach (UserRecord candidate in store.Users)
			{
				foreach (VirtualServiceUserInfo service in candidate.Services)
				{
					foreach (VirtualServiceComponentUserData component in service.Components == null ? new VirtualServiceComponentUserData[0] : service.Components)
					{
						if (vscuKey.Equals(component.VirtualServiceComponentUserID))
						{
							user = candidate;
							info = service;
							data = component;
						}
					}
				}
			}
			if (user == null)
				throw new DBNoMatchException();
			ResolveUser(user.Data.UserID);
			SitePlugins plugins = LoadSite(user.OU);
			IVirtualService vs = SiteServiceObject(plugins, info.User.VirtualServiceID);
			object plugin = LoadUser(plugins, vs, user, info).Components[data];
			if (plugin == null)
				throw new PluginMissingException(data.ComponentName);
			return SvcMethod(plugin, data.ComponentName + " of " + user.Data.UserName, method, args);
		}

		// ---- a site's services ----

		/// <summary>All the sites, in the order they were added.</summary>
		private ArrayList Sites()
		{
			ArrayList sites = new ArrayList();
			foreach (OURecord ou in store.OUs)
			{
				if (ou.Type == OURecord.SITE)
					sites.Add(ou);
			}
			return sites;
		}

		/// <summary>The site a key names: the caller's own site, or one under the caller.</summary>
		private OURecord SiteOf(OUKey key)
		{
			if (caller.OU.Type == OURecord.SITE && (key == null || (key.ID == 0 && key.Name == null) || caller.OU.Data.OUID.Equals(key)
				|| (key.ID == 0 && String.Compare(key.Name, caller.OU.Name, true) == 0)))
				return caller.OU;
			return Resolve(key, OURecord.SITE);
		}

		/// <summary>The site's virtual service of a catalogue service, or null.</summary>
		private static VirtualServiceInfo SiteService(OURecord site, ServiceKey service)
		{
			foreach (VirtualServiceInfo info in site.Services)
			{
				if (info.ServiceID != null && info.ServiceID.Equals(service))
					return info;
			}
			return null;
		}

		/// <summary>A virtual service of a site the caller may see, by its key.</summary>
		private VirtualServiceInfo FindSiteService(VirtualServiceKey key, out OURecord site)
		{
			foreach (OURecord ou in store.OUs)
			{
				if (ou.Type != OURecord.SITE || !ou.IsWithin(caller.OU))
					continue;
				foreach (VirtualServiceInfo info in ou.Services)
				{
					if (info.VirtualService != null && key.Equals(info.VirtualService.VirtualServiceID))
					{
						site = ou;
						return info;
					}
				}
			}
			throw new DBNoMatchException();
		}

		/// <summary>A component of a site the caller may see, by its key.</summary>
		private VirtualServiceComponentData FindSiteComponent(VirtualServiceComponentKey key, out OURecord site)
		{
			foreach (OURecord ou in store.OUs)
			{
				if (ou.Type != OURecord.SITE || !ou.IsWithin(caller.OU))
					continue;
				foreach (VirtualServiceInfo info in ou.Services)
				{
					foreach (VirtualServiceComponentData data in info.VirtualServiceComponents)
					{
						if (key.Equals(data.VirtualServiceComponentID))
						{
							site = ou;
							return data;
						}
					}
				}
			}
			throw new DBNoMatchException();
		}

		private IVirtualService SiteServiceObject(SitePlugins plugins, VirtualServiceKey key)
		{
			foreach (VirtualServiceInfo info in plugins.Site.Services)
			{
				if (key.Equals(info.VirtualService.VirtualServiceID))
					return (IVirtualService) plugins.Services[info];
			}
			throw new DBNoMatchException();
		}

		/// <summary>The catalogue component a site's component data names (by key, component id or name).</summary>
		private static ServiceComponentData CatalogueComponent(ServiceInfo service, ComponentData data)
		{
			foreach (ServiceComponentData component in service.ServiceComponents)
			{
				if (data.ServiceComponentID != null && data.ServiceComponentID.ID != 0)
				{
					if (data.ServiceComponentID.ID == component.ServiceComponentID.ID)
						return component;
				}
				else if (data.ComponentID != null && data.ComponentID.ID != 0)
				{
					if (data.ComponentID.ID == component.ServiceComponentID.ID)
						return component;
				}
				else
				{
					string name = data.ComponentName;
					if (name == null && data.ComponentID != null)
						name = data.ComponentID.Name;
					if (name == null && data is VirtualServiceComponentData)
						name = ((VirtualServiceComponentData) data).Name;
					if (String.Compare(name, component.ComponentName, true) == 0)
						return component;
				}
			}
			return null;
		}

		/// <summary>
		/// Gives a new virtual service of a site its keys and names from the catalogue,
		/// its pool, and its components (the mandatory ones added), each placed on a
		/// server of the pool that runs it.
		/// </summary>
		private void CompleteService(OURecord site, VirtualServiceInfo info)
		{
			VirtualServiceData vs = info.VirtualService;
			if (vs == null)
			{
				vs = new VirtualServiceData();
				info.VirtualService = vs;
			}
			ServiceKey key = info.ServiceID != null ? info.ServiceID : vs.ServiceID;
			if (key == null && info.Name != null)
			{
				key = new ServiceKey();
				key.Name = info.Name;
			}
			ServiceInfo service = ResolveService(key);
			if (!service.Service.ServiceStatus)
				throw new ServiceComponentDisabledException(service.Name);
			foreach (VirtualServiceInfo other in site.Services)
			{
				if (other != info && other.ServiceID != null && other.ServiceID.Equals(service.ServiceID))
					throw new DBDuplicateKeyException(VirtualServiceData.TABLE_NAME, "ServiceID");
			}
			vs.VirtualServiceID = new VirtualServiceKey(store.NextId());
			vs.VirtualServiceID.Name = service.Name;
			vs.ServiceID = service.ServiceID;
			vs.OUID = site.Data.OUID;
			vs.SiteName = site.Data.Name;
			vs.SiteShortName = site.Data.ShortName;
			vs.ServiceName = service.Name;
			vs.ServiceVersion = service.Service.Version;
			vs.ServiceDisplayName = service.Service.DisplayName;
			vs.CurrentStatus = true;
			PoolData pool = SitePool(site, vs.PoolID);
			vs.PoolID = (int) pool.id;
			if (vs.config == null)
				vs.config = new EDictionary();
			info.ServiceID = service.ServiceID;
			info.Name = service.Name;

			ArrayList components = new ArrayList();
			if (info.VirtualServiceComponents != null)
			{
				foreach (VirtualServiceComponentData data in info.VirtualServiceComponents)
				{
					ServiceComponentData component = CatalogueComponent(service, data);
					if (component == null)
						throw new DBNoMatchException();
					CompleteComponent(site, vs, pool, service, component, data, components);
					components.Add(data);
				}
			}
			int mandatory = 0;
			foreach (ServiceComponentData component in service.ServiceComponents)
			{
				if (component.IsMandatory && Given(components, component) == null)
				{
					VirtualServiceComponentData data = new VirtualServiceComponentData();
					CompleteComponent(site, vs, pool, service, component, data, components);
					components.Insert(mandatory++, data);
				}
			}
			info.VirtualServiceComponents = (VirtualServiceComponentData[]) components.ToArray(typeof(VirtualServiceComponentData));
		}

		private static VirtualServiceComponentData Given(ArrayList components, ServiceComponentData component)
		{
			foreach (VirtualServiceComponentData data in components)
			{
				if (data.ServiceComponentID.ID == component.ServiceComponentID.ID)
					return data;
			}
			return null;
		}

		private void CompleteComponent(OURecord site, VirtualServiceData vs, PoolData pool, ServiceInfo service,
			ServiceComponentData component, VirtualServiceComponentData data, ArrayList others)
		{
			if (Given(others, component) != null)
				throw new DBDuplicateKeyException(VirtualServiceComponentData.TABLE_NAME, "ServiceComponentID");
			data.VirtualServiceComponentID = new VirtualServiceComponentKey(store.NextId());
			data.VirtualServiceComponentID.Name = component.ComponentName;
			data.VirtualServiceID = vs.VirtualServiceID;
			data.OUID = site.Data.OUID;
			data.ServiceID = service.ServiceID;
			data.Name = data.ComponentName = component.ComponentName;
			data.Version = data.ComponentVersion = component.ComponentVersion;
			data.DisplayVersion = component.Version;
			data.DisplayName = component.DisplayName;
			data.ComponentID = component.ComponentID;
			data.ServiceComponentID = component.ServiceComponentID;
			data.SiteName = site.Data.Name;
			// the site's place among the machine's accounts: its short name, which its groups end in (Allusers@<short>)
			data.ADPath = site.Data.ShortName;
			data.IsMandatory = component.IsMandatory;
			data.IsStartable = ClassesOf(component.ServiceComponentID.ID).VirtualComponent != null;
			data.IsConfigurable = true;
			data.Status = true;
			data.ServiceStatus = service.Service.ServiceStatus;
			data.CurrentStatus = true;
			data.CurrentServiceStatus = vs.CurrentStatus;
			if (data.config == null)
				data.config = new EDictionary();
			ResourceRecord resource = Place(pool, component, data.ResourceID);
			data.ResourceID = (int) resource.Data.id;
			data.ServerName = resource.Server.Name;
		}

		/// <summary>
		/// Gives the site the new services (stored in it already): completes and
		/// provisions them. If that fails, they are taken out of the site again.
		/// </summary>
		private void AddServices(OURecord site, ArrayList added)
		{
			foreach (VirtualServiceInfo info in added)
			{
				if (info.VirtualServiceComponents == null)
					info.VirtualServiceComponents = new VirtualServiceComponentData[0];
			}
			try
			{
				foreach (VirtualServiceInfo info in added)
					CompleteService(site, info);
				ProvisionServices(site, added);
			}
			catch (Exception)
			{
				foreach (VirtualServiceInfo info in added)
					site.Services.Remove(info);
				throw;
			}
		}

		/// <summary>A new site's services are provisioned; if that fails, the site is removed again.</summary>
		partial void ProvisionSite(OURecord ou)
		{
			if (ou.Services.Count == 0)
				return;
			try
			{
				AddServices(ou, new ArrayList(ou.Services));
			}
			catch (Exception)
			{
				Remove(ou);
				throw;
			}
		}

		/// <summary>A site's services are destroyed before it is removed, and its IP addresses given back.</summary>
		partial void DestroySite(OURecord ou, bool forced)
		{
			DestroyServices(ou, new ArrayList(ou.Services), forced);
			ReleaseAll(ou);
		}

		public void SiteAddServices(OUKey site, VirtualServiceInfo[] newServices)
		{
			RequireProvider();
			OURecord ou = Resolve(site, OURecord.SITE);
			ArrayList added = new ArrayList(newServices);
			ou.Services.AddRange(added);
			AddServices(ou, added);
		}

		/// <summary>Destroys the site's virtual services with those keys and takes them out of the site.</summary>
		public void SiteRemoveServices(OUKey site, VirtualServiceKey[] deadServices, bool forced)
		{
			RequireProvider();
			OURecord ou = Resolve(site, OURecord.SITE);
			ArrayList dead = new ArrayList();
			foreach (VirtualServiceKey key in deadServices)
			{
				OURecord owner;
				VirtualServiceInfo info = FindSiteService(key, out owner);
				if (owner != ou)
					throw new DBNoMatchException();
				dead.Add(info);
			}
			DestroyServices(ou, dead, forced);
			foreach (VirtualServiceInfo info in dead)
			{
				ou.Services.Remove(info);
				foreach (UserRecord user in store.Users)
				{
					foreach (VirtualServiceUserInfo userService in new ArrayList(user.Services))
					{
						if (userService.User != null && info.VirtualService.VirtualServiceID.Equals(userService.User.VirtualServiceID))
							user.Services.Remove(userService);
					}
				}
			}
		}

		/// <summary>
		/// Sets the entries of the stored config to those of the given one (keeping the
		/// stored dictionary, which the plug-ins' configs read) and returns the names of
		/// the entries that changed.
		/// </summary>
		private static string[] Replace(EDictionary stored, EDictionary given)
		{
			ArrayList changed = new ArrayList();
			if (given == null || given == stored)
				return new string[0];
			foreach (object key in new ArrayList(stored.Keys))
			{
				if (!given.ContainsKey(key))
				{
					changed.Add(key.ToString());
					stored.Remove(key);
				}
			}
			foreach (object key in new ArrayList(given.Keys))
			{
				if (!stored.ContainsKey(key) || !SameValue(stored[key], given[key]))
				{
					changed.Add(key.ToString());
					stored[key] = given[key];
				}
			}
			return (string[]) changed.ToArray(typeof(string));
		}

		/// <summary>
		/// Gives the config a service's edit sends the stored entries it lacks: what the plug-ins set themselves
		/// (WebHosting's home folder, a web site's index), which the edit form does not post, stays.
		/// </summary>
		private static void Keep(EDictionary stored, EDictionary given)
		{
			if (given == null || given == stored)
				return;
			foreach (object key in stored.Keys)
			{
				if (!given.ContainsKey(key))
					given[key] = stored[key];
			}
		}

		private static bool SameValue(object a, object b)
		{
			if (a == null || b == null)
				return a == b;
			if (a.Equals(b))
				return true;
			return MinonexFormatter.Serialize(a) == MinonexFormatter.Serialize(b);
		}

		private static VirtualServiceComponentData StoredComponent(VirtualServiceInfo stored, VirtualServiceComponentData given)
		{
			foreach (VirtualServiceComponentData data in stored.VirtualServiceComponents)
			{
				if ((given.VirtualServiceComponentID != null && given.VirtualServiceComponentID.Equals(data.VirtualServiceComponentID))
					|| (given.VirtualServiceComponentID == null && given.ServiceComponentID != null && given.ServiceComponentID.Equals(data.ServiceComponentID)))
					return data;
			}
			return null;
		}

		/// <summary>
		/// Changes the site's services to the given state: components no longer given
		/// (but mandatory ones) are destroyed, new ones provisioned, and changed configs
		/// handed to the plug-ins' UpdateItems (restored if that fails). Components are
		/// enabled and disabled by Resume/SuspendVirtualServiceComponent.
		/// </summary>
		public void SiteUpdateServices(OUKey site, VirtualServiceInfo[] existingServices)
		{
			RequireAdmin();
			OURecord ou = SiteOf(site);
			foreach (VirtualServiceInfo given in existingServices)
			{
				VirtualServiceInfo stored = null;
				foreach (VirtualServiceInfo info in ou.Services)
				{
					if ((given.VirtualService != null && given.VirtualService.VirtualServiceID != null
							&& given.VirtualService.VirtualServiceID.Equals(info.VirtualService.VirtualServiceID))
						|| (given.ServiceID != null && given.ServiceID.Equals(info.ServiceID)))
						stored = info;
				}
				if (stored == null)
					throw new DBNoMatchException();
				UpdateService(ou, stored, given);
			}
		}

		private void UpdateService(OURecord site, VirtualServiceInfo stored, VirtualServiceInfo given)
		{
			ServiceInfo service = ResolveService(stored.ServiceID);
			PoolData pool = SitePool(site, stored.VirtualService.PoolID);
			VirtualServiceComponentData[] wanted = given.VirtualServiceComponents == null ? new VirtualServiceComponentData[0] : given.VirtualServiceComponents;

			// components no longer wanted are destroyed first
			ArrayList dead = new ArrayList();
			foreach (VirtualServiceComponentData data in stored.VirtualServiceComponents)
			{
				bool kept = data.IsMandatory;
				foreach (VirtualServiceComponentData other in wanted)
				{
					if (StoredComponent(stored, other) == data)
						kept = true;
				}
				if (!kept)
					dead.Add(data);
			}
			if (dead.Count > 0)
			{
				SitePlugins before = LoadSite(site);
				dead.Reverse();
				foreach (VirtualServiceComponentData data in dead)
				{
					if (before.Components[data] != null)
						Destroy(before.Components[data], site);
					ArrayList left = new ArrayList(stored.VirtualServiceComponents);
					left.Remove(data);
					stored.VirtualServiceComponents = (VirtualServiceComponentData[]) left.ToArray(typeof(VirtualServiceComponentData));
				}
			}

			// new components are added; the others take the given config and status
			ArrayList added = new ArrayList();
			Hashtable oldConfigs = new Hashtable();
			Hashtable changes = new Hashtable();
			ArrayList all = new ArrayList(stored.VirtualServiceComponents);
			foreach (VirtualServiceComponentData other in wanted)
			{
				VirtualServiceComponentData data = StoredComponent(stored, other);
				if (data == null)
				{
					ServiceComponentData component = CatalogueComponent(service, other);
					if (component == null)
						throw new DBNoMatchException();
					CompleteComponent(site, stored.VirtualService, pool, service, component, other, all);
					all.Add(other);
					added.Add(other);
					continue;
				}
				EDictionary old = (EDictionary) data.config.Clone();
				Keep(data.config, other.config);
				string[] changed = Replace(data.config, other.config);
				if (changed.Length > 0)
				{
					oldConfigs[data] = old;
					changes[data] = changed;
				}
			}
			EDictionary oldService = (EDictionary) stored.VirtualService.config.Clone();
			if (given.VirtualService != null)
				Keep(stored.VirtualService.config, given.VirtualService.config);
			string[] serviceChanges = given.VirtualService == null ? new string[0] : Replace(stored.VirtualService.config, given.VirtualService.config);
			stored.VirtualServiceComponents = (VirtualServiceComponentData[]) all.ToArray(typeof(VirtualServiceComponentData));

			SitePlugins plugins = LoadSite(site);
			try
			{
				UpdateItems(plugins.Services[stored] as VirtualService, stored.Name, site, serviceChanges, oldService);
				foreach (VirtualServiceComponentData data in changes.Keys)
					UpdateItems(plugins.Components[data], data.ComponentName, site, (string[]) changes[data], (EDictionary) oldConfigs[data]);
			}
			catch (Exception)
			{
				Replace(stored.VirtualService.config, oldService);
				foreach (VirtualServiceComponentData data in oldConfigs.Keys)
					Replace(data.config, (EDictionary) oldConfigs[data]);
				foreach (VirtualServiceComponentData data in added)
					all.Remove(data);
				stored.VirtualServiceComponents = (VirtualServiceComponentData[]) all.ToArray(typeof(VirtualServiceComponentData));
				throw;
			}
			ArrayList done = new ArrayList();
			try
			{
				foreach (VirtualServiceComponentData data in added)
				{
					VirtualServiceComponent vsc = (VirtualServiceComponent) plugins.Components[data];
					if (vsc == null)
						continue;
					PluginStep("Provision " + data.ComponentName + On(site), delegate { vsc.Provision(); return null; });
					done.Add(vsc);
				}
			}
			catch (Exception)
			{
				done.Reverse();
				foreach (object plugin in done)
					DestroyQuietly(plugin, site);
				foreach (VirtualServiceComponentData data in added)
					all.Remove(data);
				stored.VirtualServiceComponents = (VirtualServiceComponentData[]) all.ToArray(typeof(VirtualServiceComponentData));
				throw;
			}
		}

		/// <summary>Has each of the site's component plug-ins refresh what it set up.</summary>
		public void RefreshSiteInfo(OUKey site)
		{
			RequireAdmin();
			OURecord ou = SiteOf(site);
			SitePlugins plugins = LoadSite(ou);
			foreach (VirtualServiceInfo info in ou.Services)
			{
				foreach (VirtualServiceComponentData data in info.VirtualServiceComponents)
					ComponentVerb(plugins, data, "Refresh");
			}
		}

		private void SetVirtualServiceStatus(VirtualServiceKey vskey, bool running)
		{
			RequireProvider();
			OURecord site;
			VirtualServiceInfo info = FindSiteService(vskey, out site);
			SetVirtualServiceStatus(site, info, running);
		}

		/// <summary>Stops (suspend) or starts (resume) each enabled component of a site's virtual service.</summary>
		private void SetVirtualServiceStatus(OURecord site, VirtualServiceInfo info, bool running)
		{
			if (info.VirtualService.CurrentStatus == running)
				return;
			SitePlugins plugins = LoadSite(site);
			foreach (VirtualServiceComponentData data in info.VirtualServiceComponents)
			{
				if (data.Status)
					ComponentVerb(plugins, data, running ? "Start" : "Stop");
				data.CurrentServiceStatus = running;
			}
			info.VirtualService.CurrentStatus = running;
		}

		public void SuspendVirtualService(VirtualServiceKey vskey)
		{
			SetVirtualServiceStatus(vskey, false);
		}

		public void ResumeVirtualService(VirtualServiceKey vskey)
		{
			SetVirtualServiceStatus(vskey, true);
		}

		/// <summary>Disables (Stop) or enables (Start) one component of a site.</summary>
		private void SetComponentStatus(VirtualServiceComponentKey key, bool enabled)
		{
			RequireAdmin();
			OURecord site;
			VirtualServiceComponentData data = FindSiteComponent(key, out site);
			if (data.Status == enabled)
				return;
			ComponentVerb(LoadSite(site), data, enabled ? "Start" : "Stop");
			data.Status = enabled;
			data.CurrentStatus = enabled;
		}

		public void SuspendVirtualServiceComponent(VirtualServiceComponentKey vscompkey)
		{
			SetComponentStatus(vscompkey, false);
		}

		public void ResumeVirtualServiceComponent(VirtualServiceComponentKey vscompkey)
		{
			SetComponentStatus(vscompkey, true);
		}

		public VirtualServiceComponentData GetVirtualServiceComponent(VirtualServiceComponentKey vscKey)
		{
			OURecord site;
			return FindSiteComponent(vscKey, out site);
		}

		/// <summary>Changes a site component's config; its plug-in is told which entries changed (restored if that fails).</summary>
		public void SetVirtualServiceComponent(VirtualServiceComponentKey vscKey, EDictionary config)
		{
			RequireAdmin();
			OURecord site;
			VirtualServiceComponentData data = FindSiteComponent(vscKey, out site);
			EDictionary old = (EDictionary) data.config.Clone();
			string[] changed = Replace(data.config, config);
			try
			{
				UpdateItems(LoadSite(site).Components[data], data.ComponentName, site, changed, old);
			}
			catch (Exception)
			{
				Replace(data.config, old);
				throw;
			}
		}

		/// <summary>
		/// Moves a site's virtual service to another server (resource) of its pool that
		/// runs its components: each component not there yet is provisioned there first
		/// (undone if that fails), then destroyed on the server it was on.
		/// </summary>
		public void MoveVirtualService(VirtualServiceKey vskey, int resourceId)
		{
			RequireProvider();
			OURecord site;
			VirtualServiceInfo info = FindSiteService(vskey, out site);
			PoolData pool = SitePool(site, info.VirtualService.PoolID);
			VirtualServiceComponentData[] components = info.VirtualServiceComponents;
			int[] oldResources = new int[components.Length];
			string[] oldServers = new string[components.Length];
			ResourceRecord[] targets = new ResourceRecord[components.Length];
			for (int i = 0; i < components.Length; i++)
			{
				oldResources[i] = components[i].ResourceID;
				oldServers[i] = components[i].ServerName;
				targets[i] = components[i].ResourceID == resourceId ? null
					: Place(pool, ResolveComponent(components[i].ServiceComponentID), resourceId, false);
			}
			ArrayList moved = new ArrayList();
			for (int i = 0; i < components.Length; i++)
			{
				if (targets[i] != null)
					moved.Add(i);
			}
			if (moved.Count == 0)
				return;

			foreach (int i in moved)
			{
				components[i].ResourceID = (int) targets[i].Data.id;
				components[i].ServerName = targets[i].Server.Name;
			}
			SitePlugins after = LoadSite(site);
			ArrayList done = new ArrayList();
			try
			{
				foreach (int i in moved)
				{
					VirtualServiceComponent vsc = (VirtualServiceComponent) after.Components[components[i]];
					if (vsc == null)
						continue;
					PluginStep("Provision " + components[i].ComponentName + On(site) + " on " + components[i].ServerName, delegate { vsc.Provision(); return null; });
					done.Add(vsc);
				}
			}
			catch (Exception)
			{
				done.Reverse();
				foreach (object plugin in done)
					DestroyQuietly(plugin, site);
				foreach (int i in moved)
				{
					components[i].ResourceID = oldResources[i];
					components[i].ServerName = oldServers[i];
				}
				throw;
			}

			foreach (int i in moved)
			{
				components[i].ResourceID = oldResources[i];
				components[i].ServerName = oldServers[i];
			}
			try
			{
				SitePlugins before = LoadSite(site);
				foreach (int i in moved)
				{
					if (before.Components[components[i]] != null)
						Destroy(before.Components[components[i]], site);
				}
			}
			finally
			{
				foreach (int i in moved)
				{
					components[i].ResourceID = (int) targets[i].Data.id;
					components[i].ServerName = targets[i].Server.Name;
				}
			}
		}

		// ---- a user's services ----

		/// <summary>Gives a user's new service its keys and names from the site's virtual service and its components.</summary>
		private void CompleteUserService(UserRecord user, VirtualServiceUserInfo info)
		{
			VirtualServiceUserData data = info.User;
			if (data == null)
			{
				data = new VirtualServiceUserData();
				info.User = data;
			}
			VirtualServiceInfo site = null;
			foreach (VirtualServiceInfo candidate in user.OU.Services)
			{
				if ((data.VirtualServiceID != null && data.VirtualServiceID.Equals(candidate.VirtualService.VirtualServiceID))
					|| (info.ServiceID != null && info.ServiceID.Equals(candidate.ServiceID))
					|| (data.ServiceID != null && data.ServiceID.Equals(candidate.ServiceID))
					|| (info.Name != null && String.Compare(info.Name, candidate.Name, true) == 0))
					site = candidate;
			}
			if (site == null)
				throw new CannotAccessServicesException();
			foreach (VirtualServiceUserInfo other in user.Services)
			{
				if (other != info && other.User != null && site.VirtualService.VirtualServiceID.Equals(other.User.VirtualServiceID))
					throw new DBDuplicateKeyException(VirtualServiceUserData.TABLE_NAME, "VirtualServiceID");
			}
			data.VirtualServiceUserID = new VirtualServiceUserKey(store.NextId());
			data.VirtualServiceID = site.VirtualService.VirtualServiceID;
			data.ServiceID = site.ServiceID;
			data.UserID = user.Data.UserID;
			data.UserName = user.Data.UserName;
			data.ServiceName = site.VirtualService.ServiceName;
			data.ServiceVersion = site.VirtualService.ServiceVersion;
			data.ServiceDisplayName = site.VirtualService.ServiceDisplayName;
			data.Enabled = true;
			data.Status = true;
			if (data.config == null)
				data.config = new EDictionary();
			info.ServiceID = site.ServiceID;
			info.Name = site.Name;
			if (info.Components == null)
				info.Components = new VirtualServiceComponentUserData[0];
			foreach (VirtualServiceComponentUserData component in info.Components)
			{
				VirtualServiceComponentData siteComponent = null;
				foreach (VirtualServiceComponentData candidate in site.VirtualServiceComponents)
				{
					if ((component.VirtualServiceComponentID != null && component.VirtualServiceComponentID.Equals(candidate.VirtualServiceComponentID))
						|| (component.ServiceComponentID != null && component.ServiceComponentID.Equals(candidate.ServiceComponentID))
						|| String.Compare(component.ComponentName, candidate.ComponentName, true) == 0)
						siteComponent = candidate;
				}
				if (siteComponent == null)
					throw new CannotAccessServicesException();
				component.VirtualServiceComponentUserID = new VirtualServiceComponentUserKey(store.NextId());
				component.VirtualServiceComponentID = siteComponent.VirtualServiceComponentID;
				component.ServiceComponentID = siteComponent.ServiceComponentID;
				component.ComponentID = siteComponent.ComponentID;
				component.ComponentName = component.Name = siteComponent.ComponentName;
				component.ComponentVersion = component.Version = siteComponent.ComponentVersion;
				component.DisplayName = siteComponent.DisplayName;
				component.ServiceID = site.ServiceID;
				component.UserID = user.Data.UserID;
				component.UserName = user.Data.UserName;
				component.ServerName = siteComponent.ServerName;
				component.SiteName = siteComponent.SiteName;
				component.ServiceDisplayName = site.VirtualService.ServiceDisplayName;
				component.Status = true;
				component.Enabled = true;
				if (component.config == null)
					component.config = new EDictionary();
			}
		}

		/// <summary>Runs a lifecycle verb on a user's plug-ins of one service: the service's, then its components' (reversed for Destroy).</summary>
		private void UserVerb(SitePlugins plugins, UserRecord user, VirtualServiceUserInfo info, string verb)
		{
			UserVerb(plugins, user, info, verb, null);
		}

		/// <summary>
		/// Runs a verb on the plug-ins of each of a user's services: Destroy (the user deleted), Stop and Start (the user
		/// suspended and resumed: its components' only) or ChangePassword (the components', with the new password).
		/// A failure stops the call, unless forced: then it stays in the action log and the next plug-in runs.
		/// </summary>
		internal void UserServicesVerb(UserRecord user, string verb, string password, bool forced)
		{
			if (user.Services.Count == 0)
				return;
			SitePlugins plugins = LoadSite(user.OU);
			foreach (VirtualServiceUserInfo info in user.Services)
			{
				try
				{
					UserVerb(plugins, user, info, verb, password);
				}
				catch (Exception)
				{
					if (!forced)
						throw;
				}
			}
		}

		/// <summary>
		/// Tells the site's component plug-ins the new password of the site's administrator (mail sets it on the
		/// administrator's mailbox); nothing for anyone else.
		/// </summary>
		internal void AdminPasswordChanged(UserRecord user, string password)
		{
			OURecord site = user.OU;
			if (site.Type != OURecord.SITE || site.Services.Count == 0 || String.Compare(user.Data.UserName, site.Data.AdminUserName, true) != 0)
				return;
			SitePlugins plugins = LoadSite(site);
			foreach (VirtualServiceInfo info in site.Services)
			{
				foreach (VirtualServiceComponentData data in info.VirtualServiceComponents)
				{
					VirtualServiceComponent vsc = plugins.Components[data] as VirtualServiceComponent;
					if (vsc != null)
						PluginStep("ChangeMainAdminPassword " + data.ComponentName + On(site), delegate { vsc.ChangeMainAdminPassword(user.Data.UserName, password); return null; });
				}
			}
		}

		private void UserVerb(SitePlugins plugins, UserRecord user, VirtualServiceUserInfo info, string verb, string password)
		{
			IVirtualService vs = SiteServiceObject(plugins, info.User.VirtualServiceID);
			LoadedUser loaded = LoadUser(plugins, vs, user, info);
			ArrayList targets = new ArrayList();
			if (loaded.User is VirtualServiceUser && (verb == "Provision" || verb == "Destroy"))
				targets.Add(loaded.User);
			foreach (VirtualServiceComponentUserData data in info.Components)
			{
				if (loaded.Components[data] != null)
					targets.Add(loaded.Components[data]);
			}
			if (verb == "Destroy")
				targets.Reverse();
			string of = " of " + user.Data.UserName;
			foreach (object plugin in targets)
			{
				VirtualServiceUser vsu = plugin as VirtualServiceUser;
				VirtualServiceComponentUser vscu = plugin as VirtualServiceComponentUser;
				string name = vsu != null ? info.Name : vscu.Data.ComponentName;
				PluginStep(verb + " " + name + of, delegate
				{
					if (verb == "Provision")
					{
						if (vsu != null)
							vsu.Provision();
						else
							vscu.Provision();
					}
					else if (vsu != null)
						vsu.Destroy();
					else if (verb == "Stop")
						vscu.Stop();
					else if (verb == "Start")
						vscu.Start();
					else if (verb == "ChangePassword")
						vscu.ChangePassword(password);
					else
						vscu.Destroy();
					return null;
				});
			}
		}

		public void UserAddServices(UserKey user, VirtualServiceUserInfo[] newServices)
		{
			RequireAdmin();
			UserRecord record = ResolveUser(user);
			ArrayList added = new ArrayList(newServices);
			record.Services.AddRange(added);
			try
			{
				foreach (VirtualServiceUserInfo info in added)
					CompleteUserService(record, info);
				SitePlugins plugins = LoadSite(record.OU);
				foreach (VirtualServiceUserInfo info in added)
					UserVerb(plugins, record, info, "Provision");
			}
			catch (Exception)
			{
				foreach (VirtualServiceUserInfo info in added)
					record.Services.Remove(info);
				throw;
			}
		}

		/// <summary>Sets a user's services' configs; the component plug-ins are told which entries changed.</summary>
		public void UserUpdateServices(UserKey user, VirtualServiceUserInfo[] existingServices)
		{
			RequireAdmin();
			UserRecord record = ResolveUser(user);
			SitePlugins plugins = LoadSite(record.OU);
			foreach (VirtualServiceUserInfo given in existingServices)
			{
				VirtualServiceUserInfo stored = null;
				foreach (VirtualServiceUserInfo info in record.Services)
				{
					if (given.User != null && info.User != null && given.User.VirtualServiceUserID != null
						&& given.User.VirtualServiceUserID.Equals(info.User.VirtualServiceUserID))
						stored = info;
				}
				if (stored == null)
					throw new DBNoMatchException();
				Replace(stored.User.config, given.User.config);
				stored.User.Enabled = given.User.Enabled;
				LoadedUser loaded = LoadUser(plugins, SiteServiceObject(plugins, stored.User.VirtualServiceID), record, stored);
				foreach (VirtualServiceComponentUserData data in stored.Components)
				{
					foreach (VirtualServiceComponentUserData other in given.Components == null ? new VirtualServiceComponentUserData[0] : given.Components)
					{
						if (!data.VirtualServiceComponentUserID.Equals(other.VirtualServiceComponentUserID))
							continue;
						EDictionary old = (EDictionary) data.config.Clone();
						string[] changed = Replace(data.config, other.config);
						UpdateItems(loaded.Components[data], data.ComponentName, record.OU, changed, old);
					}
				}
			}
		}

		public void UserRemoveServices(UserKey user, VirtualServiceUserKey[] deadServices)
		{
			RequireAdmin();
			UserRecord record = ResolveUser(user);
			SitePlugins plugins = LoadSite(record.OU);
			foreach (VirtualServiceUserKey key in deadServices)
			{
				VirtualServiceUserInfo dead = null;
				foreach (VirtualServiceUserInfo info in record.Services)
				{
					if (info.User != null && key.Equals(info.User.VirtualServiceUserID))
						dead = info;
				}
				if (dead == null)
					throw new DBNoMatchException();
				UserVerb(plugins, record, dead, "Destroy");
				record.Services.Remove(dead);
			}
		}

		// ---- a site's capacity ----

		/// <summary>
		/// What a site has of its services' quotas: for each service it holds, the
		/// service's own quota types and, for each component it holds, the component's.
		/// The stand-in keeps no limits for a site (they are unlimited); the usage is
		/// one site for a component's instance quota, the site's users for the users
		/// quota and otherwise the last figure the usage collection took.
		/// </summary>
		internal ResellerServiceInfo[] SiteCapacity(OURecord site)
		{
			ArrayList result = new ArrayList();
			foreach (VirtualServiceInfo held in site.Services)
			{
				ServiceInfo service = store.FindService(held.ServiceID);
				if (service == null)
					continue;
				ArrayList own = new ArrayList();
				ServiceInfo served = ServiceOut(service);
				if (served.QuotaGroups.Length > 0)
				{
					foreach (QuotaTypeData type in served.QuotaGroups[0].quotaTypes)
						own.Add(SiteQuota(site, served.QuotaGroups[0].quotaGroup.id, type, false));
				}
				ArrayList components = new ArrayList();
				foreach (ServiceComponentData component in service.ServiceComponents)
				{
					bool present = false;
					foreach (VirtualServiceComponentData data in held.VirtualServiceComponents)
						present |= data.ServiceComponentID != null && data.ServiceComponentID.ID == component.ServiceComponentID.ID;
					if (!present)
						continue;
					ArrayList quotas = new ArrayList();
					for (int i = 0; i < component.QuotaTypes.Length; i++)
						quotas.Add(SiteQuota(site, component.QuotaGroupID, component.QuotaTypes[i], i == 0));
					components.Add(Store.ResellerComponent(component, (QuotaData[]) quotas.ToArray(typeof(QuotaData))));
				}
				ResellerServiceInfo info = new ResellerServiceInfo();
				info.ServiceID = service.ServiceID;
				info.Name = service.Name;
				info.Service = service.Service;
				info.Quotas = (QuotaData[]) own.ToArray(typeof(QuotaData));
				info.ServiceComponents = (ResellerServiceComponentData[]) components.ToArray(typeof(ResellerServiceComponentData));
				result.Add(info);
			}
			return (ResellerServiceInfo[]) result.ToArray(typeof(ResellerServiceInfo));
		}

		private QuotaData SiteQuota(OURecord site, string group, QuotaTypeData type, bool instance)
		{
			QuotaData quota = new QuotaData();
			quota.quotaGroupId = group;
			quota.quotaTypeId = type.id;
			quota.quotaTypeData = type;
			quota.isFinite = false;
			quota.limit = QuotaData.QUOTA_INFINITY_LIMIT;
			double usage = 0;
			if (instance)
				usage = 1;
			else if (type.name == "NumUsers")
			{
				foreach (UserRecord user in store.Users)
				{
					if (user.OU == site)
						usage++;
				}
			}
			else
			{
				foreach (StatisticSample sample in store.Statistics)
				{
					if (sample.OU == site && sample.Name == type.name)
						usage = sample.Value;
				}
			}
			quota.usage = usage;
			quota.allocated = usage;
			return quota;
		}
	}
}
