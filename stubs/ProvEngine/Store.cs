// Part of the stand-in for the provisioning engine (Minonex.ProvEngine.WWP.MinonexProvEngineService, a COM+
// server over SQL Server that is not in the tree). The engine's records, kept in memory and seeded from seed.xml.
using System;
using System.Collections;
using System.Xml;
using LanmeFen.Backend;
using LanmeFen.WVH;
using Minonex.ResourceManager;
using Minonex.WVH;

namespace Minonex.ProvEngine.WWP
{
	/// <summary>An organization: the ISP, a reseller or a site.</summary>
	public class OURecord
	{
		public const string ISP = "ISP";
		public const string RESELLER = "Reseller";
		public const string SITE = "Site";

		public int ID;
		public string Type;
		public OURecord Parent;
		public OUData Data;
		public ArrayList Services = new ArrayList();
		public Hashtable Config = new Hashtable();
		public Hashtable Blobs = new Hashtable();
		public ArrayList EmailTemplates = new ArrayList();

		public string Name
		{
			get { return Data.Name; }
		}

		/// <summary>Whether this organization is the other one or lies under it.</summary>
		public bool IsWithin(OURecord other)
		{
			for (OURecord ou = this; ou != null; ou = ou.Parent)
			{
				if (ou == other)
					return true;
			}
			return false;
		}
	}

	/// <summary>A user or administrator of an organization.</summary>
	public class UserRecord
	{
		public int ID;
		public OURecord OU;
		public UserData Data;
		public SecondaryLoginRole Roles;
		public ArrayList Services = new ArrayList();
	}

	/// <summary>A plan (template) of an organization: "User", "Site" or "Reseller".</summary>
	public class PlanRecord
	{
		public int ID;
		public string Kind;
		public OURecord Owner;
		public PlanDefInfo Info;
	}

	/// <summary>
	/// The back-end plug-in classes (full type names in the Minonex assembly) that
	/// serve a service or one of its components, as the catalogue names them; null
	/// where no class is in the build.
	/// </summary>
	public class PluginClasses
	{
		/// <summary>Of a service: its Service, VirtualService and VirtualServiceUser classes.</summary>
		public string Service;
		public string VirtualService;
		public string VirtualServiceUser;
		/// <summary>Of a component: its ServiceComponent, ServiceComponentInstance, VirtualServiceComponent and VirtualServiceComponentUser classes.</summary>
		public string Component;
		public string Instance;
		public string VirtualComponent;
		public string VirtualComponentUser;
	}

	/// <summary>
	/// A resource: a server registered into a pool for a service (with the service's
	/// components it runs, their instances and configs, and its quotas), or a delegate
	/// of one handed to another organization's pool (Root is then the registered one).
	/// </summary>
	public class ResourceRecord
	{
		public ResourceData Data;
		public ServiceInfo Service;
		public SystemServerData Server;
		public ArrayList Components = new ArrayList();
		public ArrayList Instances = new ArrayList();
		public Hashtable Configs = new Hashtable();
		public ArrayList Quotas = new ArrayList();
		public ResourceRecord Parent;
		public ResourceRecord Child;

		/// <summary>The registered resource this one is (or was delegated from).</summary>
		public ResourceRecord Root
		{
			get { return Parent == null ? this : Parent.Root; }
		}
	}

	/// <summary>
	/// A capacity: quotas of a quota group that a pool (Data.poolId) bought from another
	/// (Data.debitPoolId).
	/// </summary>
	public class CapacityRecord
	{
		public CapacityData Data;
		public ArrayList Quotas = new ArrayList();
	}

	/// <summary>An IP scope and its addresses (IPAddressData, in the order of the range).</summary>
	public class ScopeRecord
	{
		public ScopeData Data;
		public ArrayList IPs = new ArrayList();
	}

	/// <summary>
	/// An amount a statistic counted for an organization (or a server) in the
	/// collection interval that ended at Time; Bandwidth marks the traffic figures
	/// of a site's virtual services.
	/// </summary>
	public class StatisticSample
	{
		public OURecord OU;
		public string Server;
		public string Name;
		public bool Bandwidth;
		public DateTime Time;
		public double Value;
	}

	/// <summary>An export of a site or of users, and the organization that made it.</summary>
	public class ExportRecord
	{
		public ExportImportData Data;
		public OURecord Owner;
	}

