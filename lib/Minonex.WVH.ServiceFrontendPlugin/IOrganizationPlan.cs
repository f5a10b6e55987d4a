using System;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// What a service or component plug-in brings to site plans: the forms of its
	/// plan options and the quotas a plan sets for it.
	/// </summary>
	public interface IOrganizationPlan
	{
		ServiceComponentForm CreateSitePlan();
		ServiceComponentForm EditSitePlan();
		ServiceComponentForm OverviewSitePlan();
		QuotaObject[] QuotaObjects { get; }
	}
}
