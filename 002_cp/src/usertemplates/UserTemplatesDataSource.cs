/*
 * Supplies the user template list with its rows and plugins. LoadPlanList asks the current
 * provisioning engine for templates matching the search and copies the total count and plans into
 * a generic PlanInfoList; getServicePlugin resolves a service plugin by id through ServiceManager.
 */
using System.Web;
using Minonex.WVH;
using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Microsoft.Web.UI.WebControls;
using Minonex.CP;
using Minonex.CP.Lib;
using Minonex.CP.common;
using Minonex.CP.common.widgets.plans;
using Minonex.CP.services;
using Minonex.WVH.ServiceFrontendPlugin;


namespace Minonex.CP.siteadmin.usertemplates
{
    public class UserTemplatesDataSource : PlansDataSource
	{
        protected override PlanInfoList LoadPlanList(SearchObject search)
        {
			IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine();
			UserPlanInfoList userPlanList = provEngine.GetUserTemplateInfoList(search);

			PlanInfoList planList = new PlanInfoList();
			planList.totalCount = userPlanList.totalCount;
			planList.plans = userPlanList.plans;
			return planList;
        }

        protected override IPageNavigation getServicePlugin(ServiceComponentID pluginID)
        {
			return ServiceManager.GetVirtualServiceUser(pluginID);
        }
	}
}
