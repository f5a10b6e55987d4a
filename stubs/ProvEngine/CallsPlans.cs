// Part of the stand-in for the provisioning engine: the plans (templates) an organization offers, user plans
// of a site for its users, site and reseller plans of the ISP or a reseller. A plan belongs to the organization
// that made it and only that organization sees it; its name is unique among that organization's plans of a kind.
using System;
using System.Collections;
using LanmeFen.DataBase;
using Minonex.WVH;

namespace Minonex.ProvEngine.WWP
{
	public partial class EngineCalls
	{
		private const string USER_PLAN = "User";
		private const string SITE_PLAN = "Site";
		private const string RESELLER_PLAN = "Reseller";

		/// <summary>The caller's own plans of a kind, in the order they were added.</summary>
		private ArrayList OwnPlans(string kind)
		{
			ArrayList plans = new ArrayList();
			foreach (PlanRecord plan in store.Plans)
			{
				if (plan.Kind == kind && plan.Owner == caller.OU)
					plans.Add(plan);
			}
			return plans;
		}

		/// <summary>The caller's own plan of a kind that the key names.</summary>
		private PlanRecord ResolvePlan(string kind, PlanDefKey key)
		{
			if (key != null)
			{
				foreach (PlanRecord plan in OwnPlans(kind))
				{
					if ((key.ID != 0 && plan.ID == key.ID)
						|| (key.ID == 0 && String.Compare(plan.Info.Plan.Name, key.Name, true) == 0))
						return plan;
				}
			}
			throw new DBNoMatchException();
		}

		/// <summary>Refuses a plan without a name, or with the name of another of the caller's plans of its kind.</summary>
		private void CheckPlanName(string kind, PlanDefData data, PlanRecord self)
		{
			if (data == null || data.Name == null || data.Name.Trim() == "")
				throw new ValidationRequiredButEmptyException();
			foreach (PlanRecord plan in OwnPlans(kind))
			{
				if (plan != self && String.Compare(plan.Info.Plan.Name, data.Name, true) == 0)
					throw new DBDuplicateKeyException(PlanDefData.TABLE_NAME, "Name");
			}
		}

		/// <summary>
		/// Gives each service of a plan, and each of its components, their keys and names from the
		/// catalogue, as the wizards name a service only by its plan config's ServiceID and a component
		/// by its ServiceComponentID.
		/// </summary>
		private void CompletePlanServices(PlanDefInfo info)
		{
			if (info.ServiceList == null)
				return;
			foreach (ComponentBundle bundle in info.ServiceList)
			{
				ServicePlanConfigInfo service = bundle as ServicePlanConfigInfo;
				if (service == null || service.ServicePlanConfig == null)
					continue;
				ServiceKey key = service.ServiceID != null ? service.ServiceID : service.ServicePlanConfig.ServiceID;
				ServiceInfo known = key == null ? null : store.FindService(key);
				if (known == null)
					continue;
				service.ServiceID = known.ServiceID;
				service.Name = known.Name;
				service.ServicePlanConfig.ServiceID = known.ServiceID;
				service.ServicePlanConfig.Name = known.Name;
				service.ServicePlanConfig.Version = known.Service.Version;
				service.ServicePlanConfig.DisplayName = known.Service.DisplayName;
				if (service.ComponentList == null)
					continue;
				foreach (ComponentData component in service.ComponentList)
				{
					ServiceComponentData catalogued = CatalogueComponent(known, component);
					if (catalogued == null)
						continue;
					component.ServiceComponentID = catalogued.ServiceComponentID;
					component.ComponentID = catalogued.ComponentID;
					component.ComponentName = catalogued.ComponentName;
					component.ComponentVersion = catalogued.ComponentVersion;
					component.DisplayName = catalogued.DisplayName;
					ServiceComponentPlanConfigData planned = component as ServiceComponentPlanConfigData;
					if (planned != null)
					{
						planned.Name = catalogued.ComponentName;
						planned.Version = catalogued.ComponentVersion;
					}
				}
			}
		}

		private PlanDefKey AddPlan(string kind, PlanDefInfo info)
		{
			CheckPlanName(kind, info.Plan, null);
			CompletePlanServices(info);
			PlanRecord plan = new PlanRecord();
			plan.ID = store.NextId();
			plan.Kind = kind;
			plan.Owner = caller.OU;
			plan.Info = info;
			info.Plan.PlanDefID = new PlanDefKey(plan.ID);
			info.Plan.PlanDefID.Name = info.Plan.Name;
			info.Plan.OUID = caller.OU.Data.OUID;
			store.Plans.Add(plan);
			Step("Add" + kind + "Template " + info.Plan.Name);
			return info.Plan.PlanDefID;
		}

