// Part of the stand-in for the provisioning engine: export and import of sites and users. An export writes
// the records (site.xml or user.xml, by MinonexFormatter) into <location>/<name>/ and has each plug-in export
// its data there (unless only the configuration is asked for); it is listed with its location. An import
// reads them back: a site or user that is gone is made again (with its services provisioned) and the
// plug-ins import their data; one that still exists gets the exported configuration back.
using System;
using System.Collections;
using System.IO;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;

namespace Minonex.ProvEngine.WWP
{
	public partial class EngineCalls
	{
		private const string SITE_EXPORT = "Site";
		private const string USER_EXPORT = "User";

		private static string Folder(string location, string name)
		{
			if (location == null || location.Trim() == "")
				throw new ValidationRequiredButEmptyException();
			return Path.Combine(location, name);
		}

		/// <summary>Records an export (one per name, type and location: a new one replaces the old).</summary>
		private void AddExport(string name, string type, string description, string location)
		{
			foreach (ExportRecord old in new ArrayList(store.Exports))
			{
				if (String.Compare(old.Data.OUName, name, true) == 0 && old.Data.Type == type && old.Data.Location == location)
					store.Exports.Remove(old);
			}
			ExportRecord record = new ExportRecord();
			record.Data = new ExportImportData();
			record.Data.ID = new ExportImportKey(store.NextId());
			record.Data.OUName = name;
			record.Data.Type = type;
			record.Data.Description = description;
			record.Data.Location = location;
			record.Data.DateTimeOfExport = DateTime.Now;
			record.Owner = caller.OU;
			store.Exports.Add(record);
		}

		/// <summary>The exports made by the caller's organization or one under it that match the search (Type "Site" or "User").</summary>
		public ExportList GetExportList(SearchObject search)
		{
			RequireAdmin();
			ArrayList found = new ArrayList();
			foreach (ExportRecord record in store.Exports)
			{
				if (store.OUs.Contains(record.Owner) && record.Owner.IsWithin(caller.OU))
					found.Add(record.Data);
			}
			Query query = Query.Run(found, search, null);
			ExportList list = new ExportList();
			list.entries = (ExportImportData[]) query.Page.ToArray(typeof(ExportImportData));
			list.totalCount = query.Total;
			return list;
		}

		/// <summary>Whether a service is part of an export or import, and whether only its configuration is.</summary>
		private static bool Chosen(string service, bool all, SiteServiceOptions[] options, out bool configOnly)
		{
			configOnly = false;
			if (options == null)
				return all;
			foreach (SiteServiceOptions option in options)
			{
				if (option.ServiceName == null || String.Compare(option.ServiceName, service, true) == 0)
				{
					configOnly = option.ConfigOnly;
					return true;
				}
			}
			return all;
		}

		/// <summary>Has each plug-in of the chosen services export (or import) its data for the site.</summary>
		private void SitePluginData(OURecord site, ExportImportOptionsSite option, string folder, bool import)
		{
			SitePlugins plugins = LoadSite(site);
			foreach (VirtualServiceInfo info in site.Services)
			{
				bool configOnly;
				if (!Chosen(info.Name, option.WithAllServices, option.SvcOptions, out configOnly) || configOnly)
					continue;
				ArrayList targets = new ArrayList();
				if (plugins.Services[info] is VirtualService)
					targets.Add(plugins.Services[info]);
				foreach (VirtualServiceComponentData data in info.VirtualServiceComponents)
				{
					if (plugins.Components[data] != null)
						targets.Add(plugins.Components[data]);
				}
				foreach (object plugin in targets)
				{
					VirtualService vs = plugin as VirtualService;
					VirtualServiceComponent vsc = plugin as VirtualServiceComponent;
					string name = vs != null ? info.Name : vsc.Data.ComponentName;
					PluginStep((import ? "Import " : "Export ") + name + On(site), delegate
					{
						if (vs != null && import)
							vs.Import(folder);
						else if (vs != null)
							vs.Export(folder);
						else if (import)
							vsc.Import(folder);
						else
							vsc.Export(folder);
						return null;
					});
				}
			}
		}

