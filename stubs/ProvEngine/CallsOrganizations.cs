// Part of the stand-in for the provisioning engine: sites and resellers, each visible to the organizations
// above it.
using System;
using System.Collections;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.ResourceManager;
using Minonex.WVH;

namespace Minonex.ProvEngine.WWP
{
	public partial class EngineCalls
	{
		/// <summary>The organization a key names, of the given type, if the caller may see it.</summary>
		private OURecord Resolve(OUKey key, string type)
		{
			OURecord ou = null;
			if (key != null && key.ID != 0)
				ou = store.FindOU(key.ID);
			else if (key != null && key.Name != null)
				ou = store.FindOU(key.Name);
			if (ou == null || ou.Type != type || !ou.IsWithin(caller.OU))
				throw new DBNoMatchException();
			return ou;
		}

		/// <summary>The organizations of a type under the caller's, in the order they were added.</summary>
		private ArrayList Below(string type, bool directOnly)
		{
			ArrayList found = new ArrayList();
			foreach (OURecord ou in store.OUs)
			{
				if (ou.Type == type && ou != caller.OU && ou.IsWithin(caller.OU)
					&& (!directOnly || ou.Parent == caller.OU))
					found.Add(ou);
			}
			return found;
		}

		private static object DataOf(object item)
		{
			return ((OURecord) item).Data;
		}

		private void CheckNewOrganization(OUData data)
		{
			if (data == null || data.Name == null || data.Name.Trim() == "")
				throw new ValidationRequiredButEmptyException();
			if (store.FindOU(data.Name) != null || (data.ShortName != null && store.FindOU(data.ShortName) != null))
				throw new DuplicateShortnameException(data.Name);
		}

		private UserRecord AddAdmin(OURecord ou, UserData admin)
		{
			if (admin == null || admin.UserName == null || admin.UserName.Trim() == "")
				throw new ValidationRequiredButEmptyException();
			if (store.FindUser(admin.UserName) != null)
				throw new DuplicateUserNameException();
			admin.IsAdmin = true;
			admin.Enabled = true;
			admin.Role = ou.Type == OURecord.RESELLER ? UserRole.ResAdmin : UserRole.Admin;
			ou.Data.AdminUserName = admin.UserName;
			// an organization's main administrator is its full Administrator, which holds every role
			UserRecord record = AddPerson(ou, admin);
			record.Roles = SecondaryLoginRole.Administrator;
			return record;
		}

		private void Remove(OURecord ou)
		{
			foreach (OURecord child in new ArrayList(store.OUs))
			{
				if (child.Parent == ou)
					Remove(child);
			}
			foreach (UserRecord user in new ArrayList(store.Users))
			{
				if (user.OU == ou)
				{
					store.Users.Remove(user);
					RemoveAccount(user);
					Step("DeleteUser " + user.Data.UserName);
				}
			}
			if (ou.Type == OURecord.SITE)
				RemoveSiteGroups(ou);
			foreach (PlanRecord plan in new ArrayList(store.Plans))
			{
				if (plan.Owner == ou)
					store.Plans.Remove(plan);
			}
			store.OUs.Remove(ou);
			Step("Delete" + ou.Type + " " + ou.Name);
		}

		// ---- sites ----

		private SiteInfo SiteInfoOf(OURecord ou)
		{
			SiteInfo info = new SiteInfo();
			info.Site = (SiteData) ou.Data;
			info.Services = (VirtualServiceInfo[]) ou.Services.ToArray(typeof(VirtualServiceInfo));
			return info;
		}

		public SiteInfo GetSiteInfo(OUKey site)
		{
			if (caller.OU.Type == OURecord.SITE && (site == null || (site.ID == 0 && site.Name == null)))
				return SiteInfoOf(caller.OU);
			return SiteInfoOf(Resolve(site, OURecord.SITE));
		}

