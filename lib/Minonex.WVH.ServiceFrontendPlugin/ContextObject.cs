using System;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// Where a plug-in's options form is shown, which the plug-in hands its form
	/// (Operation) so that the form can tell a site plan from a single site or
	/// server.
	/// </summary>
	public class ContextObject
	{
		/// <summary>
		/// The context of an options form: a single object being created, edited or
		/// shown, or a plan being made, changed, shown or removed. The plug-ins'
		/// spellings of one context share its value.
		/// </summary>
		public enum Operation
		{
			Create = 0,
			Add = Create,
			AddForm = Create,
			CreateService = Create,
			CreateDomain = Create,
			CREATE_NORMAL = Create,
			GENERIC = Create,

			Edit = 1,
			EditForm = Edit,
			EditService = Edit,
			EditDomain = Edit,
			EDIT_NORMAL = Edit,
			EDIT = Edit,

			Overview = 2,
			View = Overview,
			OverviewForm = Overview,
			OverviewService = Overview,
			OverviewDomain = Overview,
			OVERVIEW_NORMAL = Overview,
			OVERVIEW = Overview,

			CreateSitePlan = 3,
			CREATE_SITE_PLAN = CreateSitePlan,
			CREATE_SITEPLAN = CreateSitePlan,
			AddPlan = CreateSitePlan,
			AddInstance = CreateSitePlan,
			DragDrop = CreateSitePlan,
			SitePlanSave = CreateSitePlan,
			ServicesPlanCreate = CreateSitePlan,
			ServerPlanCreate = CreateSitePlan,

			EditSitePlan = 4,
			EDIT_SITE_PLAN = EditSitePlan,
			EDIT_SITEPLAN = EditSitePlan,
			EditPlan = EditSitePlan,
			EditInstance = EditSitePlan,
			SitePlanEdit = EditSitePlan,
			ServicesPlanEdit = EditSitePlan,
			ServerPlanModify = EditSitePlan,

			OverviewSitePlan = 5,
			OVERVIEW_SITE_PLAN = OverviewSitePlan,
			OVERVIEW_SITEPLAN = OverviewSitePlan,
			ViewSitePlan = OverviewSitePlan,
			OverviewInstance = OverviewSitePlan,
			SitePlanOverview = OverviewSitePlan,
			ServicesPlanDetailView = OverviewSitePlan,

			DeletePlan = 6,

			ResellerPlanCreate = 7
		}
	}
}
