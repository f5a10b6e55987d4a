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
		public OURecord Isp;
		private int m_NextId = 1;

		public int NextId()
		{
			return m_NextId++;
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

			foreach (XmlElement server in doc.DocumentElement.SelectNodes("server"))
			{
				SystemServerData data = new SystemServerData();
				data.SystemServerID = new SystemServerKey(store.NextId());
				data.Name = server.GetAttribute("name");
				data.ExternalName = server.GetAttribute("externalname");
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

			foreach (XmlElement service in doc.DocumentElement.SelectNodes("service"))
			{
				ServiceInfo info = new ServiceInfo();
				ServiceData data = new ServiceData();
				data.ServiceID = new ServiceKey(store.NextId());
				data.ServiceID.Name = service.GetAttribute("name");
				data.Name = service.GetAttribute("name");
				data.Version = service.GetAttribute("version");
				data.DisplayName = service.GetAttribute("displayname");
				data.ServiceStatus = true;
				data.config = new EDictionary();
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
					components.Add(c);
				}
				info.ServiceID = data.ServiceID;
				info.Name = data.Name;
				info.Service = data;
				info.ServiceComponents = (ServiceComponentData[]) components.ToArray(typeof(ServiceComponentData));
				info.QuotaGroups = new QuotaGroupDetails[0];
				store.Catalogue.Add(info);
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