		public void AddSite(SiteInfo siteInfo, UserData adminInfo)
		{
			RequireProvider();
			CheckNewOrganization(siteInfo.Site);
			if (adminInfo != null && store.FindUser(adminInfo.UserName) != null)
				throw new DuplicateUserNameException();
			SiteData data = siteInfo.Site;
			if (data.ShortName == null)
				data.ShortName = data.Name;
			data.EnableServices = true;
			data.IsSuspended = false;
			OURecord ou = store.AddOU(OURecord.SITE, caller.OU, data);
			if (siteInfo.Services != null)
				ou.Services.AddRange(siteInfo.Services);
			AddAdmin(ou, adminInfo);
			ProvisionSite(ou);
			Step("AddSite " + data.Name);
		}

		/// <summary>The host's part (CallsServices.cs): provisions a new site's services through their plug-ins.</summary>
		partial void ProvisionSite(OURecord ou);

		/// <summary>The host's part (CallsServices.cs): destroys a site's services through their plug-ins.</summary>
		partial void DestroySite(OURecord ou, bool forced);

		/// <summary>
		/// Takes a new name for an organization; true (and no change) when another
		/// organization already has it.
		/// </summary>
		private bool Rename(OUData stored, OUData data)
		{
			if (data.Name == null || String.Compare(data.Name, stored.Name, true) == 0)
				return false;
			if (store.FindOU(data.Name) != null)
				return true;
			stored.Name = data.Name;
			stored.OUID.Name = data.Name;
			return false;
		}

		/// <summary>The details anyone who may edit an organization may change.</summary>
		private static void CopyDetails(OUData from, OUData to)
		{
			to.DisplayName = from.DisplayName;
			to.ContactName = from.ContactName;
			to.ContactEmail = from.ContactEmail;
			to.ContactPhone = from.ContactPhone;
			to.CustomField1 = from.CustomField1;
			to.CustomField2 = from.CustomField2;
		}

		public void SetSiteData(OUKey site, SiteData data)
		{
			RequireAdmin();
			OURecord ou = caller.OU.Type == OURecord.SITE && caller.OU.Data.OUID.Equals(site) ? caller.OU : Resolve(site, OURecord.SITE);
			SiteData stored = (SiteData) ou.Data;
			if (Rename(stored, data))
				throw new DuplicateShortnameException(data.Name);
			CopyDetails(data, stored);
			if (caller.IsProvider)
			{
				stored.EnableServices = data.EnableServices;
				stored.AdministrativeAccess = data.AdministrativeAccess;
			}
		}

		public void DeleteSite(OUKey site, bool forced)
		{
			RequireProvider();
			OURecord ou = Resolve(site, OURecord.SITE);
			FireTrigger("PreDeleteOrgEvent", ou.Data);
			DestroySite(ou, forced);
			Remove(ou);
			FireTrigger("PostDeleteOrgEvent", ou.Data);
		}

		public void SuspendSiteServices(OUKey site)
		{
			RequireProvider();
			OURecord ou = Resolve(site, OURecord.SITE);
			foreach (VirtualServiceInfo info in ou.Services)
				SetVirtualServiceStatus(ou, info, false);
			ou.Data.IsSuspended = true;
			// the site's services are off until resumed (the ISP's access page shows and sets this flag)
			ou.Data.EnableServices = false;
		}

		public void ResumeSiteServices(OUKey site)
		{
			RequireProvider();
			OURecord ou = Resolve(site, OURecord.SITE);
			foreach (VirtualServiceInfo info in ou.Services)
				SetVirtualServiceStatus(ou, info, true);
			ou.Data.IsSuspended = false;
			ou.Data.EnableServices = true;
		}

		public SiteInfoList GetSiteInfoList(SearchObject search, bool fullDetail)
		{
			Query query = Query.Run(Below(OURecord.SITE, false), search, new Query.RowOf(DataOf));
			SiteInfoList list = new SiteInfoList();
			ArrayList infos = new ArrayList();
			foreach (OURecord ou in query.Page)
				infos.Add(SiteInfoOf(ou));
			list.sites = (SiteInfo[]) infos.ToArray(typeof(SiteInfo));
			list.totalCount = query.Total;
			return list;
		}

		public SiteDataList GetSiteDataList(SearchObject search)
		{
			return SiteDataListOf(Query.Run(Below(OURecord.SITE, true), search, new Query.RowOf(DataOf)));
		}

