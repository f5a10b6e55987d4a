using System;
using System.Collections;
using LanmeFen.WVH;
using Minonex.WVH;

namespace Minonex.Client
{
	/// <summary>
	/// A site as the command-line tools change it: a new one, made from a site template of the
	/// login with the site's data and administrator, or an existing one by short name. Its
	/// services' and components' configs are changed here; Save sends them to the engine (a new
	/// site is added with its services, an existing one gets its services updated).
	/// </summary>
	public class SiteObject
	{
		private OUKey m_Key;
		private SiteData m_Data;
		private UserData m_Admin;
		private ArrayList m_Services = new ArrayList();

		public SiteObject(string templateName, SiteData data, UserData admin)
		{
			m_Data = data;
			m_Admin = admin;
			SitePlanInfo template = Backend.ProvEngine.GetSiteTemplateInfo(new PlanDefKey(templateName));
			foreach (ServicePlanConfigInfo plan in template.ServicePlanConfigs)
				m_Services.Add(ServiceOf(plan));
		}

		public SiteObject(string shortname)
		{
			m_Key = new OUKey(shortname);
			SiteInfo info = Backend.ProvEngine.GetSiteInfo(m_Key);
			m_Data = info.Site;
			m_Services.AddRange(info.Services);
		}

		/// <summary>The service's config (a copy: SetServiceConfig changes it).</summary>
		public Hashtable GetServiceConfig(string serviceName, string serviceVersion)
		{
			return Copy(Service(serviceName, serviceVersion).VirtualService.config);
		}

		/// <summary>Sets the given values in the service's config; the others stay.</summary>
		public void SetServiceConfig(string serviceName, string serviceVersion, Hashtable config)
		{
			VirtualServiceData service = Service(serviceName, serviceVersion).VirtualService;
			service.config = Merge(service.config, config);
		}

		/// <summary>The component's config (a copy), empty if the site's service lacks the component.</summary>
		public Hashtable GetServiceComponentConfig(string serviceName, string serviceVersion, string componentName, string componentVersion)
		{
			VirtualServiceComponentData component = Component(Service(serviceName, serviceVersion), componentName, componentVersion);
			return component == null ? new Hashtable() : Copy(component.config);
		}

		/// <summary>Sets the given values in the component's config; the others stay.</summary>
		public void SetServiceComponentConfig(string serviceName, string serviceVersion, string componentName, string componentVersion, Hashtable config)
		{
			VirtualServiceComponentData component = Component(Service(serviceName, serviceVersion), componentName, componentVersion);
			if (component == null)
				throw new ArgumentException(String.Format("The site's service {0} has no component {1}.", serviceName, componentName));
			component.config = Merge(component.config, config);
		}

		/// <summary>Adds a component of the catalogue to the site's service, with its config.</summary>
		public void AddServiceComponent(string serviceName, string serviceVersion, string componentName, string componentVersion, Hashtable config)
		{
			VirtualServiceInfo service = Service(serviceName, serviceVersion);
			ServiceComponentData known = Catalogue.Component(Catalogue.Service(serviceName, serviceVersion), componentName, componentVersion);
			ArrayList components = new ArrayList(service.VirtualServiceComponents);
			components.Add(ComponentOf(service.VirtualService, known, Merge(null, config)));
			service.VirtualServiceComponents = (VirtualServiceComponentData[]) components.ToArray(typeof(VirtualServiceComponentData));
		}

		/// <summary>Takes the component off the site's service, if it has it.</summary>
		public void RemoveServiceComponent(string serviceName, string serviceVersion, string componentName, string componentVersion)
		{
			VirtualServiceInfo service = Service(serviceName, serviceVersion);
			ArrayList components = new ArrayList(service.VirtualServiceComponents);
			components.Remove(Component(service, componentName, componentVersion));
			service.VirtualServiceComponents = (VirtualServiceComponentData[]) components.ToArray(typeof(VirtualServiceComponentData));
		}

		public void Save()
		{
			VirtualServiceInfo[] services = (VirtualServiceInfo[]) m_Services.ToArray(typeof(VirtualServiceInfo));
			if (m_Key == null)
			{
				SiteInfo info = new SiteInfo();
				info.Site = m_Data;
				info.Services = services;
				Backend.ProvEngine.AddSite(info, m_Admin);
				m_Key = new OUKey(m_Data.ShortName != null ? m_Data.ShortName : m_Data.Name);
			}
			else
			{
				Backend.ProvEngine.SiteUpdateServices(m_Key, services);
			}
		}

		private VirtualServiceInfo Service(string name, string version)
		{
			foreach (VirtualServiceInfo service in m_Services)
			{
				if (String.Compare(service.VirtualService.ServiceName, name, true) == 0
					&& service.VirtualService.ServiceVersion == version)
					return service;
			}
			throw new ArgumentException(String.Format("The site has no service {0} {1}.", name, version));
		}

		private static VirtualServiceComponentData Component(VirtualServiceInfo service, string name, string version)
		{
			foreach (VirtualServiceComponentData component in service.VirtualServiceComponents)
			{
				if (String.Compare(component.ComponentName, name, true) == 0 && component.ComponentVersion == version)
					return component;
			}
			return null;
		}

		/// <summary>A service of a new site, with the template's configs and components.</summary>
		private static VirtualServiceInfo ServiceOf(ServicePlanConfigInfo plan)
		{
			ServicePlanConfig config = plan.ServicePlanConfig;
			VirtualServiceData data = new VirtualServiceData();
			data.ServiceID = config.ServiceID;
			data.ServiceName = config.Name;
			data.ServiceVersion = config.Version;
			data.config = Merge(null, config.config);
			if (config.DefaultPoolName != null)
				data.PoolID = (int) Catalogue.Pool(config.DefaultPoolName).id;

			VirtualServiceInfo service = new VirtualServiceInfo();
			service.ServiceID = config.ServiceID;
			service.Name = config.Name;
			service.VirtualService = data;
			ArrayList components = new ArrayList();
			foreach (ServiceComponentPlanConfigData component in plan.ServiceComponentPlanConfigs)
			{
				ServiceComponentData known = new ServiceComponentData();
				known.ServiceComponentID = component.ServiceComponentID;
				known.ComponentID = component.ComponentID;
				known.ComponentName = component.ComponentName;
				known.ComponentVersion = component.ComponentVersion;
				known.DisplayName = component.DisplayName;
				components.Add(ComponentOf(data, known, Merge(null, component.config)));
			}
			service.VirtualServiceComponents = (VirtualServiceComponentData[]) components.ToArray(typeof(VirtualServiceComponentData));
			return service;
		}

		private static VirtualServiceComponentData ComponentOf(VirtualServiceData service, ServiceComponentData known, EDictionary config)
		{
			VirtualServiceComponentData component = new VirtualServiceComponentData();
			component.ServiceComponentID = known.ServiceComponentID;
			component.ComponentID = known.ComponentID;
			component.ComponentName = component.Name = known.ComponentName;
			component.ComponentVersion = component.Version = known.ComponentVersion;
			component.DisplayName = known.DisplayName;
			component.ServiceID = service.ServiceID;
			component.config = config;
			return component;
		}

		private static Hashtable Copy(EDictionary config)
		{
			return config == null ? new Hashtable() : new Hashtable((Hashtable) config);
		}

		/// <summary>The config with the values set in it (a new one if there was none).</summary>
		private static EDictionary Merge(EDictionary config, IDictionary values)
		{
			if (config == null)
				config = new EDictionary();
			if (values != null)
			{
				foreach (DictionaryEntry entry in values)
					config[entry.Key] = entry.Value;
			}
			return config;
		}
	}
}
