/*
 * Read-only overview page of one reseller plan. It shows the plan's name and settings in a
 * view-mode form, followed by each plan service's quota limits and, when pools exist, that
 * service's default pool. RenderCanvas fetches the current reseller's info and the quota types.
 * For each plan service it finds the matching reseller service and overwrites its quotas with the
 * plan's configured limits before drawing a quota table. InitializePageData fills the form that
 * RenderCanvas creates, so RenderCanvas must run first.
 */
namespace Minonex.CP.ispadmin.reseller_plans
{
	using System;
	using System.Collections;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using LanmeFen.DataBase;
	using Minonex.ResourceManager;
	using Minonex.WVH;
	using Minonex.CP.Lib;
	using Minonex.CP.Lib.CPExceptions;
	using Minonex.CP.Lib.Util;
	using Minonex.CP.Lib.Widgets;
	using Minonex.CP.ispadmin.rm;
	using System.Web.UI.WebControls;

	public class OverviewResellerPlan : ResellerTemplatePage
	{
	    private PlanForm m_plan_form;
	    /// <summary>
	    /// Filled in RenderCanvas before any quota conversion, because QuotaHashAsQuotaData looks
	    /// up quota type data in it.
	    /// </summary>
	    private QuotaTypeData[] quotaTypes;
	
	    protected override void InitializePageData ()
	    {
	        // m_plan_form is only created in RenderCanvas, so this call needs that method to have
	        // run already.
	        m_plan_form.LoadForm (PlanInfo.ResellerPlan);
	    }
	
	    protected override void RenderCanvas ()
	    {
	        SetDiveInToolbar (new ResellerTemplateSingularToolbar (PlanInfo));
	        Html html = new Html ();
	        m_plan_form = new PlanForm (true);
	
	        HelpId = "overview_reseller_plan";
	        m_plan_form.Mode = FormTableMode.View;
	        m_plan_form.HasButtons = false;
	        html += m_plan_form;
	        IProvEngineConn pe = ConnectionManager.CurrentProvEngine ();
	        // Info for the logged-in reseller. Its service list supplies the objects that the
	        // plan's quotas are written into.
	        ResellerInfo resellerInfo = pe.GetResellerInfo (null);
	        quotaTypes = pe.ListQuotaTypes (new LanmeFen.DataBase.SearchObject ());
	
	        // List of the plan's services with their quotas
	        html += HtmlUtil.Br ();
	        ServicePlanConfigInfo[] services = PlanInfo.ServicePlanConfigs;
	
	        foreach (ServicePlanConfigInfo service in services) {
	            ResellerServiceInfoAccessor rsInfo = GetResellerPlanServiceInfo (resellerInfo, service);
	            ResellerServiceInfo_QuotaTable serviceQuotas = new ResellerServiceInfo_QuotaTable (rsInfo.ResellerServiceInfo);
	            // Only the limits are shown: the available, sold and usage columns are hidden.
	            serviceQuotas.ShowAvailable = false;
	            serviceQuotas.ShowSold = false;
	            serviceQuotas.ShowUsage = false;
	            // Services without quotas are left out entirely, including their pool table.
	            if (! serviceQuotas.IsEmpty) {
	                html += serviceQuotas;
	                // Builds a two-row table: a "Default Pool" subtitle spanning both columns,
	                // then a label next to the plan's default pool name.
	                if (Globals.HasPools) {
	                    Table t = new Table();
	                    t.CssClass = "FormTable";
	                    t.CellSpacing = 1;
	                    TableRow r = new TableRow();
	                    t.Rows.Add(r);
	                    r.CssClass = "SubTitle";
	                    TableCell c = new TableCell();
	                    c.Text = _("Default Pool");
	                    c.ColumnSpan = 2;
	                    r.Cells.Add(c);
	                    r = new TableRow();
	                    t.Rows.Add(r);
	                    c = new TableCell();
	                    c.Text = _("Pool Name");
	                    r.Cells.Add(c);
	                    c = new TableCell();
	                    c.Text = rsInfo.DefaultPoolName;
	                    c.HorizontalAlign = HorizontalAlign.Center;
	                    r.Cells.Add(c);
	                    html += t;
	                    html += HtmlUtil.Br();
	                }
	            }
	        }
	
	        SetHtml (html);
	    }
	
