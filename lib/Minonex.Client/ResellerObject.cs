using System;
using System.Collections;
using Minonex.ResourceManager;
using Minonex.WVH;

namespace Minonex.Client
{
	/// <summary>
	/// A reseller as the command-line tools change it: a new one, made from a reseller template
	/// of the login with the reseller's data and administrator, or an existing one by short
	/// name. Capacity of a service in a pool is sold to it or revoked from it by quota type
	/// name; Save sends the reseller and the capacity changes to the engine.
	/// </summary>
	public class ResellerObject
	{
		private OUKey m_Key;
		private ResellerData m_Data;
		private UserData m_Admin;
		private ResellerPlanInfo m_Template;
		private ArrayList m_Changes = new ArrayList();

		/// <summary>A sale (or revocation) of capacity of one quota group, waiting for Save.</summary>
		private class CapacityChange
		{
			public bool Revoke;
			public PoolData Pool;
			public QuotaGroupData QuotaGroup;
			public QuotaData[] Quotas;
		}

		public ResellerObject(string templateName, ResellerData data, UserData admin)
		{
			m_Data = data;
			m_Admin = admin;
			m_Template = Backend.ProvEngine.GetResellerTemplateInfo(new PlanDefKey(templateName));
		}

		public ResellerObject(string shortname)
		{
			m_Key = new OUKey(shortname);
			m_Data = Backend.ProvEngine.GetResellerInfo(m_Key).Reseller;
		}

		/// <summary>Whether the reseller's administrators may log in to the control panel.</summary>
		public bool EnableControlPanel
		{
			get { return m_Data.AdministrativeAccess; }
			set { m_Data.AdministrativeAccess = value; }
		}

		/// <summary>The reseller's capacity of the service in the pool: its quotas by quota type name.</summary>
		public Hashtable GetCapacity(string serviceName, string serviceVersion, string poolName)
		{
			Hashtable quotas = new Hashtable();
			ServiceInfo service = Catalogue.Service(serviceName, serviceVersion);
			foreach (ResellerServiceInfo capacity in Backend.ProvEngine.GetResellerCapacity(m_Key, Catalogue.Pool(poolName)))
			{
				if (capacity.ServiceID.ID == service.ServiceID.ID && capacity.Quotas != null)
				{
					foreach (QuotaData quota in capacity.Quotas)
						quotas[quota.quotaTypeData.name] = quota;
				}
			}
			return quotas;
		}

		/// <summary>Sells the reseller the amounts (by quota type name) of the service from the pool.</summary>
		public void AddCapacity(string serviceName, string serviceVersion, Hashtable quotaNeeds, string poolName)
		{
			Change(false, serviceName, serviceVersion, quotaNeeds, poolName);
		}

		/// <summary>Takes the amounts (by quota type name) of the service back into the pool.</summary>
		public void RevokeCapacity(string serviceName, string serviceVersion, Hashtable quotaNeeds, string poolName)
		{
			Change(true, serviceName, serviceVersion, quotaNeeds, poolName);
		}

		/// <summary>
		/// Adds a new reseller with the template's services, or sets an existing one's data;
		/// then sells or revokes the capacity asked for.
		/// </summary>
		public void Save()
		{
			if (m_Key == null)
			{
				CreateResellerInfo info = new CreateResellerInfo();
				info.Reseller = m_Data;
				info.Services = ServicesOf(m_Template);
				m_Key = Backend.ProvEngine.AddReseller(info, m_Admin);
			}
			else
			{
				Backend.ProvEngine.SetResellerData(m_Key, m_Data);
			}

			foreach (CapacityChange change in m_Changes)
			{
				if (change.Revoke)
					Backend.ProvEngine.RevokeCapacity(change.Pool, new RoleData(m_Data.RoleID), change.QuotaGroup, change.Quotas);
				else
					Backend.ProvEngine.DelegateCapacity(change.Pool, change.QuotaGroup, m_Key, change.Quotas);
			}
			m_Changes.Clear();
		}

		/// <summary>Queues a change for each quota group the amounts fall in.</summary>
		private void Change(bool revoke, string serviceName, string serviceVersion, Hashtable amounts, string poolName)
		{
			ServiceInfo service = Catalogue.Service(serviceName, serviceVersion);
			PoolData pool = Catalogue.Pool(poolName);
			Hashtable byGroup = new Hashtable();
			foreach (DictionaryEntry entry in amounts)
			{
				QuotaData quota = Catalogue.Quota(service, (string) entry.Key, Convert.ToDouble(entry.Value));
				CapacityChange change = (CapacityChange) byGroup[quota.quotaGroupId];
				if (change == null)
				{
					change = new CapacityChange();
					change.Revoke = revoke;
					change.Pool = pool;
					change.QuotaGroup = new QuotaGroupData();
					change.QuotaGroup.id = quota.quotaGroupId;
					change.Quotas = new QuotaData[0];
					byGroup[quota.quotaGroupId] = change;
					m_Changes.Add(change);
				}
				ArrayList quotas = new ArrayList(change.Quotas);
				quotas.Add(quota);
				change.Quotas = (QuotaData[]) quotas.ToArray(typeof(QuotaData));
			}
		}

		/// <summary>The services of a new reseller: each service of the template with its quotas and components.</summary>
		private static CreateResellerServiceInfo[] ServicesOf(ResellerPlanInfo template)
		{
			ArrayList services = new ArrayList();
			foreach (ServicePlanConfigInfo plan in template.ServicePlanConfigs)
			{
				ServicePlanConfig config = plan.ServicePlanConfig;
				ServiceInfo known = Catalogue.Service(config.Name, config.Version);
				CreateResellerServiceInfo service = new CreateResellerServiceInfo();
				service.Service = known.ServiceID;
				if (config.DefaultPoolName != null)
					service.Pool = Catalogue.Pool(config.DefaultPoolName);
				service.Quotas = Catalogue.Quotas(known, config.config);
				ArrayList components = new ArrayList();
				foreach (ServiceComponentPlanConfigData component in plan.ServiceComponentPlanConfigs)
				{
					CreateResellerServiceComponentInfo c = new CreateResellerServiceComponentInfo();
					c.ServiceComponent = component.ServiceComponentID;
					c.Quotas = Catalogue.Quotas(known, component.config);
					components.Add(c);
				}
				service.ServiceComponents = (CreateResellerServiceComponentInfo[]) components.ToArray(typeof(CreateResellerServiceComponentInfo));
				services.Add(service);
			}
			return (CreateResellerServiceInfo[]) services.ToArray(typeof(CreateResellerServiceInfo));
		}
	}
}