		/// <summary>
		/// Exports each site: its records (the site, its administrator, its chosen
		/// services and, with WithAllUsers, its users) and its plug-ins' data.
		/// </summary>
		public void ExportSites(ExportImportOptionsSite[] exportimportoptions)
		{
			RequireProvider();
			foreach (ExportImportOptionsSite option in exportimportoptions)
			{
				OURecord site = Resolve(new OUKey(option.SiteName), OURecord.SITE);
				string folder = Folder(option.SiteFolderLocation, option.SiteName);
				Directory.CreateDirectory(folder);
				ArrayList services = new ArrayList();
				foreach (VirtualServiceInfo info in site.Services)
				{
					bool configOnly;
					if (Chosen(info.Name, option.WithAllServices, option.SvcOptions, out configOnly))
						services.Add(info);
				}
				SiteInfo exported = new SiteInfo();
				exported.Site = (SiteData) site.Data;
				exported.Services = (VirtualServiceInfo[]) services.ToArray(typeof(VirtualServiceInfo));
				Hashtable records = new Hashtable();
				records["Site"] = exported;
				records["Admin"] = store.AdminOf(site).Data;
				ArrayList users = new ArrayList();
				foreach (UserRecord user in store.Users)
				{
					if (option.WithAllUsers && user.OU == site && user != store.AdminOf(site))
						users.Add(UserInfoOf(user));
				}
				records["Users"] = users;
				File.WriteAllText(Path.Combine(folder, "site.xml"), MinonexFormatter.Serialize(records));
				SitePluginData(site, option, folder, false);
				AddExport(option.SiteName, SITE_EXPORT, option.Description, option.SiteFolderLocation);
			}
		}

		/// <summary>A service of an export as a new one to provision: without its keys and placement.</summary>
		private static VirtualServiceInfo Fresh(VirtualServiceInfo exported)
		{
			exported.VirtualService.VirtualServiceID = null;
			foreach (VirtualServiceComponentData data in exported.VirtualServiceComponents)
			{
				data.VirtualServiceComponentID = null;
				data.ResourceID = 0;
			}
			return exported;
		}

		/// <summary>
		/// Imports each site from its export: one that is gone is made again under the
		/// caller (its administrator, services and, with WithAllUsers, users as they were);
		/// one that exists gets its services' exported configuration back. Then the
		/// plug-ins import their data.
		/// </summary>
		public void ImportSites(ExportImportOptionsSite[] exportimportoptions)
		{
			RequireProvider();
			foreach (ExportImportOptionsSite option in exportimportoptions)
			{
				string folder = Folder(option.SiteFolderLocation, option.SiteName);
				Hashtable records = (Hashtable) MinonexFormatter.Deserialize(File.ReadAllText(Path.Combine(folder, "site.xml")));
				SiteInfo exported = (SiteInfo) records["Site"];
				OURecord site = store.FindOU(exported.Site.Name);
				if (site != null)
				{
					site = Resolve(site.Data.OUID, OURecord.SITE);
					ArrayList services = new ArrayList();
					foreach (VirtualServiceInfo info in exported.Services)
					{
						bool configOnly;
						if (Chosen(info.Name, option.WithAllServices, option.SvcOptions, out configOnly) && SiteService(site, info.ServiceID) != null)
							services.Add(info);
					}
					if (services.Count > 0)
						SiteUpdateServices(site.Data.OUID, (VirtualServiceInfo[]) services.ToArray(typeof(VirtualServiceInfo)));
				}
				else
				{
					site = ImportSite(exported, (UserData) records["Admin"], option);
					if (option.WithAllUsers)
					{
						foreach (UserInfo user in (ArrayList) records["Users"])
						{
							if (store.FindUser(user.User.UserName) == null)
								ImportUser(site, user);
						}
					}
				}
				SitePluginData(site, option, folder, true);
			}
		}

		/// <summary>Makes an exported site again under the caller, with its administrator's password as it was.</summary>
		private OURecord ImportSite(SiteInfo exported, UserData admin, ExportImportOptionsSite option)
		{
			SiteData data = exported.Site;
			CheckNewOrganization(data);
			if (store.FindUser(admin.UserName) != null)
				throw new DuplicateUserNameException();
			data.IsSuspended = false;
			OURecord site = store.AddOU(OURecord.SITE, caller.OU, data);
			string password = admin.EPassword;
			AddAdmin(site, admin);
			admin.EPassword = password;
			foreach (VirtualServiceInfo info in exported.Services)
			{
				bool configOnly;
				if (Chosen(info.Name, option.WithAllServices, option.SvcOptions, out configOnly))
					site.Services.Add(Fresh(info));
			}
			try
			{
				AddServices(site, new ArrayList(site.Services));
			}
			catch (Exception)
			{
				Remove(site);
				throw;
			}
			return site;
		}

		/// <summary>Makes an exported user of a site again, with its password and the services it had there.</summary>
		private UserRecord ImportUser(OURecord site, UserInfo exported)
		{
			UserData data = exported.User;
			string password = data.EPassword;
			data.IsAdmin = false;
			data.Role = UserRole.User;
			UserRecord user = AddPerson(site, data);
			data.EPassword = password;
			if (exported.Services != null && exported.Services.Length > 0)
			{
				foreach (VirtualServiceUserInfo info in exported.Services)
				{
					info.User.VirtualServiceUserID = null;
					info.User.VirtualServiceID = null;
					foreach (VirtualServiceComponentUserData component in info.Components == null ? new VirtualServiceComponentUserData[0] : info.Components)
						component.VirtualServiceComponentID = null;
				}
				UserAddServices(data.UserID, exported.Services);
			}
			return user;
		}