		public SiteDataList GetGlobalSiteDataList(SearchObject search)
		{
			return SiteDataListOf(Query.Run(Below(OURecord.SITE, false), search, new Query.RowOf(DataOf)));
		}

		private static SiteDataList SiteDataListOf(Query query)
		{
			SiteDataList list = new SiteDataList();
			ArrayList sites = new ArrayList();
			foreach (OURecord ou in query.Page)
				sites.Add(ou.Data);
			list.sites = (SiteData[]) sites.ToArray(typeof(SiteData));
			list.totalCount = query.Total;
			return list;
		}

		/// <summary>
		/// A site's capacity (the caller's own site where none is named): each service it holds with the
		/// service's quotas and its components' (the first of a component's quotas counts its instances).
		/// </summary>
		public CapacityDetails[] GetSiteCapacity(OUKey site, PoolData pool)
		{
			OURecord ou = site == null && caller.OU.Type == OURecord.SITE ? caller.OU : Resolve(site, OURecord.SITE);
			ArrayList result = new ArrayList();
			foreach (ResellerServiceInfo held in SiteCapacity(ou))
			{
				ArrayList quotas = new ArrayList();
				foreach (QuotaData quota in held.Quotas)
					quotas.Add(QuotaExt(quota, null, false));
				ServiceInfo service = store.FindService(held.ServiceID);
				foreach (ResellerServiceComponentData rsc in held.ServiceComponents)
				{
					ServiceComponentData component = null;
					foreach (ServiceComponentData c in service.ServiceComponents)
					{
						if (c.ServiceComponentID.ID == rsc.ServiceComponentID.ID)
							component = c;
					}
					for (int i = 0; i < rsc.Quotas.Length; i++)
						quotas.Add(QuotaExt(rsc.Quotas[i], component, i == 0));
				}
				CapacityDetails details = new CapacityDetails();
				details.CapacityData = new CapacityData();
				details.Service = held.Service;
				details.CapacityQuotas = (QuotaExtData[]) quotas.ToArray(typeof(QuotaExtData));
				result.Add(details);
			}
			return (CapacityDetails[]) result.ToArray(typeof(CapacityDetails));
		}

		private static QuotaExtData QuotaExt(QuotaData quota, ServiceComponentData component, bool instance)
		{
			QuotaExtData ext = new QuotaExtData();
			ext.QuotaData = quota;
			ext.ServiceComponent = component;
			ext.IsInstanceQuota = instance;
			return ext;
		}

		// ---- resellers ----

		private ResellerInfo ResellerInfoOf(OURecord ou)
		{
			ResellerInfo info = new ResellerInfo();
			info.Reseller = (ResellerData) ou.Data;
			info.Services = (ResellerServiceInfo[]) ou.Services.ToArray(typeof(ResellerServiceInfo));
			if (ou.Type == OURecord.ISP)
				info.Services = IspServices();
			return info;
		}

		/// <summary>
		/// The ISP holds every service of the catalogue with all its components, without limits:
		/// what its reseller plans and the resellers it makes can be given.
		/// </summary>
		private ResellerServiceInfo[] IspServices()
		{
			ArrayList services = new ArrayList();
			foreach (ServiceInfo service in store.Catalogue)
			{
				CreateResellerServiceInfo create = new CreateResellerServiceInfo();
				create.Service = service.ServiceID;
				ArrayList components = new ArrayList();
				foreach (ServiceComponentData sc in service.ServiceComponents)
				{
					CreateResellerServiceComponentInfo component = new CreateResellerServiceComponentInfo();
					component.ServiceComponent = sc.ServiceComponentID;
					components.Add(component);
				}
				create.ServiceComponents = (CreateResellerServiceComponentInfo[]) components.ToArray(typeof(CreateResellerServiceComponentInfo));
				services.Add(create);
			}
			OURecord all = new OURecord();
			ResellerAdd(all, (CreateResellerServiceInfo[]) services.ToArray(typeof(CreateResellerServiceInfo)));
			return (ResellerServiceInfo[]) all.Services.ToArray(typeof(ResellerServiceInfo));
		}