	/// <summary>
	/// The engine's records. Every call runs under the store's lock.
	/// </summary>
	public class Store
	{
		public ArrayList OUs = new ArrayList();
		public ArrayList Users = new ArrayList();
		public ArrayList Plans = new ArrayList();
		public ArrayList ActionLog = new ArrayList();
		public ArrayList Catalogue = new ArrayList();
		public ArrayList Servers = new ArrayList();
		public ArrayList Pools = new ArrayList();
		public Hashtable GlobalConfig = new Hashtable();
		public ArrayList QuotaGroups = new ArrayList();
		public Hashtable Classes = new Hashtable();
		public Hashtable ServiceClasses = new Hashtable();
		public ArrayList Resources = new ArrayList();
		public ArrayList Capacities = new ArrayList();
		public ArrayList Scopes = new ArrayList();
		public ArrayList MonitorLogs = new ArrayList();
		public ArrayList Statistics = new ArrayList();
		public DateTime LastCollection = DateTime.Now;
		public ArrayList Exports = new ArrayList();
		public OURecord Isp;
		private int m_NextId = 1;
		private int m_NextServiceId = 1;

		public int NextId()
		{
			return m_NextId++;
		}

		/// <summary>
		/// The catalogue's services are numbered on their own, from 1 in the catalogue's order, as the
		/// engine's table of services is (an appliance's site pages name Web Hosting, the first, as service 1).
		/// </summary>
		public int NextServiceId()
		{
			return m_NextServiceId++;
		}

		public static string Encrypt(string password)
		{
			return Util.SimpleEncrypt(password == null ? "" : password, Util.USERPWD_KEY);
		}

		public OURecord FindOU(string name)
		{
			foreach (OURecord ou in OUs)
			{
				if (String.Compare(ou.Data.Name, name, true) == 0
					|| (ou.Data.ShortName != null && String.Compare(ou.Data.ShortName, name, true) == 0))
					return ou;
			}
			return null;
		}

		public OURecord FindOU(int id)
		{
			foreach (OURecord ou in OUs)
			{
				if (ou.ID == id)
					return ou;
			}
			return null;
		}

		public UserRecord FindUser(string name)
		{
			foreach (UserRecord user in Users)
			{
				if (String.Compare(user.Data.UserName, name, true) == 0)
					return user;
			}
			return null;
		}

		public UserRecord FindUser(int id)
		{
			foreach (UserRecord user in Users)
			{
				if (user.ID == id)
					return user;
			}
			return null;
		}

		public UserRecord AdminOf(OURecord ou)
		{
			foreach (UserRecord user in Users)
			{
				if (user.OU == ou && String.Compare(user.Data.UserName, ou.Data.AdminUserName, true) == 0)
					return user;
			}
			return null;
		}

		public ServiceInfo FindService(ServiceKey key)
		{
			foreach (ServiceInfo service in Catalogue)
			{
				if ((key.ID != 0 && service.ServiceID.ID == key.ID)
					|| (key.ID == 0 && String.Compare(service.Name, key.Name, true) == 0))
					return service;
			}
			return null;
		}

		public SystemServerData FindServer(string name)
		{
			foreach (SystemServerData server in Servers)
			{
				if (String.Compare(server.Name, name, true) == 0)
					return server;
			}
			return null;
		}

		/// <summary>The pool of that name that the role (an organization's id) owns.</summary>
		public PoolData FindPool(string name, int roleId)
		{
			foreach (PoolData pool in Pools)
			{
				if (pool.roleId == roleId && String.Compare(pool.name, name, true) == 0)
					return pool;
			}
			return null;
		}

		/// <summary>A catalogue component as an organization holds it, with these quotas.</summary>
		internal static ResellerServiceComponentData ResellerComponent(ServiceComponentData component, QuotaData[] quotas)
		{
			ResellerServiceComponentData data = new ResellerServiceComponentData();
			data.ServiceComponentID = component.ServiceComponentID;
			data.ComponentID = component.ComponentID;
			data.ComponentName = component.ComponentName;
			data.ComponentVersion = component.ComponentVersion;
			data.DisplayName = component.DisplayName;
			data.IsMandatory = component.IsMandatory;
			data.Quotas = quotas;
			return data;
		}

