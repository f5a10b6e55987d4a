/*
 * Lists reseller plans. Marketing users see every plan with a status column, edit links and an add
 * link. Other users see only enabled plans, with no status column or edit links.
 * ResellerPlanDataSource fetches the plans from the provisioning engine and adds an Enabled filter
 * when asked.
 */
namespace Minonex.CP.ispadmin.resellerplans
{
	using System;
	using LanmeFen.UI;
	using Minonex.CP.common.widgets.plans;
	using Minonex.CP.Lib;

	public class ListPlans : ISPAdminPage
	{
	    public override void RenderForm ()
	    {
	        Html html = new Html ();
	
	        PlanList list = new PlanList ();
	        list.Title = _ ("Manage plans");
	
	        HelpId = "list_reseller_plans";
	        list.OverviewUrl = "overview.aspx";
	        list.EditUrl = "edit_reseller_template.aspx";
	
	        ResellerPlanDataSource data = new ResellerPlanDataSource ();
	        list.DataSource = data;
	
	        if (Minonex.CP.Lib.Globals.IsMarketing) {
	            data.ShowOnlyActiveRecords = false;
	            list.GlobalActions.Add (new ToolbarLink (_ ("Add a new plan"), "add_reseller_template.aspx"));
	        }
	        else {
	            list.ShowStatusColumn = false;
	            // Clearing EditUrl removes the edit link for non-marketing users.
	            list.EditUrl = null;
	            data.ShowOnlyActiveRecords = true;
	        }
	
	        html += list;
	        SetHtml (html);
	    }
	}
	public class ResellerPlanDataSource : PlansDataSource
	{
	    public bool ShowOnlyActiveRecords = false;
	
	    protected override PlanInfoList LoadPlanList (LanmeFen.DataBase.SearchObject search)
	    {
	        // Adds Enabled = 1 to the caller's search object, so the filter stays on that object
	        // afterwards.
	        if (ShowOnlyActiveRecords) {
	            search.AddComparison (new LanmeFen.DataBase.Comparison ("Enabled", 1));
	        }
	
	        Minonex.WVH.IProvEngineConn pe = Minonex.CP.ConnectionManager.CurrentProvEngine ();
	        Minonex.WVH.ResellerPlanInfoList planList = pe.GetResellerTemplateInfoList (search);
	
	        PlanInfoList resultList = new PlanInfoList ();
	
	        // Only the total count and the plan array are copied into the generic list type.
	        resultList.totalCount = planList.totalCount;
	        resultList.plans = planList.plans;
	
	        return resultList;
	    }
	
	    protected override Minonex.WVH.ServiceFrontendPlugin.IPageNavigation getServicePlugin (Minonex.WVH.ServiceComponentID pluginID)
	    {
	        return Minonex.CP.services.ServiceManager.GetVirtualService (pluginID);
	    }
	}
}