		/// <summary>The reseller a key names, or with no key the caller's own ISP or reseller.</summary>
		private OURecord ResellerOrOwn(OUKey key)
		{
			if (key == null && caller.OU.Type != OURecord.SITE)
				return caller.OU;
			if (caller.OU.Type != OURecord.SITE && key != null && caller.OU.Data.OUID.Equals(key))
				return caller.OU;
			if (caller.OU.Type != OURecord.SITE && key != null && key.ID == 0 && key.Name != null
				&& String.Compare(key.Name, caller.OU.Name, true) == 0)
				return caller.OU;
			return Resolve(key, OURecord.RESELLER);
		}

		public OUKey AddReseller(CreateResellerInfo resellerInfo, UserData userInfo)
		{
			RequireProvider();
			if (caller.OU.Type == OURecord.RESELLER && !((ResellerData) caller.OU.Data).EnableSubResellers)
				throw new CannotAccessServicesException();
			ResellerData data = resellerInfo.Reseller;
			if (data != null && data.Name != null && store.FindOU(data.Name) != null)
				throw new DuplicateResellerException(data.Name);
			CheckNewOrganization(data);
			if (userInfo != null && store.FindUser(userInfo.UserName) != null)
				throw new DuplicateUserNameException();
			if (data.ShortName == null)
				data.ShortName = data.Name;
			data.IsSuspended = false;
			OURecord ou = store.AddOU(OURecord.RESELLER, caller.OU, data);
			if (resellerInfo.Services != null)
				ResellerAdd(ou, resellerInfo.Services);
			AddAdmin(ou, userInfo);
			Step("AddReseller " + data.Name);
			return data.OUID;
		}

		private void ResellerAdd(OURecord ou, CreateResellerServiceInfo[] services)
		{
			foreach (CreateResellerServiceInfo create in services)
			{
				ServiceInfo service = store.FindService(create.Service);
				if (service == null)
					throw new DBNoMatchException();
				ResellerServiceInfo info = new ResellerServiceInfo();
				info.ServiceID = service.ServiceID;
				info.Name = service.Name;
				info.Service = service.Service;
				// reseller pages read the service's names under these fields
				info.Service.ServiceName = service.Service.Name;
				info.Service.ServiceDisplayName = service.Service.DisplayName;
				info.Service.ServiceVersion = service.Service.Version;
				info.Quotas = create.Pool != null && create.Quotas != null && create.Quotas.Length > 0
					? SellLimits(ou, create.Pool, create.Quotas) : create.Quotas;
				info.DefaultPoolName = create.Pool == null ? null : create.Pool.name;
				ArrayList components = new ArrayList();
				if (create.ServiceComponents != null)
				{
					foreach (CreateResellerServiceComponentInfo c in create.ServiceComponents)
					{
						foreach (ServiceComponentData sc in service.ServiceComponents)
						{
							if (sc.ServiceComponentID.ID == c.ServiceComponent.ID)
							{
								components.Add(Store.ResellerComponent(sc, c.Quotas));
							}
						}
					}
				}
				info.ServiceComponents = (ResellerServiceComponentData[]) components.ToArray(typeof(ResellerServiceComponentData));
				ou.Services.Add(info);
			}
		}

		public ResellerInfo GetResellerInfo(OUKey resellerKey)
		{
			return ResellerInfoOf(ResellerOrOwn(resellerKey));
		}

		public ResellerDataList GetResellerDataList(SearchObject search)
		{
			RequireProvider();
			Query query = Query.Run(Below(OURecord.RESELLER, false), search, new Query.RowOf(DataOf));
			ResellerDataList list = new ResellerDataList();
			ArrayList resellers = new ArrayList();
			foreach (OURecord ou in query.Page)
				resellers.Add(ou.Data);
			list.resellers = (ResellerData[]) resellers.ToArray(typeof(ResellerData));
			list.totalCount = query.Total;
			return list;
		}