		/// <summary>Replaces a plan's definition; it keeps its key and owner.</summary>
		private void SetPlan(string kind, PlanDefInfo info)
		{
			PlanRecord plan = ResolvePlan(kind, info.Plan == null ? null : info.Plan.PlanDefID);
			CheckPlanName(kind, info.Plan, plan);
			CompletePlanServices(info);
			info.Plan.PlanDefID = new PlanDefKey(plan.ID);
			info.Plan.PlanDefID.Name = info.Plan.Name;
			info.Plan.OUID = caller.OU.Data.OUID;
			plan.Info = info;
		}

		private void DeletePlan(string kind, PlanDefKey key)
		{
			store.Plans.Remove(ResolvePlan(kind, key));
		}

		private static object PlanDataOf(object item)
		{
			return ((PlanRecord) item).Info.Plan;
		}

		/// <summary>The caller's own plans of a kind that match the search, one page of them.</summary>
		private Query PlanQuery(string kind, SearchObject search)
		{
			return Query.Run(OwnPlans(kind), search, new Query.RowOf(PlanDataOf));
		}

		// ---- a site's user plans ----

		public PlanDefKey AddUserTemplate(UserPlanInfo info)
		{
			RequireAdmin();
			return AddPlan(USER_PLAN, info);
		}

		public UserPlanInfo GetUserTemplateInfo(PlanDefKey templateKey)
		{
			return (UserPlanInfo) ResolvePlan(USER_PLAN, templateKey).Info;
		}

		public void SetUserTemplateInfo(UserPlanInfo info)
		{
			RequireAdmin();
			SetPlan(USER_PLAN, info);
		}

		public void DeleteUserTemplate(PlanDefKey templateKey)
		{
			RequireAdmin();
			DeletePlan(USER_PLAN, templateKey);
		}

		public UserPlanInfoList GetUserTemplateInfoList(SearchObject search)
		{
			Query query = PlanQuery(USER_PLAN, search);
			ArrayList plans = new ArrayList();
			foreach (PlanRecord plan in query.Page)
				plans.Add(plan.Info);
			UserPlanInfoList list = new UserPlanInfoList();
			list.plans = (UserPlanInfo[]) plans.ToArray(typeof(UserPlanInfo));
			list.totalCount = query.Total;
			return list;
		}

		// ---- site plans of a provider ----

		public PlanDefKey AddSiteTemplate(SitePlanInfo info)
		{
			RequireProvider();
			return AddPlan(SITE_PLAN, info);
		}

		public SitePlanInfo GetSiteTemplateInfo(PlanDefKey templateKey)
		{
			return (SitePlanInfo) ResolvePlan(SITE_PLAN, templateKey).Info;
		}

		public void SetSiteTemplateInfo(SitePlanInfo info)
		{
			RequireProvider();
			SetPlan(SITE_PLAN, info);
		}

		public void DeleteSiteTemplate(PlanDefKey templateKey)
		{
			RequireProvider();
			DeletePlan(SITE_PLAN, templateKey);
		}

		public SitePlanInfoList GetSiteTemplateInfoList(SearchObject search)
		{
			Query query = PlanQuery(SITE_PLAN, search);
			ArrayList plans = new ArrayList();
			foreach (PlanRecord plan in query.Page)
				plans.Add(plan.Info);
			SitePlanInfoList list = new SitePlanInfoList();
			list.plans = (SitePlanInfo[]) plans.ToArray(typeof(SitePlanInfo));
			list.totalCount = query.Total;
			return list;
		}

		// ---- reseller plans of a provider ----

		public PlanDefKey AddResellerTemplate(ResellerPlanInfo info)
		{
			RequireProvider();
			return AddPlan(RESELLER_PLAN, info);
		}

		public ResellerPlanInfo GetResellerTemplateInfo(PlanDefKey templateKey)
		{
			return (ResellerPlanInfo) ResolvePlan(RESELLER_PLAN, templateKey).Info;
		}

		public void SetResellerTemplateInfo(ResellerPlanInfo info)
		{
			RequireProvider();
			SetPlan(RESELLER_PLAN, info);
		}

		public void DeleteResellerTemplate(PlanDefKey templateKey)
		{
			RequireProvider();
			DeletePlan(RESELLER_PLAN, templateKey);
		}

		public ResellerPlanInfoList GetResellerTemplateInfoList(SearchObject search)
		{
			Query query = PlanQuery(RESELLER_PLAN, search);
			ArrayList plans = new ArrayList();
			foreach (PlanRecord plan in query.Page)
				plans.Add(plan.Info);
			ResellerPlanInfoList list = new ResellerPlanInfoList();
			list.plans = (ResellerPlanInfo[]) plans.ToArray(typeof(ResellerPlanInfo));
			list.totalCount = query.Total;
			return list;
		}
	}
}
