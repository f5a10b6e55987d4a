using System;
using System.Collections;
using Minonex.ResourceManager;
using Minonex.WVH;

namespace Minonex.Client
{
	/// <summary>
	/// Finds by name what the engine keeps by key, for the objects the command-line tools
	/// build from XML: a service of the catalogue, one of its components or quota types, a pool.
	/// </summary>
	internal class Catalogue
	{
		public static ServiceInfo Service(string name, string version)
		{
			foreach (ServiceInfo service in Backend.ProvEngine.GetServiceInfoList())
			{
				if (String.Compare(service.Service.Name, name, true) == 0 && service.Service.Version == version)
					return service;
			}
			throw new ArgumentException(String.Format("There is no service {0} {1}.", name, version));
		}

		public static ServiceComponentData Component(ServiceInfo service, string name, string version)
		{
			foreach (ServiceComponentData component in service.ServiceComponents)
			{
				if (String.Compare(component.ComponentName, name, true) == 0 && component.ComponentVersion == version)
					return component;
			}
			throw new ArgumentException(String.Format("The service {0} has no component {1} {2}.", service.Name, name, version));
		}

		public static PoolData Pool(string name)
		{
			foreach (PoolData pool in Backend.ProvEngine.ListPools(null).items)
			{
				if (pool.name == name)
					return pool;
			}
			throw new ArgumentException(String.Format("There is no pool {0}.", name));
		}

		/// <summary>
		/// An amount of the service's quota type of that name (-1: unlimited).
		/// </summary>
		public static QuotaData Quota(ServiceInfo service, string typeName, double amount)
		{
			foreach (QuotaGroupDetails group in service.QuotaGroups)
			{
				foreach (QuotaTypeData type in group.quotaTypes)
				{
					if (String.Compare(type.name, typeName, true) == 0)
						return Quota(group.quotaGroup, type, amount);
				}
			}
			throw new ArgumentException(String.Format("The service {0} has no quota {1}.", service.Name, typeName));
		}

		/// <summary>
		/// The quotas of a reseller template's service or component config, whose keys are
		/// "quotaGroupId;quotaTypeId" and values the amounts (-1: unlimited).
		/// </summary>
		public static QuotaData[] Quotas(ServiceInfo service, IDictionary config)
		{
			ArrayList quotas = new ArrayList();
			if (config != null)
			{
				foreach (DictionaryEntry entry in config)
				{
					string[] ids = ((string) entry.Key).Split(';');
					foreach (QuotaGroupDetails group in service.QuotaGroups)
					{
						foreach (QuotaTypeData type in group.quotaTypes)
						{
							if (group.quotaGroup.id == ids[0] && type.id == ids[1])
								quotas.Add(Quota(group.quotaGroup, type, Convert.ToDouble(entry.Value)));
						}
					}
				}
			}
			return (QuotaData[]) quotas.ToArray(typeof(QuotaData));
		}

		/// <summary>The key of a quota in a reseller template's config.</summary>
		public static string QuotaKey(QuotaData quota)
		{
			return quota.quotaGroupId + ";" + quota.quotaTypeId;
		}

		private static QuotaData Quota(QuotaGroupData group, QuotaTypeData type, double amount)
		{
			QuotaData quota = new QuotaData();
			quota.quotaGroupId = group.id;
			quota.quotaTypeId = type.id;
			quota.quotaTypeData = type;
			quota.usage = 0.0;
			quota.isFinite = amount != QuotaData.QUOTA_INFINITY_LIMIT;
			if (quota.isFinite)
				quota.limit = amount;
			return quota;
		}
	}
}