		/// <summary>
		/// The ISP holds every service of the catalogue with all its components, as a
		/// reseller holds the services sold to it (the pages of the ISP's sites read
		/// them as the working organization's).
		/// </summary>
		private static ResellerServiceInfo IspService(ServiceInfo service)
		{
			ResellerServiceInfo info = new ResellerServiceInfo();
			info.ServiceID = service.ServiceID;
			info.Name = service.Name;
			info.Service = service.Service;
			info.Quotas = new QuotaData[0];
			ArrayList components = new ArrayList();
			foreach (ServiceComponentData component in service.ServiceComponents)
			{
				ResellerServiceComponentData data = ResellerComponent(component, new QuotaData[0]);
				data.config = component.config;
				components.Add(data);
			}
			info.ServiceComponents = (ResellerServiceComponentData[]) components.ToArray(typeof(ResellerServiceComponentData));
			return info;
		}

		/// <summary>The quota types of a group that the ids name, in their order (ids the group lacks are skipped).</summary>
		public QuotaTypeData[] QuotaTypesOf(string groupId, string[] ids)
		{
			ArrayList types = new ArrayList();
			QuotaGroupDetails group = FindQuotaGroup(groupId);
			foreach (string id in ids)
			{
				foreach (QuotaTypeData type in group == null ? new QuotaTypeData[0] : group.quotaTypes)
				{
					if (String.Compare(type.id, id, true) == 0)
						types.Add(type);
				}
			}
			return (QuotaTypeData[]) types.ToArray(typeof(QuotaTypeData));
		}

		/// <summary>The ids of a catalogue component's quota types.</summary>
		public static string[] QuotaTypeIds(ServiceComponentData component)
		{
			string[] ids = new string[component.QuotaTypes == null ? 0 : component.QuotaTypes.Length];
			for (int i = 0; i < ids.Length; i++)
				ids[i] = component.QuotaTypes[i].id;
			return ids;
		}

		public QuotaGroupDetails FindQuotaGroup(string id)
		{
			foreach (QuotaGroupDetails group in QuotaGroups)
			{
				if (id != null && String.Compare(group.quotaGroup.id, id, true) == 0)
					return group;
			}
			return null;
		}

		/// <summary>
		/// Registers a server into a pool for a service: a new resource running the given
		/// components (each with its config, an empty one where none is given, and an
		/// instance on the server) with the given quotas, each completed from the quota
		/// group's types; a quota type of the service that is not given is unlimited.
		/// </summary>
		public ResourceRecord AddResource(string name, SystemServerData server, PoolData pool, ServiceInfo service,
			ServiceComponentData[] components, EDictionary[] configs, QuotaData[] quotas)
		{
			ResourceRecord resource = new ResourceRecord();
			resource.Server = server;
			resource.Service = service;
			ResourceData data = new ResourceData();
			data.id = NextId();
			data.name = name;
			data.config = new EDictionary();
			data.poolId = pool.id;
			data.poolData = pool;
			data.numAllocations = 0;
			QuotaGroupDetails group = service.QuotaGroups.Length == 0 ? null : service.QuotaGroups[0];
			if (group != null)
			{
				data.quotaGroupId = group.quotaGroup.id;
				data.quotaGroupData = group.quotaGroup;
			}
			data.resourceTypeId = 1;
			data.resourceTypeData.id = 1;
			data.resourceTypeData.name = "Server";
			data.resourceTypeData.isDelegatable = true;
			data.resourceTypeData.isSystem = false;
			data.rootId = data.id;
			resource.Data = data;
			for (int i = 0; i < components.Length; i++)
			{
				ServiceComponentData component = components[i];
				resource.Components.Add(component);
				resource.Configs[component.ServiceComponentID.ID] = configs != null && i < configs.Length && configs[i] != null ? configs[i] : new EDictionary();
				ServiceComponentInstanceData instance = new ServiceComponentInstanceData();
				instance.ServiceComponentInstanceID = new ServiceComponentInstanceKey(NextId());
				instance.ServiceComponentID = component.ServiceComponentID;
				instance.DisplayName = component.DisplayName;
				instance.DisplayVersion = component.Version;
				instance.ServerName = server.Name;
				PluginClasses classes = (PluginClasses) Classes[component.ServiceComponentID.ID];
				instance.IsStartable = classes != null && classes.Instance != null;
				instance.Status = true;
				resource.Instances.Add(instance);
			}
			if (group != null)
			{
				foreach (QuotaTypeData type in group.quotaTypes)
				{
					QuotaData quota = null;
					foreach (QuotaData given in quotas == null ? new QuotaData[0] : quotas)
					{
						if (given != null && String.Compare(given.quotaTypeId, type.id, true) == 0)
							quota = given;
					}
					if (quota == null)
					{
						quota = new QuotaData();
						quota.isFinite = false;
					}
					quota.id = NextId();
					quota.quotaGroupId = group.quotaGroup.id;
					quota.quotaTypeId = type.id;
					quota.quotaTypeData = type;
					if (quota.limit == QuotaData.QUOTA_INFINITY_LIMIT)
						quota.isFinite = false;
					if (!quota.isFinite)
						quota.limit = QuotaData.QUOTA_INFINITY_LIMIT;
					// the enforcement limit of a finite limit (its limit unless another is given); an unlimited quota has none
					if (!quota.isFinite)
						quota.real_limit = null;
					else if (quota.real_limit == null)
						quota.real_limit = quota.limit;
					resource.Quotas.Add(quota);
				}
			}
			Resources.Add(resource);
			return resource;
		}

