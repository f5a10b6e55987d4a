// Part of the stand-in for the provisioning engine: the resource manager (062's Pool, Resource, Capacity over
// the Minonex_ResourceManager database, kept here in memory). A pool belongs to a role (an organization); it
// has the quotas of the resources (servers) in it and of the capacities it bought, and gives them out as
// capacities sold to other pools and as components of sites placed in it. What a pool has left is checked
// before it gives any more out: a sale past it is refused with QuotaSoldExceededException, as the engine's
// Pool.GetPoolQuotas did.
using System;
using System.Collections;
using System.Globalization;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.ResourceManager;
using Minonex.WVH;

namespace Minonex.ProvEngine.WWP
{
	/// <summary>A pool as the pool lists search it (Pool_View columns).</summary>
	public class PoolRow
	{
		public int PoolId;
		public string PoolName;
		public string PoolDescription;
		public bool IsDefault;
		public double? WarningLevel;
		public int RoleId;
		public string RoleName;
		public PoolData Pool;
	}

	/// <summary>A resource as the resource lists search it (ResourceNDelegate_View columns).</summary>
	public class ResourceRow
	{
		public int ResourceId;
		public string ResourceName;
		public string ServerName;
		public string ServiceName;
		public int? PoolId;
		public string PoolName;
		public string QuotaGroupId;
		public int? ResourceTypeId;
		public int? ParentId;
		public int? RootId;
		public int? ParentPoolId;
		public string ParentPoolName;
		public int? ChildId;
		public string ChildName;
		public int? ChildPoolId;
		public string ChildPoolName;
		public int? NumAllocations;
		public ResourceRecord Resource;
	}

	/// <summary>A capacity as the capacity lists search it (Capacity_View columns).</summary>
	public class CapacityRow
	{
		public int CapacityId;
		public int? PoolId;
		public string PoolName;
		public int? DebitPoolId;
		public string DebitPoolName;
		public int? RoleId;
		public string RoleName;
		public string QuotaGroupId;
		public string QuotaGroupDescription;
		public int? ResourceId;
		public string ResourceName;
		public CapacityData Capacity;
	}

	/// <summary>What a pool has of one quota type, and what it gave out.</summary>
	public class PoolQuota
	{
		public bool Finite = true;
		public double Has;
		public double Sold;
		public double Allocated;

		public double Left
		{
			get { return Has - Sold - Allocated; }
		}
	}

	public partial class EngineCalls
	{
		// ---- roles and pools ----

		/// <summary>The organization that owns a pool (its role), or null once it is gone.</summary>
		private OURecord PoolOwner(PoolData pool)
		{
			return pool.roleId == null ? null : store.FindOU((int) pool.roleId);
		}

		private RoleData RoleOf(OURecord ou)
		{
			RoleData role = new RoleData(ou.ID);
			role.name = ou.Name;
			role.roleTypeId = ou.Type == OURecord.ISP ? 1 : (ou.Type == OURecord.RESELLER ? 2 : 3);
			role.roleTypeData.id = role.roleTypeId;
			role.roleTypeData.name = ou.Type;
			role.roleTypeData.canRegisterServers = ou.Type == OURecord.ISP;
			role.roleTypeData.canAllocateResources = true;
			role.roleTypeData.hasParent = ou.Parent != null;
			if (ou.Parent != null)
				role.parentRoleId = ou.Parent.ID;
			return role;
		}

		/// <summary>The stored pool, its role filled in.</summary>
		private PoolData PoolOut(PoolData pool)
		{
			OURecord owner = PoolOwner(pool);
			if (owner != null)
				pool.roleData = RoleOf(owner);
			return pool;
		}

		/// <summary>
		/// Drops what belonged to organizations that are gone (the engine's database
		/// cascaded these): their pools, the capacities of those pools, and the
		/// resources delegated into them, which go back to their parents.
		/// </summary>
		private void Sweep()
		{
			foreach (PoolData pool in new ArrayList(store.Pools))
			{
				if (PoolOwner(pool) != null)
					continue;
				store.Pools.Remove(pool);
				foreach (CapacityRecord capacity in new ArrayList(store.Capacities))
				{
					if (capacity.Data.poolId == pool.id || capacity.Data.debitPoolId == pool.id)
						store.Capacities.Remove(capacity);
				}
				foreach (ResourceRecord resource in new ArrayList(store.Resources))
				{
					if (resource.Data.poolId == pool.id && resource.Parent != null)
						DropDelegate(resource);
				}
			}
		}

		private void DropDelegate(ResourceRecord resource)
		{
			if (resource.Child != null)
				DropDelegate(resource.Child);
			resource.Parent.Child = null;
			store.Resources.Remove(resource);
		}

		/// <summary>A pool the caller may see (its own or one of an organization under it), by id or by name among its own.</summary>
		private PoolData ResolvePool(PoolData key)
		{
			Sweep();
			if (key != null)
			{
				foreach (PoolData pool in store.Pools)
				{
					OURecord owner = PoolOwner(pool);
					bool match = key.id != null ? pool.id == key.id
						: (key.name != null && owner == caller.OU && String.Compare(pool.name, key.name, true) == 0);
					if (match && owner.IsWithin(caller.OU))
						return pool;
				}
			}
			throw new DBNoMatchException();
		}

		/// <summary>One of the caller's own pools.</summary>
		private PoolData OwnPool(PoolData key)
		{
			PoolData pool = ResolvePool(key);
			if (PoolOwner(pool) != caller.OU)
				throw new ObjectNotAuthorizedException("Pool", pool.name, "the pool belongs to another organization");
			return pool;
		}

		/// <summary>An organization's default pool, made (named after it) when it has none and make is set.</summary>
		private PoolData DefaultPool(OURecord ou, bool make)
		{
			foreach (PoolData pool in store.Pools)
			{
				if (pool.roleId == ou.ID && pool.isDefault)
					return pool;
			}
			if (!make)
				return null;
			PoolData created = new PoolData(store.NextId());
			created.name = ou.Name;
			created.description = "Default pool of " + ou.Name;
			created.isDefault = true;
			created.warningLevel = 80;
			created.roleId = ou.ID;
			store.Pools.Add(created);
			return created;
		}

		/// <summary>
		/// The pool a site's service draws from: the one given (a pool of the site's
		/// provider or above), else the default pool of the nearest organization above
		/// the site that has one.
		/// </summary>
		private PoolData SitePool(OURecord site, int poolId)
		{
			Sweep();
			if (poolId != 0)
			{
				foreach (PoolData pool in store.Pools)
				{
					OURecord owner = PoolOwner(pool);
					if (pool.id == poolId && site.Parent.IsWithin(owner))
						return pool;
				}
				throw new DBNoMatchException();
			}
			for (OURecord ou = site.Parent; ou != null; ou = ou.Parent)
			{
				PoolData pool = DefaultPool(ou, false);
				if (pool != null)
					return pool;
			}
			throw new DBNoMatchException();
		}

		private static object PoolRowOf(object item)
		{
			PoolData pool = (PoolData) item;
			PoolRow row = new PoolRow();
			row.PoolId = (int) pool.id;
			row.PoolName = pool.name;
			row.PoolDescription = pool.description;
			row.IsDefault = pool.isDefault;
			row.WarningLevel = pool.warningLevel;
			row.RoleId = pool.roleId == null ? 0 : (int) pool.roleId;
			row.RoleName = pool.roleData == null ? null : pool.roleData.name;
			row.Pool = pool;
			return row;
		}

		/// <summary>The caller's own pools that match the search.</summary>
		public PoolDataList ListPools(SearchObject search)
		{
			RequireProvider();
			Sweep();
			ArrayList pools = new ArrayList();
			foreach (PoolData pool in store.Pools)
			{
				if (PoolOwner(pool) == caller.OU)
					pools.Add(PoolOut(pool));
			}
			Query query = Query.Run(pools, search, new Query.RowOf(PoolRowOf));
			PoolDataList list = new PoolDataList();
			list.items = (PoolData[]) query.Page.ToArray(typeof(PoolData));
			list.totalCount = query.Total;
			return list;
		}