		public ResellerInfoList GetResellerInfoList(SearchObject search)
		{
			RequireProvider();
			Query query = Query.Run(Below(OURecord.RESELLER, false), search, new Query.RowOf(DataOf));
			ResellerInfoList list = new ResellerInfoList();
			ArrayList resellers = new ArrayList();
			foreach (OURecord ou in query.Page)
				resellers.Add(ResellerInfoOf(ou));
			list.resellers = (ResellerInfo[]) resellers.ToArray(typeof(ResellerInfo));
			list.totalCount = query.Total;
			return list;
		}

		public void SetResellerData(OUKey resellerKey, ResellerData data)
		{
			RequireProvider();
			OURecord ou = ResellerOrOwn(resellerKey);
			ResellerData stored = (ResellerData) ou.Data;
			if (Rename(stored, data))
				throw new DuplicateResellerException(data.Name);
			CopyDetails(data, stored);
			if (ou != caller.OU)
			{
				stored.EnableServices = data.EnableServices;
				stored.AdministrativeAccess = data.AdministrativeAccess;
				stored.EnableSubResellers = data.EnableSubResellers;
			}
		}

		public void SetResellerInfo(OUKey resellerKey, ResellerData data, CreateResellerServiceInfo[] newServices, ResellerServiceKey[] removeServices)
		{
			SetResellerData(resellerKey, data);
			if (removeServices != null)
				ResellerDeleteServices(resellerKey, removeServices);
			if (newServices != null)
				ResellerAddServices(resellerKey, newServices);
		}

		public void ResellerAddServices(OUKey resellerKey, CreateResellerServiceInfo[] newServices)
		{
			RequireProvider();
			ResellerAdd(Resolve(resellerKey, OURecord.RESELLER), newServices);
		}

		public void ResellerDeleteServices(OUKey resellerKey, ResellerServiceKey[] deleteServices)
		{
			RequireProvider();
			OURecord ou = Resolve(resellerKey, OURecord.RESELLER);
			foreach (ResellerServiceKey key in deleteServices)
			{
				foreach (ResellerServiceInfo info in new ArrayList(ou.Services))
				{
					if (info.ServiceID.ID == key.ServiceID || info.ServiceID.ID == key.ID)
						ou.Services.Remove(info);
				}
			}
		}

		public void DeleteReseller(OUKey resellerKey, bool forced)
		{
			RequireProvider();
			OURecord ou = Resolve(resellerKey, OURecord.RESELLER);
			if (!forced)
			{
				foreach (OURecord child in store.OUs)
				{
					if (child.Parent == ou)
						throw new FailedByRequestException("DeleteReseller");
				}
			}
			Remove(ou);
		}

		public void SuspendReseller(OUKey resellerKey)
		{
			RequireProvider();
			Resolve(resellerKey, OURecord.RESELLER).Data.IsSuspended = true;
		}

		public void ResumeReseller(OUKey resellerKey)
		{
			RequireProvider();
			Resolve(resellerKey, OURecord.RESELLER).Data.IsSuspended = false;
		}

		/// <summary>How many sites, sub-resellers and users the reseller has.</summary>
		public EDictionary GetResellerUsageSummary(OUKey oukey)
		{
			OURecord ou = ResellerOrOwn(oukey);
			int sites = 0, resellers = 0, users = 0;
			foreach (OURecord child in store.OUs)
			{
				if (child != ou && child.IsWithin(ou))
				{
					if (child.Type == OURecord.SITE)
						sites++;
					else
						resellers++;
				}
			}
			foreach (UserRecord user in store.Users)
			{
				if (user.OU != ou && user.OU.IsWithin(ou))
					users++;
			}
			EDictionary summary = new EDictionary();
			summary["sites"] = sites;
			summary["resellers"] = resellers;
			summary["users"] = users;
			return summary;
		}

