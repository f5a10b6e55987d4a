/*
 * Wizard for adding or editing a reseller plan in three steps: general data, services and a
 * summary. The parameterless constructor starts in add mode with plan ID -1, and the int
 * constructor starts in edit mode for that plan. ReadPlanInfo adds the sub-reseller setting from
 * the general data page to what the base wizard reads. ResellerTemplateInfoPage supplies that
 * page's form and defaults under the key "enableSubResellers". Reseller info, pools and active
 * services are fetched from the provisioning engine once and then read from the cache.
 */
namespace Minonex.CP.ispadmin.reseller_plans
{
	using System;
	using System.Collections;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using LanmeFen.UI.TreeWizard;
	using Minonex.ResourceManager;
	using Minonex.WVH;
	using Minonex.WVH.ProvBoss;
	using Minonex.CP.Lib;
	using Minonex.CP.Lib.Util;
	using Minonex.CP.Lib.Widgets;
	using Minonex.CP.common.widgets.plans;
	using Minonex.CP.services;

	public class ResellerTemplateWizard : PlanWizard
	{
	    public ResellerTemplateWizard (FormTableMode mode, int planID) : base (mode, planID)
	    {
	        Title = _ ("Add Reseller Plan Wizard");
	    }
	
	    protected override TreeNode Root ()
	    {
	        return new WizardTreeRoot ("root", null, null);
	    }
	
	    public ResellerTemplateWizard () : this (FormTableMode.Add, -1)
	    {
	    }
	
	    public ResellerTemplateWizard (int planID) : this (FormTableMode.Edit, planID)
	    {
	    }
		
	    private string _defPoolName = null;
	    protected override System.Type ServiceType
	    {
	        get
	        {
	            return typeof (ServiceInfo);
	        }
	    }
	
	    protected override System.Type PlanInfoType
	    {
	        get
	        {
	            return typeof (ResellerPlanInfo);
	        }
	    }
	
	    protected override PlanDefInfo LoadPlanInfo (IProvEngineConn pe, int planID)
	    {
	        return pe.GetResellerTemplateInfo (new PlanDefKey (PlanID));
	    }
	
	    /// <summary>
	    /// After the base reads the plan, sets EnableSubResellers from the "root.generalData" page
	    /// data when N-level resellers are enabled, and to false otherwise. The bool cast throws if
	    /// that page holds no value for the key.
	    /// </summary>
	    protected override void ReadPlanInfo (PlanDefInfo planInfo)
	    {
	        base.ReadPlanInfo(planInfo);
	        ResellerPlanInfo resellerPlanInfo = (ResellerPlanInfo)planInfo;
	        ResellerPlanData resellerPlan = resellerPlanInfo.ResellerPlan;
	        IDictionary pageData = WizardData["root.generalData"] as IDictionary;
	        if (Minonex.CP.Lib.ResellerAdminGlobals.HasNLevelResellers) {
	            resellerPlan.EnableSubResellers = (bool)pageData["enableSubResellers"];
	        }
	        else {
	            resellerPlan.EnableSubResellers = false;
	        }
	    }
	