		public PoolData GetPool(PoolData pool)
		{
			RequireProvider();
			return PoolOut(ResolvePool(pool));
		}

		private void CheckWarningLevel(double? level)
		{
			if (level != null && (level < 0 || level > 100))
				throw new QuotaValueOutOfRangeException("WarningLevel has to be between 0 and 100", (double) level);
		}

		/// <summary>Makes the pool the only default one of its role.</summary>
		private void MakeDefault(PoolData pool)
		{
			foreach (PoolData other in store.Pools)
			{
				if (other.roleId == pool.roleId)
					other.isDefault = other == pool;
			}
		}

		/// <summary>Adds a pool to the caller's role; its name is unique among the role's pools.</summary>
		public PoolData AddPool(PoolData pool)
		{
			RequireProvider();
			Sweep();
			if (pool.name == null || pool.name.Trim() == "")
				throw new ValidationRequiredButEmptyException();
			if (store.FindPool(pool.name, caller.OU.ID) != null)
				throw new DBDuplicateKeyException("Pool", "Name");
			CheckWarningLevel(pool.warningLevel);
			PoolData created = new PoolData(store.NextId());
			created.name = pool.name;
			created.description = pool.description;
			created.warningLevel = pool.warningLevel;
			created.roleId = caller.OU.ID;
			store.Pools.Add(created);
			if (pool.isDefault || DefaultPool(caller.OU, false) == null)
				MakeDefault(created);
			return PoolOut(created);
		}

		public PoolData UpdatePool(PoolData pool)
		{
			RequireProvider();
			PoolData stored = OwnPool(pool);
			if (pool.name != null && String.Compare(pool.name, stored.name, true) != 0)
			{
				if (store.FindPool(pool.name, caller.OU.ID) != null)
					throw new DBDuplicateKeyException("Pool", "Name");
				stored.name = pool.name;
			}
			CheckWarningLevel(pool.warningLevel);
			if (stored.isDefault && !pool.isDefault)
				throw new CannotClearDefaultFlagException(stored.name, "make another pool the default one instead");
			stored.description = pool.description;
			stored.warningLevel = pool.warningLevel;
			if (pool.isDefault)
				MakeDefault(stored);
			return PoolOut(stored);
		}

		/// <summary>Removes one of the caller's pools that nothing is in and that gave nothing out.</summary>
		public void DeletePool(PoolData pool)
		{
			RequireProvider();
			PoolData stored = OwnPool(pool);
			if (stored.isDefault)
				throw new PoolNotRemovableException(stored.name, "it is the default pool");
			foreach (ResourceRecord resource in store.Resources)
			{
				if (resource.Data.poolId == stored.id)
					throw new PoolNotRemovableException(stored.name, "servers are registered in it");
			}
			foreach (CapacityRecord capacity in store.Capacities)
			{
				if (capacity.Data.poolId == stored.id || capacity.Data.debitPoolId == stored.id)
					throw new PoolNotRemovableException(stored.name, "it holds or sold capacity");
			}
			foreach (OURecord site in Sites())
			{
				foreach (VirtualServiceInfo info in site.Services)
				{
					if (info.VirtualService.PoolID == stored.id)
						throw new PoolNotRemovableException(stored.name, "sites use it");
				}
			}
			store.Pools.Remove(stored);
		}

		// ---- quota figures ----

		private static string TypeKey(string quotaTypeId)
		{
			return quotaTypeId == null ? "" : quotaTypeId.ToLower(CultureInfo.InvariantCulture);
		}

		private static PoolQuota Figure(Hashtable figures, string quotaTypeId)
		{
			PoolQuota figure = (PoolQuota) figures[TypeKey(quotaTypeId)];
			if (figure == null)
			{
				figure = new PoolQuota();
				figures[TypeKey(quotaTypeId)] = figure;
			}
			return figure;
		}

		private static bool Unlimited(QuotaData quota)
		{
			return !quota.isFinite || quota.limit == QuotaData.QUOTA_INFINITY_LIMIT;
		}

		private static double Limit(QuotaData quota)
		{
			return quota.limit == null ? 0 : (double) quota.limit;
		}

		private static void AddTo(PoolQuota figure, QuotaData quota)
		{
			if (Unlimited(quota))
				figure.Finite = false;
			else
				figure.Has += Limit(quota);
		}

		/// <summary>The instance quota of a component: the first of its quota types (one per site that has it).</summary>
		private static string InstanceQuota(ServiceComponentData component)
		{
			return component.QuotaTypes == null || component.QuotaTypes.Length == 0 ? null : component.QuotaTypes[0].id;
		}

		/// <summary>
		/// What a pool has of each quota type (the quotas of the resources whose
		/// current holder it is, and of the capacities it bought), what it sold (the
		/// capacities debited from it) and allocated (a site component placed from it
		/// takes one of its instance quota).
		/// </summary>
		private Hashtable PoolQuotas(PoolData pool)
		{
			Hashtable figures = new Hashtable();
			foreach (ResourceRecord resource in store.Resources)
			{
				if (resource.Child != null || resource.Data.poolId != pool.id)
					continue;
				foreach (QuotaData quota in resource.Root.Quotas)
					AddTo(Figure(figures, quota.quotaTypeId), quota);
			}
			foreach (CapacityRecord capacity in store.Capacities)
			{
				foreach (QuotaData quota in capacity.Quotas)
				{
					if (capacity.Data.poolId == pool.id)
						AddTo(Figure(figures, quota.quotaTypeId), quota);
					if (capacity.Data.debitPoolId == pool.id)
						Figure(figures, quota.quotaTypeId).Sold += Unlimited(quota) ? 0 : Limit(quota);
				}
			}
			foreach (OURecord site in Sites())
			{
				foreach (VirtualServiceInfo info in site.Services)
				{
					if (info.VirtualService == null || info.VirtualService.PoolID != pool.id)
						continue;
					foreach (VirtualServiceComponentData data in info.VirtualServiceComponents)
					{
						ServiceComponentData component = FindComponent(data.ServiceComponentID);
						if (component != null && InstanceQuota(component) != null)
							Figure(figures, InstanceQuota(component)).Allocated += 1;
					}
				}
			}
			return figures;
		}

		/// <summary>Refuses a pool that gave out more of a quota type than it has.</summary>
		private static string Overdrawn(Hashtable figures)
		{
			foreach (DictionaryEntry entry in figures)
			{
				PoolQuota figure = (PoolQuota) entry.Value;
				if (figure.Finite && figure.Left < 0)
					return (string) entry.Key;
			}
			return null;
		}

		private QuotaTypeData QuotaType(string id)
		{
			foreach (QuotaGroupDetails group in store.QuotaGroups)
			{
				foreach (QuotaTypeData type in group.quotaTypes)
				{
					if (TypeKey(type.id) == TypeKey(id))
						return type;
				}
			}
			return null;
		}

		private string TypeName(string id)
		{
			QuotaTypeData type = QuotaType(id);
			return type == null ? id : type.description;
		}