		public ResellerServiceInfo[] GetResellerCapacity(OUKey oukey, PoolData pool)
		{
			OURecord ou = oukey == null ? caller.OU : (oukey.ID != 0 ? store.FindOU(oukey.ID) : store.FindOU(oukey.Name));
			if (ou == null || !ou.IsWithin(caller.OU) && !caller.OU.IsWithin(ou))
				throw new DBNoMatchException();
			if (ou.Type == OURecord.SITE)
				return SiteCapacity(ou);
			if (ou.Type != OURecord.RESELLER)
				return new ResellerServiceInfo[0];
			// copies with quota arrays of their own, which the capacities sold are added into
			ArrayList copies = new ArrayList();
			foreach (ResellerServiceInfo stored in ou.Services)
			{
				ResellerServiceInfo copy = new ResellerServiceInfo();
				copy.ServiceID = stored.ServiceID;
				copy.Name = stored.Name;
				copy.Service = stored.Service;
				copy.ServiceComponents = stored.ServiceComponents;
				copy.DefaultPoolName = stored.DefaultPoolName;
				copy.Quotas = GivenQuotas(stored);
				copies.Add(copy);
			}
			ResellerServiceInfo[] services = (ResellerServiceInfo[]) copies.ToArray(typeof(ResellerServiceInfo));
			foreach (CapacityRecord capacity in store.Capacities)
			{
				if (PoolOwner(CapacityOut(capacity).poolData) == ou)
					AddSold(services, capacity);
			}
			return services;
		}

		/// <summary>
		/// A reseller's quotas of a service as it was given them: one of each of the service's own quota
		/// types, nought where it was given none (a service added without limits holds only what is sold to it).
		/// </summary>
		private QuotaData[] GivenQuotas(ResellerServiceInfo stored)
		{
			ServiceInfo service = store.FindService(stored.ServiceID);
			ServiceInfo served = service == null ? null : ServiceOut(service);
			if (served == null || served.QuotaGroups.Length == 0)
				return stored.Quotas == null ? null : (QuotaData[]) stored.Quotas.Clone();
			ArrayList quotas = new ArrayList();
			foreach (QuotaTypeData type in served.QuotaGroups[0].quotaTypes)
			{
				QuotaData quota = new QuotaData();
				quota.quotaGroupId = served.QuotaGroups[0].quotaGroup.id;
				quota.quotaTypeId = type.id;
				quota.isFinite = true;
				quota.limit = 0;
				foreach (QuotaData given in stored.Quotas == null ? new QuotaData[0] : stored.Quotas)
				{
					if (given != null && String.Compare(given.quotaTypeId, type.id, true) == 0)
					{
						quota.isFinite = given.isFinite;
						quota.limit = given.limit;
					}
				}
				quota.quotaTypeData = type;
				quotas.Add(quota);
			}
			return (QuotaData[]) quotas.ToArray(typeof(QuotaData));
		}

		/// <summary>
		/// Adds the quotas of a capacity sold to the reseller to the limits of its
		/// services' quotas of the same type (copies: the stored ones stay as given).
		/// </summary>
		private static void AddSold(ResellerServiceInfo[] services, CapacityRecord capacity)
		{
			foreach (ResellerServiceInfo service in services)
			{
				if (service.Quotas == null)
					continue;
				for (int i = 0; i < service.Quotas.Length; i++)
				{
					foreach (QuotaData sold in capacity.Quotas)
					{
						QuotaData quota = service.Quotas[i];
						if (quota == null || String.Compare(quota.quotaTypeId, sold.quotaTypeId, true) != 0)
							continue;
						QuotaData sum = new QuotaData();
						sum.id = quota.id;
						sum.quotaGroupId = quota.quotaGroupId;
						sum.quotaTypeId = quota.quotaTypeId;
						sum.quotaTypeData = quota.quotaTypeData;
						sum.isFinite = quota.isFinite;
						sum.limit = quota.limit;
						sum.real_limit = quota.real_limit;
						sum.usage = quota.usage;
						sum.allocated = quota.allocated;
						sum.subAllocated = quota.subAllocated;
						if (!sold.isFinite || !sum.isFinite)
						{
							sum.isFinite = false;
							sum.limit = QuotaData.QUOTA_INFINITY_LIMIT;
						}
						else
						{
							sum.limit = (sum.limit == null ? 0 : sum.limit) + sold.limit;
						}
						service.Quotas[i] = sum;
					}
				}
			}
		}
	}
}