		/// <summary>The site whose users an export or import of users is about: the caller's own, or the user's for a provider.</summary>
		private UserRecord ExportedUser(string name)
		{
			UserRecord user = store.FindUser(name);
			if (user == null || user.Data.IsAdmin)
				throw new DBNoMatchException();
			return ResolveUser(user.Data.UserID);
		}

		/// <summary>Exports each user: its records (user.xml) and its plug-ins' data.</summary>
		public void ExportUsers(ExportImportOptionsUser[] exportimportoptions)
		{
			RequireAdmin();
			foreach (ExportImportOptionsUser option in exportimportoptions)
			{
				UserRecord user = ExportedUser(option.UserName);
				string folder = Folder(option.UserFolderLocation, user.Data.UserName);
				Directory.CreateDirectory(folder);
				File.WriteAllText(Path.Combine(folder, "user.xml"), MinonexFormatter.Serialize(UserInfoOf(user)));
				UserPluginData(user, option, folder, false);
				AddExport(user.Data.UserName, USER_EXPORT, option.Description, option.UserFolderLocation);
			}
		}

		/// <summary>
		/// Imports each user of the caller's site from its export: one that is gone is
		/// made again with its services; one that exists gets its services' configuration
		/// back. Then its plug-ins import their data.
		/// </summary>
		public void ImportUsersFromBackup(ExportImportOptionsUser[] exportimportoptions)
		{
			RequireAdmin();
			foreach (ExportImportOptionsUser option in exportimportoptions)
			{
				string folder = Folder(option.UserFolderLocation, option.UserName);
				UserInfo exported = (UserInfo) MinonexFormatter.Deserialize(File.ReadAllText(Path.Combine(folder, "user.xml")));
				UserRecord user = store.FindUser(exported.User.UserName);
				if (user != null)
				{
					user = ExportedUser(exported.User.UserName);
					ArrayList services = new ArrayList();
					foreach (VirtualServiceUserInfo info in exported.Services)
					{
						foreach (VirtualServiceUserInfo own in user.Services)
						{
							if (own.User.VirtualServiceUserID.Equals(info.User.VirtualServiceUserID))
								services.Add(info);
						}
					}
					UserUpdateServices(user.Data.UserID, (VirtualServiceUserInfo[]) services.ToArray(typeof(VirtualServiceUserInfo)));
				}
				else
				{
					if (caller.OU.Type != OURecord.SITE)
						throw new CannotAccessServicesException();
					user = ImportUser(caller.OU, exported);
				}
				UserPluginData(user, option, folder, true);
			}
		}

		/// <summary>Has each of the user's plug-ins export (or import) its data.</summary>
		private void UserPluginData(UserRecord user, ExportImportOptionsUser option, string folder, bool import)
		{
			SitePlugins plugins = LoadSite(user.OU);
			foreach (VirtualServiceUserInfo info in user.Services)
			{
				bool configOnly = false;
				bool chosen = option.WithAllServices;
				foreach (UserServiceOptions service in option.SvcOptions == null ? new UserServiceOptions[0] : option.SvcOptions)
				{
					if (service.ServiceName == null || String.Compare(service.ServiceName, info.Name, true) == 0)
					{
						chosen = true;
						configOnly = service.ConfigOnly;
					}
				}
				if (!chosen || configOnly)
					continue;
				LoadedUser loaded = LoadUser(plugins, SiteServiceObject(plugins, info.User.VirtualServiceID), user, info);
				ArrayList targets = new ArrayList();
				if (loaded.User is VirtualServiceUser)
					targets.Add(loaded.User);
				foreach (VirtualServiceComponentUserData data in info.Components)
				{
					if (loaded.Components[data] != null)
						targets.Add(loaded.Components[data]);
				}
				foreach (object plugin in targets)
				{
					VirtualServiceUser vsu = plugin as VirtualServiceUser;
					VirtualServiceComponentUser vscu = plugin as VirtualServiceComponentUser;
					string name = (vsu != null ? info.Name : vscu.Data.ComponentName) + " of " + user.Data.UserName;
					PluginStep((import ? "Import " : "Export ") + name, delegate
					{
						if (vsu != null && import)
							vsu.Import(folder);
						else if (vsu != null)
							vsu.Export(folder);
						else if (import)
							vscu.Import(folder);
						else
							vscu.Export(folder);
						return null;
					});
				}
			}
		}
	}
}