		private static string Amount(double value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>The quota a pool's figures give for a type: its limit, what it sold and allocated.</summary>
		private QuotaData PoolQuotaData(QuotaGroupData group, QuotaTypeData type, PoolQuota figure)
		{
			QuotaData quota = new QuotaData();
			quota.quotaGroupId = group.id;
			quota.quotaTypeId = type.id;
			quota.quotaTypeData = type;
			quota.isFinite = figure.Finite;
			quota.limit = figure.Finite ? figure.Has : QuotaData.QUOTA_INFINITY_LIMIT;
			quota.real_limit = quota.limit;
			quota.subAllocated = figure.Sold;
			quota.allocated = figure.Allocated;
			quota.usage = figure.Allocated;
			return quota;
		}

		/// <summary>
		/// What a pool has, by service of the catalogue: the service's quotas and each
		/// component's, with their limits and what was sold and allocated.
		/// </summary>
		public ResellerServiceInfo[] GetPoolCapacity(PoolData pool)
		{
			RequireProvider();
			PoolData stored = ResolvePool(pool);
			Hashtable figures = PoolQuotas(stored);
			ArrayList services = new ArrayList();
			foreach (ServiceInfo service in store.Catalogue)
			{
				if (service.QuotaGroups.Length == 0)
					continue;
				QuotaGroupData group = service.QuotaGroups[0].quotaGroup;
				ArrayList serviceQuotas = new ArrayList();
				bool any = false;
				ArrayList components = new ArrayList();
				foreach (ServiceComponentData component in service.ServiceComponents)
				{
					ArrayList quotas = new ArrayList();
					foreach (string type in Store.QuotaTypeIds(component))
					{
						PoolQuota figure = (PoolQuota) figures[TypeKey(type)];
						if (figure != null)
							quotas.Add(PoolQuotaData(group, QuotaType(type), figure));
					}
					any |= quotas.Count > 0;
					components.Add(Store.ResellerComponent(component, (QuotaData[]) quotas.ToArray(typeof(QuotaData))));
				}
				foreach (QuotaTypeData type in service.QuotaGroups[0].quotaTypes)
				{
					bool ofComponent = false;
					foreach (ServiceComponentData component in service.ServiceComponents)
						ofComponent |= Array.IndexOf(Store.QuotaTypeIds(component), type.id) >= 0;
					PoolQuota figure = (PoolQuota) figures[TypeKey(type.id)];
					if (!ofComponent && figure != null)
						serviceQuotas.Add(PoolQuotaData(group, type, figure));
				}
				if (!any && serviceQuotas.Count == 0)
					continue;
				ResellerServiceInfo info = new ResellerServiceInfo();
				info.ServiceID = service.ServiceID;
				info.Name = service.Name;
				info.Service = service.Service;
				info.DefaultPoolName = stored.name;
				info.Quotas = (QuotaData[]) serviceQuotas.ToArray(typeof(QuotaData));
				info.ServiceComponents = (ResellerServiceComponentData[]) components.ToArray(typeof(ResellerServiceComponentData));
				services.Add(info);
			}
			return (ResellerServiceInfo[]) services.ToArray(typeof(ResellerServiceInfo));
		}

		/// <summary>The quota types of the catalogue's quota groups that match the search.</summary>
		public QuotaTypeData[] ListQuotaTypes(SearchObject search)
		{
			ArrayList types = new ArrayList();
			foreach (QuotaGroupDetails group in store.QuotaGroups)
				types.AddRange(group.quotaTypes);
			return (QuotaTypeData[]) Query.Run(types, search, null).Page.ToArray(typeof(QuotaTypeData));
		}

		// ---- resources ----

		/// <summary>A resource the caller may see: one in a pool of its own or of an organization under it.</summary>
		private ResourceRecord ResolveResource(ResourceData key)
		{
			Sweep();
			if (key != null)
			{
				foreach (ResourceRecord resource in store.Resources)
				{
					if (key.id != null ? resource.Data.id == key.id : String.Compare(resource.Data.name, key.name, true) == 0)
					{
						PoolData pool = PoolOf(resource);
						if (pool != null && PoolOwner(pool).IsWithin(caller.OU))
							return resource;
					}
				}
			}
			throw new DBNoMatchException();
		}

		private PoolData PoolOf(ResourceRecord resource)
		{
			foreach (PoolData pool in store.Pools)
			{
				if (pool.id == resource.Data.poolId)
					return pool;
			}
			return null;
		}

		/// <summary>How many site components are placed on the resource (or on the delegates made of it).</summary>
		private int Allocations(ResourceRecord resource)
		{
			int count = 0;
			foreach (OURecord site in Sites())
			{
				foreach (VirtualServiceInfo info in site.Services)
				{
					foreach (VirtualServiceComponentData data in info.VirtualServiceComponents)
					{
						for (ResourceRecord r = resource; r != null; r = r.Child)
						{
							if (data.ResourceID == r.Data.id)
								count++;
						}
					}
				}
			}
			return count;
		}

		/// <summary>The stored resource data, its pool, delegation and allocations filled in.</summary>
		private ResourceData ResourceOut(ResourceRecord resource)
		{
			ResourceData data = resource.Data;
			PoolData pool = PoolOf(resource);
			if (pool != null)
				data.poolData = PoolOut(pool);
			data.numAllocations = Allocations(resource);
			data.config = resource.Root.Data.config;
			data.parentId = null;
			data.parentPoolId = null;
			data.parentPoolName = null;
			if (resource.Parent != null)
			{
				data.parentId = resource.Parent.Data.id;
				data.parentPoolId = resource.Parent.Data.poolId;
				PoolData parentPool = PoolOf(resource.Parent);
				data.parentPoolName = parentPool == null ? null : parentPool.name;
			}
			data.rootId = resource.Root.Data.id;
			data.childId = null;
			data.childName = null;
			data.childPoolId = null;
			data.childPoolName = null;
			data.childRoleId = null;
			data.childRoleName = null;
			if (resource.Child != null)
			{
				data.childId = resource.Child.Data.id;
				data.childName = resource.Child.Data.name;
				data.childPoolId = resource.Child.Data.poolId;
				PoolData childPool = PoolOf(resource.Child);
				if (childPool != null)
				{
					data.childPoolName = childPool.name;
					data.childRoleId = childPool.roleId;
					OURecord owner = PoolOwner(childPool);
					data.childRoleName = owner == null ? null : owner.Name;
				}
			}
			return data;
		}

		private object ResourceRowOf(object item)
		{
			ResourceRecord resource = (ResourceRecord) item;
			ResourceData data = ResourceOut(resource);
			ResourceRow row = new ResourceRow();
			row.ResourceId = (int) data.id;
			row.ResourceName = data.name;
			row.ServerName = resource.Root.Server.Name;
			row.ServiceName = resource.Root.Service.Name;
			row.PoolId = data.poolId;
			row.PoolName = data.poolData.name;
			row.QuotaGroupId = data.quotaGroupId;
			row.ResourceTypeId = data.resourceTypeId;
			row.ParentId = data.parentId;
			row.RootId = data.rootId;
			row.ParentPoolId = data.parentPoolId;
			row.ParentPoolName = data.parentPoolName;
			row.ChildId = data.childId;
			row.ChildName = data.childName;
			row.ChildPoolId = data.childPoolId;
			row.ChildPoolName = data.childPoolName;
			row.NumAllocations = data.numAllocations;
			row.Resource = resource;
			return row;
		}

		/// <summary>
		/// A resource with its service, the service's own quotas (those of no component) and its components'
		/// instances with their components' quotas (with what is allocated on it).
		/// </summary>
		private ResourceDetails DetailsOf(ResourceRecord resource, bool services, bool components, bool quotas)
		{
			ResourceDetails details = new ResourceDetails();
			details.Resource = ResourceOut(resource);
			ResourceRecord root = resource.Root;
			if (services)
				details.Service = root.Service.Service;
			ArrayList instances = new ArrayList();
			Hashtable instanceQuotas = new Hashtable();
			foreach (ServiceComponentData component in root.Components)
			{
				ServiceComponentInstanceData instance = new ServiceComponentInstanceData();
				instance.ServiceComponentID = component.ServiceComponentID;
				instance.DisplayName = component.DisplayName;
				instance.DisplayVersion = component.Version;
				instance.ServerName = details.Resource.name;
				instances.Add(instance);
				instanceQuotas[component.ServiceComponentID.ID] = new ArrayList();
			}
			ArrayList serviceQuotas = new ArrayList();
			foreach (QuotaData quota in root.Quotas)
			{
				QuotaExtData ext = new QuotaExtData();
				ext.QuotaData = quota;
				foreach (ServiceComponentData component in root.Service.ServiceComponents)
				{
					if (Array.IndexOf(Store.QuotaTypeIds(component), quota.quotaTypeId) >= 0)
					{
						ext.ServiceComponent = component;
						ext.IsInstanceQuota = InstanceQuota(component) == quota.quotaTypeId;
					}
				}
				quota.allocated = ext.IsInstanceQuota ? InstanceAllocations(resource, ext.ServiceComponent) : 0;
				quota.usage = quota.allocated;
				if (ext.ServiceComponent == null)
					serviceQuotas.Add(quota);
				else if (instanceQuotas.Contains(ext.ServiceComponent.ServiceComponentID.ID))
					((ArrayList) instanceQuotas[ext.ServiceComponent.ServiceComponentID.ID]).Add(ext);
			}
			if (quotas)
			{
				details.ServiceQuotas = (QuotaData[]) serviceQuotas.ToArray(typeof(QuotaData));
				for (int i = 0; i < instances.Count; i++)
				{
					ArrayList list = (ArrayList) instanceQuotas[((ServiceComponentData) root.Components[i]).ServiceComponentID.ID];
					((ServiceComponentInstanceData) instances[i]).Quotas = (QuotaExtData[]) list.ToArray(typeof(QuotaExtData));
				}
			}
			if (components)
				details.ServiceComponents = (ServiceComponentInstanceData[]) instances.ToArray(typeof(ServiceComponentInstanceData));
			return details;
		}

		/// <summary>How many sites have the component placed on the resource (or its delegates).</summary>
		private int InstanceAllocations(ResourceRecord resource, ServiceComponentData component)
		{
			int count = 0;
			foreach (OURecord site in Sites())
			{
				foreach (VirtualServiceInfo info in site.Services)
				{
					foreach (VirtualServiceComponentData data in info.VirtualServiceComponents)
					{
						for (ResourceRecord r = resource; r != null; r = r.Child)
						{
							if (data.ResourceID == r.Data.id && data.ServiceComponentID.ID == component.ServiceComponentID.ID)
								count++;
						}
					}
				}
			}
			return count;
		}

		private ResourceDetailsList DetailsList(ArrayList resources, SearchObject search, bool services, bool components, bool quotas)
		{
			Query query = Query.Run(resources, search, new Query.RowOf(ResourceRowOf));
			ArrayList items = new ArrayList();
			foreach (ResourceRecord resource in query.Page)
				items.Add(DetailsOf(resource, services, components, quotas));
			ResourceDetailsList list = new ResourceDetailsList();
			list.items = (ResourceDetails[]) items.ToArray(typeof(ResourceDetails));
			list.totalCount = query.Total;
			return list;
		}

		private ArrayList ResourcesInPools(OURecord owner, PoolData only)
		{
			Sweep();
			ArrayList found = new ArrayList();
			foreach (ResourceRecord resource in store.Resources)
			{
				PoolData pool = PoolOf(resource);
				if (pool != null && (only != null ? pool == only : PoolOwner(pool) == owner))
					found.Add(resource);
			}
			return found;
		}

		public ResourceDetails GetResource(ResourceData resource, bool getQuotas)
		{
			RequireProvider();
			return DetailsOf(ResolveResource(resource), true, true, getQuotas);
		}

		/// <summary>The resources in the caller's own pools.</summary>
		public ResourceDetailsList ListResources(SearchObject search, bool returnServices, bool returnServiceComponents, bool returnQuotas)
		{
			RequireProvider();
			return DetailsList(ResourcesInPools(caller.OU, null), search, returnServices, returnServiceComponents, returnQuotas);
		}

		public ResourceDetailsList ListResourcesInPool(SearchObject search, PoolData pool, bool returnServices, bool returnServiceComponents, bool returnQuotas)
		{
			RequireProvider();
			return DetailsList(ResourcesInPools(null, ResolvePool(pool)), search, returnServices, returnServiceComponents, returnQuotas);
		}

		/// <summary>The resources in the pools of an organization (the caller's own, or one under it).</summary>
		public ResourceDetailsList ListOUResources(SearchObject search, OUKey ou, bool returnServices, bool returnServiceComponents, bool returnQuotas)
		{
			RequireProvider();
			OURecord owner = caller.OU.Data.OUID.Equals(ou) ? caller.OU : Resolve(ou, OURecord.RESELLER);
			return DetailsList(ResourcesInPools(owner, null), search, returnServices, returnServiceComponents, returnQuotas);
		}

		/// <summary>Quotas given for a resource, each checked against the quota group.</summary>
		private void CheckQuotas(QuotaGroupDetails group, QuotaData[] quotas)
		{
			if (quotas == null)
				return;
			foreach (QuotaData quota in quotas)
			{
				bool known = false;
				foreach (QuotaTypeData type in group.quotaTypes)
					known |= TypeKey(type.id) == TypeKey(quota.quotaTypeId);
				if (!known)
					throw new QuotaNotInQuotaGroupException(quota.id == null ? 0 : (int) quota.id, group.quotaGroup.id);
				if (!Unlimited(quota) && Limit(quota) < 0)
					throw new QuotaCannotBeNagativeException(TypeName(quota.quotaTypeId), "a limit cannot be negative");
			}
		}

		/// <summary>
		/// Registers a server (by its host name; a new one joins the system servers)
		/// into one of the ISP's pools for the service of the given components, with
		/// their configs and the quotas.
		/// </summary>
		public ResourceData RegisterServer(ResourceData resourceData, ServiceComponentKey[] serviceComponents, EDictionary[] configs, QuotaData[] quotas)
		{
			RequireIsp();
			if (resourceData.name == null || resourceData.name.Trim() == "" || serviceComponents == null || serviceComponents.Length == 0)
				throw new ValidationRequiredButEmptyException();
			PoolData pool = OwnPool(new PoolData((int) resourceData.poolId));
			ArrayList components = new ArrayList();
			ServiceInfo service = null;
			foreach (ServiceComponentKey key in serviceComponents)
			{
				ServiceComponentData component = ResolveComponent(key);
				ServiceInfo of = ServiceOf(component);
				if (service != null && of != service)
					throw new RMInvalidOperationException("The components are of more than one service");
				service = of;
				components.Add(component);
			}
			foreach (ResourceRecord other in store.Resources)
			{
				if (other.Parent == null && other.Service == service && String.Compare(other.Server.Name, resourceData.name, true) == 0)
					throw new DBDuplicateKeyException("Resource", "Name");
			}
			if (service.QuotaGroups.Length == 0)
				throw new ResourceNeedsQuotaException("the service has no quota group");
			CheckQuotas(service.QuotaGroups[0], quotas);
			CheckWarningLevel(resourceData.warningLevel);
			SystemServerData server = store.FindServer(resourceData.name);
			if (server == null)
			{
				server = new SystemServerData();
				server.SystemServerID = new SystemServerKey(store.NextId());
				server.Name = resourceData.name;
				server.ExternalName = resourceData.name;
				server.IsEnabled = true;
				server.Type = "";
				store.Servers.Add(server);
			}
			ResourceRecord resource = store.AddResource(resourceData.name, server, pool, service,
				(ServiceComponentData[]) components.ToArray(typeof(ServiceComponentData)), configs, quotas);
			resource.Data.warningLevel = resourceData.warningLevel;
			if (resourceData.config != null)
				resource.Data.config = resourceData.config;
			return ResourceOut(resource);
		}

		/// <summary>
		/// Takes a registered server out of its pool: refused while sites are placed on
		/// it or it is delegated, or when its pool would have given out more than it has.
		/// </summary>
		public void UnregisterServer(ResourceData resource)
		{
			RequireIsp();
			ResourceRecord record = ResolveResource(resource);
			if (record.Parent != null)
				throw new RMInvalidOperationException("A delegated resource is undelegated, not unregistered");
			if (record.Child != null || Allocations(record) > 0)
				throw new ResourceNeedsCleanupException(record.Data.name);
			store.Resources.Remove(record);
			if (Overdrawn(PoolQuotas(PoolOf(record))) != null)
			{
				store.Resources.Add(record);
				throw new ResourceNotAvailableException(record.Data.name);
			}
		}

		/// <summary>
		/// Changes a resource's name, warning level, config and quotas (or moves a free
		/// one to another pool of the caller). New quotas must cover what is placed on
		/// it and what its pool gave out.
		/// </summary>
		public ResourceData UpdateResource(ResourceData resource, QuotaData[] quotas)
		{
			RequireProvider();
			ResourceRecord record = ResolveResource(resource);
			ResourceRecord root = record.Root;
			CheckWarningLevel(resource.warningLevel);
			PoolData oldPool = PoolOf(record);
			PoolData newPool = oldPool;
			if (resource.poolId != null && resource.poolId != record.Data.poolId)
			{
				if (record.Child != null || Allocations(record) > 0)
					throw new ResourceNotAvailableException(record.Data.name);
				newPool = OwnPool(new PoolData((int) resource.poolId));
			}
			ArrayList oldQuotas = new ArrayList();
			if (quotas != null && quotas.Length > 0)
			{
				if (record.Parent != null)
					throw new RMInvalidOperationException("Updates only allowed by the current owner of resource");
				CheckQuotas(root.Service.QuotaGroups[0], quotas);
				foreach (QuotaData quota in root.Quotas)
				{
					QuotaData copy = new QuotaData();
					copy.isFinite = quota.isFinite;
					copy.limit = quota.limit;
					copy.real_limit = quota.real_limit;
					oldQuotas.Add(copy);
					foreach (QuotaData given in quotas)
					{
						if (TypeKey(given.quotaTypeId) != TypeKey(quota.quotaTypeId))
							continue;
						quota.isFinite = !Unlimited(given);
						quota.limit = quota.isFinite ? given.limit : QuotaData.QUOTA_INFINITY_LIMIT;
						quota.real_limit = !quota.isFinite ? null : given.real_limit != null ? given.real_limit : quota.limit;
					}
				}
			}
			record.Data.poolId = newPool.id;
			string reason = null;
			DetailsOf(record, false, false, true);
			foreach (QuotaData quota in record.Root.Quotas)
			{
				if (quota.isFinite && quota.allocated > quota.limit)
					reason = "New quotas are below the allocated quotas for the resource";
			}
			if (reason == null && (Overdrawn(PoolQuotas(oldPool)) != null || Overdrawn(PoolQuotas(newPool)) != null))
				reason = "New quotas for Resource are below Pool needs";
			if (reason != null)
			{
				record.Data.poolId = oldPool.id;
				for (int i = 0; i < oldQuotas.Count; i++)
				{
					QuotaData quota = (QuotaData) root.Quotas[i];
					quota.isFinite = ((QuotaData) oldQuotas[i]).isFinite;
					quota.limit = ((QuotaData) oldQuotas[i]).limit;
					quota.real_limit = ((QuotaData) oldQuotas[i]).real_limit;
				}
				throw new ResourceQuotasNotUpdatableException(record.Data.name, (int) record.Data.id, reason);
			}
			if (resource.name != null)
				record.Data.name = resource.name;
			record.Data.warningLevel = resource.warningLevel;
			if (resource.config != null)
				root.Data.config = resource.config;
			return ResourceOut(record);
		}

		/// <summary>
		/// Hands a whole server (a resource of the caller's that nothing is placed on)
		/// to an organization under it, as a dedicated server in that organization's
		/// default pool.
		/// </summary>
		public ResourceData DelegateResource(ResourceData resource, OUKey ou)
		{
			RequireProvider();
			ResourceRecord record = ResolveResource(resource);
			PoolData pool = PoolOf(record);
			if (PoolOwner(pool) != caller.OU)
				throw new ObjectNotAuthorizedException("Resource", record.Data.name, "the resource belongs to another organization");
			if (record.Child != null)
				throw new CannotDelegateResourceException(record.Data.name, (int) record.Data.id, "it is delegated already");
			if (record.Data.resourceTypeData.isDelegatable == false)
				throw new CannotDelegateResourceException(record.Data.name, (int) record.Data.id, "resources of its type cannot be delegated");
			if (Allocations(record) > 0)
				throw new CannotDelegateResourceException(record.Data.name, (int) record.Data.id, "sites are placed on it");
			OURecord target = Resolve(ou, OURecord.RESELLER);
			ResourceRecord child = new ResourceRecord();
			child.Data = (ResourceData) record.Data.Clone();
			child.Data.id = store.NextId();
			child.Data.poolId = DefaultPool(target, true).id;
			child.Server = record.Server;
			child.Service = record.Service;
			child.Parent = record;
			record.Child = child;
			store.Resources.Add(child);
			if (Overdrawn(PoolQuotas(pool)) != null)
			{
				record.Child = null;
				store.Resources.Remove(child);
				throw new CannotDelegateResourceException(record.Data.name, (int) record.Data.id, "its pool gave out what the server holds");
			}
			return ResourceOut(child);
		}

		/// <summary>
		/// Takes a dedicated server back from the organization it was handed to (the
		/// resource named is the delegate, or the one it was made of): refused while
		/// that organization placed sites on it or gave out what it holds.
		/// </summary>
		public void UndelegateResource(ResourceData rd)
		{
			RequireProvider();
			ResourceRecord record = ResolveResource(rd);
			if (record.Parent == null && record.Child != null)
				record = record.Child;
			if (record.Parent == null)
				throw new CannotUndelegateRootResourceException(record.Data.name);
			PoolData pool = PoolOf(record);
			if (record.Child != null || Allocations(record) > 0)
				throw new ResourceNeedsCleanupException(record.Data.name);
			record.Parent.Child = null;
			store.Resources.Remove(record);
			if (Overdrawn(PoolQuotas(pool)) != null)
			{
				record.Parent.Child = record;
				store.Resources.Add(record);
				throw new CannotUndelegateResourceException(pool.name, (int) pool.id, record.Data.name, (int) record.Data.id,
					"the pool gave out what the server holds");
			}
		}

		/// <summary>The sites' services placed on the resource, as capacities allocated on it.</summary>
		public CapacityDataList GetResourceAllocations(SearchObject search, ResourceData resource)
		{
			RequireProvider();
			ResourceRecord record = ResolveResource(resource);
			ArrayList allocations = new ArrayList();
			foreach (OURecord site in Sites())
			{
				foreach (VirtualServiceInfo info in site.Services)
				{
					bool placed = false;
					foreach (VirtualServiceComponentData data in info.VirtualServiceComponents)
					{
						for (ResourceRecord r = record; r != null; r = r.Child)
							placed |= data.ResourceID == r.Data.id;
					}
					if (!placed)
						continue;
					CapacityData capacity = new CapacityData(info.VirtualService.VirtualServiceID.ID);
					capacity.poolId = info.VirtualService.PoolID;
					capacity.debitPoolId = info.VirtualService.PoolID;
					foreach (PoolData pool in store.Pools)
					{
						if (pool.id == info.VirtualService.PoolID)
						{
							capacity.debitPoolName = pool.name;
							capacity.poolData = (PoolData) MinonexFormatter.Deserialize(MinonexFormatter.Serialize(pool));
						}
					}
					capacity.poolData.roleData = RoleOf(site);
					capacity.resourceId = record.Data.id;
					capacity.resourceName = record.Data.name;
					capacity.resourceRoleId = PoolOf(record).roleId;
					capacity.quotaGroupData = record.Data.quotaGroupData;
					allocations.Add(capacity);
				}
			}
			return CapacityListOf(Query.Run(allocations, search, new Query.RowOf(CapacityRowOf)));
		}

		/// <summary>
		/// The resources of a pool (and of the pools it bought capacity from) that run
		/// every component of the virtual service and have room for one more instance of each.
		/// </summary>
		public ResourceDetails[] ListAllocatableResources(SearchObject so, PoolData pool, VirtualServiceInfo vsi)
		{
			RequireProvider();
			PoolData stored = ResolvePool(pool);
			ArrayList found = new ArrayList();
			foreach (ResourceRecord resource in ResourcesFor(stored))
			{
				bool fits = true;
				if (vsi != null && vsi.VirtualServiceComponents != null)
				{
					ServiceInfo service = vsi.ServiceID == null ? null : store.FindService(vsi.ServiceID);
					foreach (VirtualServiceComponentData data in vsi.VirtualServiceComponents)
					{
						ServiceComponentData component = service == null ? FindComponent(data.ServiceComponentID) : CatalogueComponent(service, data);
						fits &= component != null && Runs(resource, component) && HasRoom(resource, component);
					}
				}
				if (fits)
					found.Add(resource);
			}
			ArrayList details = new ArrayList();
			foreach (ResourceRecord resource in Query.Run(found, so, new Query.RowOf(ResourceRowOf)).Page)
				details.Add(DetailsOf(resource, true, true, true));
			return (ResourceDetails[]) details.ToArray(typeof(ResourceDetails));
		}

		/// <summary>The caller's resources of a quota group in a pool that may be handed on: not delegated, nothing placed on them.</summary>
		public ResourceDataList ListDelegatableResources(SearchObject so, QuotaGroupData qg, PoolData pool)
		{
			RequireProvider();
			ArrayList found = new ArrayList();
			// with no pool named, the servers of all the caller's own pools
			foreach (ResourceRecord resource in pool == null ? ResourcesInPools(caller.OU, null) : ResourcesInPools(null, OwnPool(pool)))
			{
				if (resource.Child == null && resource.Data.resourceTypeData.isDelegatable != false && Allocations(resource) == 0
					&& (qg == null || qg.id == null || String.Compare(qg.id, resource.Data.quotaGroupId, true) == 0))
					found.Add(resource);
			}
			Query query = Query.Run(found, so, new Query.RowOf(ResourceRowOf));
			ArrayList items = new ArrayList();
			foreach (ResourceRecord resource in query.Page)
				items.Add(ResourceOut(resource));
			ResourceDataList list = new ResourceDataList();
			list.items = (ResourceData[]) items.ToArray(typeof(ResourceData));
			list.totalCount = query.Total;
			return list;
		}

		/// <summary>The registered resource a capacity is provisioned on (a capacity bought is on none: DBNoMatch).</summary>
		public ResourceData GetRealResource(CapacityData capacity)
		{
			CapacityRecord record = ResolveCapacity(capacity);
			if (record.Data.resourceId == null)
				throw new DBNoMatchException();
			return ResourceOut(ResolveResource(new ResourceData((int) record.Data.resourceId)).Root);
		}

		// ---- placing a site's components ----

		private static bool Runs(ResourceRecord resource, ServiceComponentData component)
		{
			return resource.Root.Components.Contains(component);
		}

		/// <summary>Whether the resource's instance quota of the component has room for one more site.</summary>
		private bool HasRoom(ResourceRecord resource, ServiceComponentData component)
		{
			string type = InstanceQuota(component);
			if (type == null)
				return true;
			foreach (QuotaData quota in resource.Root.Quotas)
			{
				if (TypeKey(quota.quotaTypeId) == TypeKey(type) && !Unlimited(quota))
					return InstanceAllocations(resource.Root, component) < Limit(quota);
			}
			return true;
		}

		/// <summary>The resources a pool places on: those it holds, and those of the pools it bought capacity from.</summary>
		private ArrayList ResourcesFor(PoolData pool)
		{
			ArrayList found = new ArrayList();
			ArrayList seen = new ArrayList();
			CollectResources(pool, found, seen);
			return found;
		}

		private void CollectResources(PoolData pool, ArrayList found, ArrayList seen)
		{
			if (seen.Contains(pool.id))
				return;
			seen.Add(pool.id);
			foreach (ResourceRecord resource in store.Resources)
			{
				if (resource.Child == null && resource.Data.poolId == pool.id && !found.Contains(resource))
					found.Add(resource);
			}
			foreach (CapacityRecord capacity in store.Capacities)
			{
				if (capacity.Data.poolId != pool.id)
					continue;
				foreach (PoolData debit in store.Pools)
				{
					if (debit.id == capacity.Data.debitPoolId)
						CollectResources(debit, found, seen);
				}
			}
		}

		/// <summary>
		/// The resource a site's component goes on: the one asked for, else the first
		/// of the pool's that runs the component and has room. For a new component the
		/// pool must have an instance of it left (a component moved is counted already).
		/// </summary>
		private ResourceRecord Place(PoolData pool, ServiceComponentData component, int resourceId)
		{
			return Place(pool, component, resourceId, true);
		}

		private ResourceRecord Place(PoolData pool, ServiceComponentData component, int resourceId, bool added)
		{
			string type = InstanceQuota(component);
			if (type != null && added)
			{
				PoolQuota figure = (PoolQuota) PoolQuotas(pool)[TypeKey(type)];
				if (figure != null && figure.Finite && figure.Left < 1)
					throw new NotEnoughCapacityException(pool.name);
			}
			foreach (ResourceRecord resource in ResourcesFor(pool))
			{
				if (resourceId != 0 && resource.Data.id != resourceId)
					continue;
				if (Runs(resource, component) && HasRoom(resource, component) && resource.Root.Server.IsEnabled)
					return resource;
				if (resourceId != 0)
					throw new ResourceNotAvailableException(resource.Data.name);
			}
			if (resourceId != 0)
				throw new DBNoMatchException();
			throw new NoCapacityWithCorrectServiceFoundException(pool.name);
		}

		// ---- capacities ----

		private CapacityData CapacityOut(CapacityRecord capacity)
		{
			CapacityData data = capacity.Data;
			foreach (PoolData pool in store.Pools)
			{
				if (pool.id == data.poolId)
					data.poolData = PoolOut(pool);
				if (pool.id == data.debitPoolId)
					data.debitPoolName = pool.name;
			}
			return data;
		}

		private static object CapacityRowOf(object item)
		{
			CapacityData data = (CapacityData) item;
			CapacityRow row = new CapacityRow();
			row.CapacityId = data.id == null ? 0 : (int) data.id;
			row.PoolId = data.poolId;
			row.PoolName = data.poolData.name;
			row.DebitPoolId = data.debitPoolId;
			row.DebitPoolName = data.debitPoolName;
			row.RoleId = data.poolData.roleData.id;
			row.RoleName = data.poolData.roleData.name;
			row.QuotaGroupId = data.quotaGroupData.id;
			row.QuotaGroupDescription = data.quotaGroupData.description;
			row.ResourceId = data.resourceId;
			row.ResourceName = data.resourceName;
			row.Capacity = data;
			return row;
		}

		private static CapacityDataList CapacityListOf(Query query)
		{
			CapacityDataList list = new CapacityDataList();
			list.items = (CapacityData[]) query.Page.ToArray(typeof(CapacityData));
			list.totalCount = query.Total;
			return list;
		}

		/// <summary>The capacities held by or debited from a pool the caller may see, matching the search.</summary>
		private CapacityDataList Capacities(SearchObject search, PoolData holder, PoolData debit, OURecord role)
		{
			Sweep();
			ArrayList found = new ArrayList();
			foreach (CapacityRecord capacity in store.Capacities)
			{
				CapacityData data = CapacityOut(capacity);
				OURecord owner = PoolOwner(data.poolData);
				if (holder != null && data.poolId != holder.id)
					continue;
				if (debit != null && data.debitPoolId != debit.id)
					continue;
				if (role != null && owner != role)
					continue;
				bool seller = false;
				foreach (PoolData pool in store.Pools)
				{
					if (pool.id == data.debitPoolId && PoolOwner(pool).IsWithin(caller.OU))
						seller = true;
				}
				if (seller || owner.IsWithin(caller.OU))
					found.Add(data);
			}
			return CapacityListOf(Query.Run(found, search, new Query.RowOf(CapacityRowOf)));
		}

		/// <summary>A capacity the caller may see: held by or debited from a pool of its own or under it.</summary>
		private CapacityRecord ResolveCapacity(CapacityData key)
		{
			Sweep();
			foreach (CapacityRecord capacity in store.Capacities)
			{
				if (key == null || capacity.Data.id != key.id)
					continue;
				CapacityData data = CapacityOut(capacity);
				bool visible = PoolOwner(data.poolData).IsWithin(caller.OU);
				foreach (PoolData pool in store.Pools)
				{
					if (pool.id == data.debitPoolId && PoolOwner(pool).IsWithin(caller.OU))
						visible = true;
				}
				if (visible)
					return capacity;
			}
			throw new DBNoMatchException();
		}

		/// <summary>The catalogue service whose quotas the quota types belong to (the first with any of them).</summary>
		private ServiceInfo ServiceOfQuotas(ArrayList quotas)
		{
			foreach (ServiceInfo service in store.Catalogue)
			{
				foreach (QuotaGroupDetails group in service.QuotaGroups)
				{
					foreach (QuotaTypeData type in group.quotaTypes)
					{
						foreach (QuotaData quota in quotas)
						{
							if (TypeKey(quota.quotaTypeId) == TypeKey(type.id))
								return service;
						}
					}
				}
			}
			return store.Catalogue.Count == 0 ? null : (ServiceInfo) store.Catalogue[0];
		}

		public CapacityDetails GetCapacity(CapacityData capacity, bool getQuotas)
		{
			RequireProvider();
			CapacityRecord record = ResolveCapacity(capacity);
			CapacityDetails details = new CapacityDetails();
			details.CapacityData = CapacityOut(record);
			ServiceInfo service = ServiceOfQuotas(record.Quotas);
			details.Service = service == null ? null : service.Service;
			ArrayList quotas = new ArrayList();
			if (getQuotas)
			{
				foreach (QuotaData quota in record.Quotas)
				{
					QuotaExtData ext = new QuotaExtData();
					ext.QuotaData = quota;
					foreach (ServiceInfo s in store.Catalogue)
					{
						foreach (ServiceComponentData component in s.ServiceComponents)
						{
							if (Array.IndexOf(Store.QuotaTypeIds(component), quota.quotaTypeId) >= 0)
							{
								ext.ServiceComponent = component;
								ext.IsInstanceQuota = InstanceQuota(component) == quota.quotaTypeId;
							}
						}
					}
					quotas.Add(ext);
				}
			}
			details.CapacityQuotas = (QuotaExtData[]) quotas.ToArray(typeof(QuotaExtData));
			return details;
		}

		/// <summary>What the capacity's holder pool gave on: the capacities debited from it.</summary>
		public CapacityDataList GetCapacityAllocations(CapacityData capacity)
		{
			RequireProvider();
			CapacityRecord record = ResolveCapacity(capacity);
			return Capacities(null, null, new PoolData((int) record.Data.poolId), null);
		}

		/// <summary>The capacities the pool bought.</summary>
		public CapacityDataList ListAddedCapacitiesInPool(SearchObject search, PoolData pool)
		{
			RequireProvider();
			return Capacities(search, ResolvePool(pool), null, null);
		}

		/// <summary>The capacities the pool sold.</summary>
		public CapacityDataList ListUsedCapacitiesInPool(SearchObject search, PoolData pool)
		{
			RequireProvider();
			return Capacities(search, null, ResolvePool(pool), null);
		}

		public CapacityDataList ListCapacities(SearchObject search)
		{
			RequireProvider();
			return Capacities(search, null, null, null);
		}

		public CapacityDataList ListRoleCapacities(SearchObject search, RoleData role)
		{
			RequireProvider();
			OURecord owner = role == null || role.id == null ? null : store.FindOU((int) role.id);
			if (owner == null || !owner.IsWithin(caller.OU))
				throw new DBNoMatchException();
			return Capacities(search, null, null, owner);
		}

		/// <summary>
		/// Adds quotas to a capacity (the one the holder pool already bought of that
		/// group from the source pool, or a new one). Unless the quota group may be
		/// oversold, each finite amount must be left in the source pool, and an
		/// unlimited one only comes from a pool that has the type unlimited.
		/// </summary>
		private CapacityRecord Sell(PoolData source, PoolData holder, QuotaGroupDetails group, QuotaData[] quotas)
		{
			CheckQuotas(group, quotas);
			Hashtable figures = PoolQuotas(source);
			foreach (QuotaData quota in quotas)
			{
				PoolQuota figure = Figure(figures, quota.quotaTypeId);
				if (group.quotaGroup.allowOversell || !figure.Finite)
					continue;
				if (Unlimited(quota))
					throw new QuotaSoldExceededException(source.name, TypeName(quota.quotaTypeId) + ": unlimited asked, "
						+ Amount(figure.Left) + " left");
				if (Limit(quota) > figure.Left)
					throw new QuotaSoldExceededException(source.name, TypeName(quota.quotaTypeId) + ": " + Amount(Limit(quota))
						+ " asked, " + Amount(figure.Left) + " left");
			}
			CapacityRecord capacity = HeldCapacity(holder, source, group.quotaGroup);
			AddQuotas(capacity, group.quotaGroup, quotas);
			return capacity;
		}

		/// <summary>The capacity of the quota group that the holder pool bought from the source pool, made empty if there is none.</summary>
		private CapacityRecord HeldCapacity(PoolData holder, PoolData source, QuotaGroupData group)
		{
			foreach (CapacityRecord other in store.Capacities)
			{
				if (other.Data.poolId == holder.id && other.Data.debitPoolId == source.id
					&& String.Compare(other.Data.quotaGroupData.id, group.id, true) == 0)
					return other;
			}
			CapacityRecord capacity = new CapacityRecord();
			capacity.Data = new CapacityData(store.NextId());
			capacity.Data.poolId = holder.id;
			capacity.Data.debitPoolId = source.id;
			capacity.Data.quotaGroupData = group;
			store.Capacities.Add(capacity);
			return capacity;
		}

		/// <summary>Adds the amounts to the capacity's quotas (an unlimited one makes the quota unlimited).</summary>
		private void AddQuotas(CapacityRecord capacity, QuotaGroupData group, QuotaData[] quotas)
		{
			foreach (QuotaData quota in quotas)
			{
				QuotaData held = null;
				foreach (QuotaData other in capacity.Quotas)
				{
					if (TypeKey(other.quotaTypeId) == TypeKey(quota.quotaTypeId))
						held = other;
				}
				if (held == null)
				{
					held = new QuotaData();
					held.id = store.NextId();
					held.quotaGroupId = group.id;
					held.quotaTypeData = QuotaType(quota.quotaTypeId);
					held.quotaTypeId = held.quotaTypeData.id;
					held.isFinite = true;
					held.limit = 0;
					capacity.Quotas.Add(held);
				}
				if (Unlimited(quota) || !held.isFinite)
				{
					held.isFinite = false;
					held.limit = QuotaData.QUOTA_INFINITY_LIMIT;
				}
				else
					held.limit = Limit(held) + Limit(quota);
				held.real_limit = held.limit;
			}
		}

		/// <summary>
		/// Takes quotas back from a capacity (all of it when quotas is null). The holder
		/// pool must still cover what it gave out; else the capacity is left as it was.
		/// </summary>
		private void TakeBack(CapacityRecord capacity, QuotaData[] quotas)
		{
			ArrayList before = new ArrayList();
			foreach (QuotaData held in capacity.Quotas)
			{
				QuotaData copy = new QuotaData();
				copy.isFinite = held.isFinite;
				copy.limit = held.limit;
				before.Add(copy);
			}
			if (quotas == null)
			{
				foreach (QuotaData held in capacity.Quotas)
				{
					held.isFinite = true;
					held.limit = 0;
				}
			}
			else
			{
				foreach (QuotaData quota in quotas)
				{
					if (!Unlimited(quota) && Limit(quota) < 0)
						throw new QuotaCannotBeNagativeException(TypeName(quota.quotaTypeId), "a limit cannot be negative");
				}
				foreach (QuotaData quota in quotas)
				{
					foreach (QuotaData held in capacity.Quotas)
					{
						if (TypeKey(held.quotaTypeId) != TypeKey(quota.quotaTypeId))
							continue;
						if (Unlimited(quota))
						{
							held.isFinite = true;
							held.limit = 0;
						}
						else if (held.isFinite)
							held.limit = Math.Max(0, Limit(held) - Limit(quota));
						held.real_limit = held.limit;
					}
				}
			}
			PoolData holder = null;
			foreach (PoolData pool in store.Pools)
			{
				if (pool.id == capacity.Data.poolId)
					holder = pool;
			}
			string overdrawn = holder == null ? null : Overdrawn(PoolQuotas(holder));
			if (overdrawn != null)
			{
				for (int i = 0; i < before.Count; i++)
				{
					QuotaData held = (QuotaData) capacity.Quotas[i];
					held.isFinite = ((QuotaData) before[i]).isFinite;
					held.limit = held.real_limit = ((QuotaData) before[i]).limit;
				}
				ServiceInfo service = ServiceOfQuotas(capacity.Quotas);
				throw new CapacityQuotasNotUpdatableException(holder.name, service == null ? "" : service.Service.DisplayName,
					TypeName(overdrawn) + " is given out by the pool");
			}
			bool empty = true;
			foreach (QuotaData held in capacity.Quotas)
				empty &= held.isFinite && Limit(held) == 0;
			if (empty)
				store.Capacities.Remove(capacity);
		}

		/// <summary>
		/// Sells quotas of one of the caller's pools to a reseller under it (into the
		/// reseller's default pool, made if it has none), refused past what the pool has left.
		/// </summary>
		public CapacityData DelegateCapacity(PoolData srcPool, QuotaGroupData quotaGroup, OUKey ou, QuotaData[] quotas)
		{
			RequireProvider();
			PoolData source = OwnPool(srcPool);
			QuotaGroupDetails group = quotaGroup == null ? null : store.FindQuotaGroup(quotaGroup.id);
			if (group == null)
				throw new DBNoMatchException();
			OURecord target = Resolve(ou, OURecord.RESELLER);
			if (quotas == null || quotas.Length == 0)
				throw new CapacityNoQuotaException();
			bool made = DefaultPool(target, false) == null;
			PoolData holder = DefaultPool(target, true);
			try
			{
				return CapacityOut(Sell(source, holder, group, quotas));
			}
			catch (Exception)
			{
				if (made)
					store.Pools.Remove(holder);
				throw;
			}
		}

		/// <summary>
		/// The limits a reseller is given a service with in one of the caller's pools: sold to it as
		/// capacity from that pool, so that they can be added to and revoked; the service's own
		/// quotas keep nought of each, and the capacity sold is added to them when read.
		/// </summary>
		private QuotaData[] SellLimits(OURecord reseller, PoolData pool, QuotaData[] quotas)
		{
			QuotaGroupDetails group = store.FindQuotaGroup(quotas[0].quotaGroupId);
			if (group == null)
				throw new DBNoMatchException();
			Sell(OwnPool(pool), DefaultPool(reseller, true), group, quotas);
			QuotaData[] kept = new QuotaData[quotas.Length];
			for (int i = 0; i < quotas.Length; i++)
			{
				kept[i] = new QuotaData();
				kept[i].quotaGroupId = quotas[i].quotaGroupId;
				kept[i].quotaTypeId = quotas[i].quotaTypeId;
				kept[i].isFinite = true;
				kept[i].limit = 0;
			}
			return kept;
		}

		/// <summary>Takes quotas back from a capacity sold (all of it when quotas is null).</summary>
		public void UndelegateCapacity(CapacityData capacity, QuotaData[] quotas)
		{
			RequireProvider();
			CapacityRecord record = ResolveCapacity(capacity);
			OwnPool(new PoolData((int) record.Data.debitPoolId));
			TakeBack(record, quotas);
		}

		/// <summary>Takes quotas back that a role's pools bought from one of the caller's pools.</summary>
		public void RevokeCapacity(PoolData srcPool, RoleData role, QuotaGroupData quotaGroup, QuotaData[] quotas)
		{
			RequireProvider();
			PoolData source = OwnPool(srcPool);
			OURecord owner = role == null || role.id == null ? null : store.FindOU((int) role.id);
			if (owner == null || owner == caller.OU || !owner.IsWithin(caller.OU))
				throw new DBNoMatchException();
			foreach (CapacityRecord capacity in new ArrayList(store.Capacities))
			{
				CapacityData data = CapacityOut(capacity);
				if (data.debitPoolId == source.id && PoolOwner(data.poolData) == owner
					&& (quotaGroup == null || String.Compare(quotaGroup.id, data.quotaGroupData.id, true) == 0))
				{
					TakeBack(capacity, quotas);
					return;
				}
			}
			throw new CapacityNotFoundException(source.name);
		}

		/// <summary>
		/// Moves quotas of a capacity the caller's pool bought to another of its pools
		/// (bought from the same pool), refused when the first pool gave them out.
		/// </summary>
		public CapacityData TransferCapacity(CapacityData capacity, PoolData targetPool, QuotaData[] quotas)
		{
			RequireProvider();
			CapacityRecord record = ResolveCapacity(capacity);
			PoolData holder = OwnPool(new PoolData((int) record.Data.poolId));
			PoolData target = OwnPool(targetPool);
			if (target == holder)
				throw new TransferCapacityException("the capacity is in that pool already");
			PoolData source = null;
			foreach (PoolData pool in store.Pools)
			{
				if (pool.id == record.Data.debitPoolId)
					source = pool;
			}
			QuotaGroupDetails group = store.FindQuotaGroup(record.Data.quotaGroupData.id);
			if (quotas == null)
			{
				ArrayList all = new ArrayList();
				foreach (QuotaData held in record.Quotas)
				{
					QuotaData copy = new QuotaData();
					copy.quotaTypeId = held.quotaTypeId;
					copy.isFinite = held.isFinite;
					copy.limit = held.limit;
					all.Add(copy);
				}
				quotas = (QuotaData[]) all.ToArray(typeof(QuotaData));
			}
			foreach (QuotaData quota in quotas)
			{
				QuotaData held = null;
				foreach (QuotaData other in record.Quotas)
				{
					if (TypeKey(other.quotaTypeId) == TypeKey(quota.quotaTypeId))
						held = other;
				}
				if (held == null || (held.isFinite && (Unlimited(quota) || Limit(quota) > Limit(held))))
					throw new TransferCapacityException(TypeName(quota.quotaTypeId) + ": more than the capacity holds");
			}
			TakeBack(record, quotas);
			CapacityRecord moved = HeldCapacity(target, source, group.quotaGroup);
			AddQuotas(moved, group.quotaGroup, quotas);
			return CapacityOut(moved);
		}
	}
}