		private static string Attribute(XmlElement element, string name)
		{
			string value = element.GetAttribute(name);
			return value == "" ? null : value;
		}

		private static string[] Split(string list)
		{
			ArrayList items = new ArrayList();
			if (list != null)
			{
				foreach (string item in list.Split(','))
				{
					if (item.Trim() != "")
						items.Add(item.Trim());
				}
			}
			return (string[]) items.ToArray(typeof(string));
		}

		/// <summary>Adds an organization's record, giving it its key.</summary>
		public OURecord AddOU(string type, OURecord parent, OUData data)
		{
			OURecord ou = new OURecord();
			ou.ID = NextId();
			ou.Type = type;
			ou.Parent = parent;
			ou.Data = data;
			data.OUID = new OUKey(ou.ID);
			data.OUID.Name = data.Name;
			if (parent != null)
				data.ParentOUID = parent.Data.OUID;
			data.RoleID = ou.ID;
			OUs.Add(ou);
			return ou;
		}

		/// <summary>Adds a user's record: the password is kept encrypted.</summary>
		public UserRecord AddUser(OURecord ou, UserData data)
		{
			UserRecord user = new UserRecord();
			user.ID = NextId();
			user.OU = ou;
			user.Data = data;
			data.UserID = new UserKey(user.ID);
			data.UserID.Name = data.UserName;
			data.OUID = ou.Data.OUID;
			data.OUName = ou.Data.Name;
			data.EPassword = Encrypt(data.Password);
			data.Password = null;
			// a user without an e-mail address holds an empty one, as the pages that mail users expect
			if (data.Email == null)
				data.Email = "";
			Users.Add(user);
			return user;
		}

		public static Store Load(string file)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			Store store = new Store();

			XmlElement isp = (XmlElement) doc.DocumentElement.SelectSingleNode("isp");
			ResellerData ispData = new ResellerData();
			ispData.Name = isp.GetAttribute("name");
			ispData.ShortName = ispData.Name;
			ispData.DisplayName = isp.GetAttribute("displayname");
			ispData.ContactName = isp.GetAttribute("contactname");
			ispData.ContactEmail = isp.GetAttribute("contactemail");
			ispData.EnableServices = true;
			ispData.AdministrativeAccess = true;
			ispData.EnableSubResellers = true;
			store.Isp = store.AddOU(OURecord.ISP, null, ispData);
			foreach (XmlElement admin in isp.SelectNodes("admin"))
			{
				UserData data = new UserData();
				data.UserName = admin.GetAttribute("username");
				data.Password = admin.GetAttribute("password");
				data.FullName = admin.GetAttribute("fullname");
				data.Email = admin.GetAttribute("email");
				data.IsAdmin = true;
				data.Enabled = true;
				data.Role = UserRole.Admin;
				UserRecord user = store.AddUser(store.Isp, data);
				foreach (string role in admin.GetAttribute("roles").Split(','))
				{
					if (role.Trim() != "")
						user.Roles |= (SecondaryLoginRole) Enum.Parse(typeof(SecondaryLoginRole), role.Trim(), true);
				}
				if (ispData.AdminUserName == null)
					ispData.AdminUserName = data.UserName;
			}