	    /// <summary>
	    /// Cached under "resellerInfoCacheKey". Throws InternalErrorException when there is no
	    /// engine connection or the engine returns no info.
	    /// </summary>
	    protected ResellerInfo ResellerInfo
	    {
	        get
	        {
	            object value = GetFromCache ("resellerInfoCacheKey");
	            if (value != null) {
	                return (ResellerInfo)value;
	            }
	            Minonex.WVH.IProvEngineConn pe = Minonex.CP.ConnectionManager.CurrentProvEngine ();
	            if (pe == null) {
	                throw new InternalErrorException (_ ("Provisioning engine connection error while retrieving quota information."));
	            }
	            ResellerInfo rInfo = pe.GetResellerInfo (null);
	            if (rInfo == null) {
	                throw new InternalErrorException (_ ("Could not retrieve quota information."));
	            }
	            AddToCache ("resellerInfoCacheKey", rInfo);
	            return rInfo;
	        }
	    }
	    /// <summary>
	    /// Cached under "poolCacheKey". Returns null without caching anything when there is no
	    /// engine connection.
	    /// </summary>
	    public PoolData[] GetPools ()
	    {
	        object value = GetFromCache ("poolCacheKey");
	        if (value != null) {
	            return (PoolData[])value;
	        }
	        Minonex.WVH.IProvEngineConn pe = Minonex.CP.ConnectionManager.CurrentProvEngine ();
	        if (pe == null) {
	            return null;
	        }
	        PoolData[] pools =  pe.ListPools(null).items;
	        AddToCache ("poolCacheKey", pools);
	        return pools;
	    }
	    /// <summary>
	    /// Computed once per wizard instance: the name of the first pool marked as default, or an
	    /// empty string if none is.
	    /// </summary>
	    public string DefaultPoolName
	    {
	        get
	        {
	            if (_defPoolName == null) {
	                _defPoolName = "";
	                PoolData[] pools = GetPools ();
	                foreach (PoolData pool in pools) {
	                    if (pool.isDefault) {
	                        _defPoolName = pool.name;
	                        break;
	                    }
	                }
	            }
	            return _defPoolName;
	        }
	    }
	    public override Minonex.WVH.ComponentBundle[] Services
	    {
	        get
	        {
	            // A null result from ServiceHelper is not cached, so the next read tries again.
	            ServiceInfo[] Services = (ServiceInfo[])GetFromCache ("servicesListCacheKey");
	            // Services not in cache, fetch and cache
	            if (Services == null) {
	                Services = ServiceHelper.GetActiveServices ();
	                if (Services != null) {
	                    AddToCache ("servicesListCacheKey", Services);
	                }
	            }
	            return Services;
	        }
	    }
	
	    internal class WizardTreeRoot : TreeNode
	    {
	        public WizardTreeRoot (string id, TreeNode t, Hashtable data) : base (id, t, data)
	        {
	        }
	        /// <summary>
	        /// Registers the three steps under the IDs generalData, services and summary.
	        /// </summary>
	        protected override void InitializeBaseSteps ()
	        {
	            AddStep ("generalData", typeof (ResellerTemplateInfoPage));
	            AddStep ("services", typeof (ServicesRootNode));
	            AddStep ("summary", typeof (SummaryWizardPage));
	        }
	    }
	}
	public class ResellerTemplateInfoPage : BaseTemplateInfoPage
	{
	    public ResellerTemplateInfoPage (string id, TreeNode t, Hashtable data) : base (id, t, data)
	    {
	    }
	
	    public override void Initialize (Hashtable initData)
	    {
	        Title = _ ("General Information");
	        Description = _ ("Fill out the following required fields...");
	    }
	
	    /// <summary>
	    /// Adds the plan's sub-reseller flag to the page defaults. pinfo.Plan must be
	    /// ResellerPlanData; otherwise the as cast yields null and reading the flag throws.
	    /// </summary>
	    protected override void SetDefaultTemplatePageData (IDictionary data, PlanDefInfo pinfo)
	    {
	        base.SetDefaultTemplatePageData(data, pinfo);
	        ResellerPlanData rData = pinfo.Plan as ResellerPlanData;
	        // Set even when N-level resellers are off and the form has no row for it.
	        data["enableSubResellers"] = rData.EnableSubResellers;
	    }
	
	    protected override void PrepareForm (LanmeFen.UI.FormTable.FormTable Form)
	    {
	        Form.Title = "";
	        Form.Rows.Add (new LanmeFen.UI.FormTable.TitleRow (_ ("Reseller Plan Properties")));
	        Form.Rows.Add (new LanmeFen.UI.FormTable.TextBoxRow ("name", _ ("Plan name"), FormTableFlags.DisplayInViews , true));
	        Form.Rows.Add (new LanmeFen.UI.FormTable.TextBoxRow ("description", _ ("Description")));
	        // The checkbox row exists only with N-level resellers, matching the check in
	        // ReadPlanInfo.
	        if (Minonex.CP.Lib.ResellerAdminGlobals.HasNLevelResellers) {
	            Form.Rows.Add (new LanmeFen.UI.FormTable.TitleRow (_ ("Additional Options")));
	            LanmeFen.UI.FormTable.CheckBoxRow s = new LanmeFen.UI.FormTable.CheckBoxRow ("enableSubResellers", _ ("Enable sub-resellers"));
	            s.EmbeddedHelpMsg =  _ ("Select Enable sub-resellers to indicate that a reseller can create additional resellers in accounts belonging to the reseller.");
	            Form.Rows.Add (s);
	        }
	    }
	}
}