	    /// <summary>
	    /// Finds the reseller service whose ID matches the plan service. It replaces that service's
	    /// quotas, and those of its matching components, with the plan's values, then pairs it with
	    /// the plan's default pool name. The reseller info passed in is modified in place. Throws
	    /// InternalErrorException when the plan names a service the reseller lacks.
	    /// </summary>
	    private ResellerServiceInfoAccessor GetResellerPlanServiceInfo (ResellerInfo resellerInfo, ServicePlanConfigInfo service)
	    {
	        ResellerServiceInfo resellerService = null;
	        foreach (ResellerServiceInfo rsi in resellerInfo.Services) {
	            if (rsi.Service.ServiceID.ID == service.ServiceID.ID) {
	                resellerService = rsi;
	                break;
	            }
	        }
	        if (resellerService == null)
	            throw new InternalErrorException (_ ("Invalid service data in plan."));
	
	        resellerService.Quotas = QuotaHashAsQuotaData ((Hashtable) service.ServicePlanConfig.config);
	        ServiceComponentPlanConfigData[] serviceComponentQuotas  = service.ServiceComponentPlanConfigs;
	        // Each plan component config is applied to every reseller component with the same ID.
	        // Components with no plan config keep their existing quotas.
	        foreach (ServiceComponentPlanConfigData scQuotas in serviceComponentQuotas) {
	            foreach (ResellerServiceComponentData rsc in resellerService.ServiceComponents) {
	                if (rsc.ServiceComponentID.ID == scQuotas.ComponentID.ID) {
	                    rsc.Quotas = QuotaHashAsQuotaData ((Hashtable) scQuotas.config);;
	                }
	            }
	        }
            return new ResellerServiceInfoAccessor (resellerService, service.ServicePlanConfig.DefaultPoolName);
	    }
	
	    /// <summary>
	    /// Converts a plan quota hash into QuotaData entries. Each key is "group;type" and each
	    /// value is a double limit, where -1 means unlimited. For example, key "g;disk" with 500.0
	    /// gives group "g", type "disk" and a finite limit of 500; with -1 it gives isFinite false
	    /// and leaves limit unset. A null hash yields an empty array. The array order follows the
	    /// Hashtable's enumeration order, which is not defined.
	    /// </summary>
	    private QuotaData[] QuotaHashAsQuotaData (Hashtable quotaHash)
	    {
	        if (quotaHash == null) {
	            return new QuotaData[0];
	        }
	
	        QuotaData[] rQuotaData = new QuotaData[quotaHash.Count];
	        IDictionaryEnumerator hashEnum = quotaHash.GetEnumerator ();
	        int i = 0;
	        while (hashEnum.MoveNext()) {
	            string[] quotaInfo = ((string)hashEnum.Key).Split (';');
	            QuotaData quotaData = new QuotaData ();
	            quotaData.quotaGroupId = quotaInfo[0];
	            quotaData.quotaTypeId = quotaInfo[1];
	            // Usage is set to zero for every entry.
	            quotaData.usage = 0.0;
	
	            // Matches case-insensitively against quotaTypes. If several types match the last
	            // one wins, and if none match quotaTypeData stays unset.
	            foreach (QuotaTypeData qTypeData in quotaTypes) {
	                if (quotaData.quotaTypeId.ToLower () == qTypeData.id.ToLower ()) {
	                    quotaData.quotaTypeData = qTypeData;
	                }
	            }
	
	            double limit = (double) hashEnum.Value;
	            if (limit == -1) {
	                quotaData.isFinite = false;
	            }
	            else {
	                quotaData.isFinite = true;
	                quotaData.limit = limit;
	            }
	            rQuotaData [i++] = quotaData;
	        }
	        return rQuotaData;
	    }
	    /// <summary>
	    /// Pairs a reseller service that carries the plan's quotas with the plan's default pool
	    /// name for that service.
	    /// </summary>
	    internal class  ResellerServiceInfoAccessor
	    {
	        private ResellerServiceInfo m_rsinfo;
	        private string m_defaultpoolname;
	        public ResellerServiceInfoAccessor (ResellerServiceInfo rsInfo, string poolName)
	        {
	            m_rsinfo = rsInfo;
	            m_defaultpoolname = poolName;
	        }
	        public string DefaultPoolName
	        {
	            get
	            {
	                return m_defaultpoolname;
	            }
	        }
	        public ResellerServiceInfo ResellerServiceInfo
	        {
	            get
	            {
	                return m_rsinfo;
	            }
	        }
	    }
	}
}