			// the ISP's branding files as the installer gives them (name and text)
			foreach (XmlElement branding in isp.SelectNodes("branding"))
			{
				BrandingFile blob = new BrandingFile();
				blob.Config = new EDictionary();
				blob.Config["value"] = branding.GetAttribute("name");
				blob.Config["enable"] = 1;
				blob.Contents = System.Text.Encoding.UTF8.GetBytes(branding.InnerText);
				store.Isp.Blobs[branding.GetAttribute("type")] = blob;
			}

			foreach (XmlElement server in doc.DocumentElement.SelectNodes("server"))
			{
				SystemServerData data = new SystemServerData();
				data.SystemServerID = new SystemServerKey(store.NextId());
				data.Name = server.GetAttribute("name");
				data.ExternalName = server.GetAttribute("externalname");
				data.Type = server.GetAttribute("type");
				data.IsEnabled = true;
				store.Servers.Add(data);
			}

			foreach (XmlElement pool in doc.DocumentElement.SelectNodes("pool"))
			{
				PoolData data = new PoolData();
				data.id = store.NextId();
				data.name = pool.GetAttribute("name");
				data.description = pool.GetAttribute("description");
				data.isDefault = pool.GetAttribute("default") == "true";
				data.roleId = store.Isp.ID;
				store.Pools.Add(data);
			}

			// the ISP's IP scopes, with their addresses (the subnet's own and broadcast addresses left out)
			foreach (XmlElement scope in doc.DocumentElement.SelectNodes("scope"))
			{
				ScopeRecord record = new ScopeRecord();
				record.Data = new ScopeData();
				record.Data.ID = store.NextId();
				record.Data.Name = scope.GetAttribute("name");
				record.Data.Description = scope.GetAttribute("description");
				record.Data.StartIPAddress = scope.GetAttribute("start");
				record.Data.EndIPAddress = scope.GetAttribute("end");
				record.Data.SubnetMaskIPAddress = scope.GetAttribute("mask");
				store.Scopes.Add(record);
				EngineCalls.AddRange(record, EngineCalls.HostOrder(record.Data.StartIPAddress), EngineCalls.HostOrder(record.Data.EndIPAddress), false);
			}

			foreach (XmlElement group in doc.DocumentElement.SelectNodes("quotagroup"))
			{
				QuotaGroupData data = new QuotaGroupData();
				data.id = group.GetAttribute("id");
				data.name = group.GetAttribute("name");
				data.description = group.GetAttribute("description");
				data.allowOversell = group.GetAttribute("oversell") == "true";
				ArrayList types = new ArrayList();
				foreach (XmlElement type in group.SelectNodes("quotatype"))
				{
					QuotaTypeData t = new QuotaTypeData();
					t.id = type.GetAttribute("id");
					t.name = type.GetAttribute("name");
					t.description = type.GetAttribute("description");
					t.units = type.GetAttribute("units");
					types.Add(t);
				}
				store.QuotaGroups.Add(new QuotaGroupDetails(data, (QuotaTypeData[]) types.ToArray(typeof(QuotaTypeData))));
			}

			foreach (XmlElement service in doc.DocumentElement.SelectNodes("service"))
			{
				ServiceInfo info = new ServiceInfo();
				ServiceData data = new ServiceData();
				data.ServiceID = new ServiceKey(store.NextServiceId());
				data.ServiceID.Name = service.GetAttribute("name");
				data.Name = service.GetAttribute("name");
				data.Version = service.GetAttribute("version");
				data.DisplayName = service.GetAttribute("displayname");
				data.ServiceName = data.Name;
				data.ServiceVersion = data.Version;
				data.ServiceDisplayName = data.DisplayName;
				data.ServiceStatus = true;
				data.config = new EDictionary();
				PluginClasses serviceClasses = new PluginClasses();
				serviceClasses.Service = Attribute(service, "service");
				serviceClasses.VirtualService = Attribute(service, "vs");
				serviceClasses.VirtualServiceUser = Attribute(service, "vsu");
				store.ServiceClasses[data.ServiceID.ID] = serviceClasses;
				string quotaGroup = Attribute(service, "quotagroup");
				ArrayList quotaTypes = new ArrayList(Split(Attribute(service, "quotatypes")));
				ArrayList components = new ArrayList();
				foreach (XmlElement component in service.SelectNodes("component"))
				{
					ServiceComponentData c = new ServiceComponentData();
					c.ServiceComponentID = new ServiceComponentKey(store.NextId());
					c.ComponentName = c.Name = component.GetAttribute("name");
					c.ComponentVersion = c.Version = component.GetAttribute("version");
					c.ComponentID = new ServiceComponentID(c.ComponentName, c.ComponentVersion);
					c.ComponentID.ID = c.ServiceComponentID.ID;
					c.DisplayName = component.GetAttribute("displayname");
					c.IsMandatory = component.GetAttribute("mandatory") == "true";
					c.config = new EDictionary();
					c.QuotaGroupID = quotaGroup;
					c.QuotaTypes = store.QuotaTypesOf(quotaGroup, Split(Attribute(component, "quotatypes")));
					quotaTypes.AddRange(QuotaTypeIds(c));
					PluginClasses classes = new PluginClasses();
					classes.Component = Attribute(component, "component");
					classes.Instance = Attribute(component, "instance");
					classes.VirtualComponent = Attribute(component, "vsc");
					classes.VirtualComponentUser = Attribute(component, "vscu");
					store.Classes[c.ServiceComponentID.ID] = classes;
					components.Add(c);
				}
				info.ServiceID = data.ServiceID;
				info.Name = data.Name;
				info.Service = data;
				info.ServiceComponents = (ServiceComponentData[]) components.ToArray(typeof(ServiceComponentData));
				info.QuotaGroups = new QuotaGroupDetails[0];
				QuotaGroupDetails group = store.FindQuotaGroup(quotaGroup);
				if (group != null)
				{
					ArrayList types = new ArrayList();
					foreach (QuotaTypeData type in group.quotaTypes)
					{
						if (quotaTypes.Contains(type.id))
							types.Add(type);
					}
					info.QuotaGroups = new QuotaGroupDetails[] { new QuotaGroupDetails(group.quotaGroup, (QuotaTypeData[]) types.ToArray(typeof(QuotaTypeData))) };
				}
				store.Catalogue.Add(info);
				store.Isp.Services.Add(IspService(info));
			}

			foreach (XmlElement resource in doc.DocumentElement.SelectNodes("resource"))
			{
				SystemServerData server = store.FindServer(resource.GetAttribute("server"));
				PoolData pool = store.FindPool(resource.GetAttribute("pool"), store.Isp.ID);
				ServiceKey serviceKey = new ServiceKey();
				serviceKey.Name = resource.GetAttribute("service");
				ServiceInfo service = store.FindService(serviceKey);
				ArrayList quotas = new ArrayList();
				foreach (XmlElement quota in resource.SelectNodes("quota"))
				{
					QuotaData q = new QuotaData();
					q.quotaTypeId = quota.GetAttribute("type");
					q.isFinite = quota.GetAttribute("limit") != "unlimited";
					if (q.isFinite)
						q.limit = Double.Parse(quota.GetAttribute("limit"), System.Globalization.CultureInfo.InvariantCulture);
					quotas.Add(q);
				}
				// warned at 80% used, as the register-server wizard proposes
				store.AddResource(server.Name, server, pool, service, service.ServiceComponents, null,
					(QuotaData[]) quotas.ToArray(typeof(QuotaData))).Data.warningLevel = 80;
			}

			foreach (XmlElement template in doc.DocumentElement.SelectNodes("emailtemplates/template"))
			{
				EmailTemplateData data = new EmailTemplateData();
				data.EmailTemplateID = new EmailTemplateKey(store.NextId());
				data.OUID = store.Isp.Data.OUID;
				data.Name = template.GetAttribute("name");
				data.DisplayName = template.GetAttribute("displayname");
				data.Description = template.GetAttribute("description");
				data.Type = template.GetAttribute("for") == "site" ? EngineCalls.SITE_TEMPLATE : EngineCalls.PROVIDER_TEMPLATE;
				data.FromAddress = ((XmlElement) template.ParentNode).GetAttribute("from");
				data.Subject = template.SelectSingleNode("subject").InnerText.Trim();
				data.Data = template.SelectSingleNode("body").InnerText.Trim();
				store.Isp.EmailTemplates.Add(data);
			}
			return store;
		}
	}
}
