/*
 * Base page for reseller plan pages. OnInit reads the plan ID from the query string, or from
 * login-level data where the last one was kept. PlanInfo loads the plan on first use, going
 * through the page cache. On the first request OnLoad records the plan's name and calls
 * InitializePageData. Subclasses draw their content in RenderCanvas, and RenderForm turns any
 * exception from it into a page error.
 */
namespace Minonex.CP.ispadmin.reseller_plans
{
	using System;
	using LanmeFen.UI;
	using Minonex.WVH;
	using Minonex.CP.Lib;

	public class ResellerTemplatePage : ISPAdminPage
	{
	    /// <summary>
	    /// Stays -1 until ReadQueryString runs.
	    /// </summary>
	    protected int PlanID = -1;
	    private Minonex.WVH.ResellerPlanInfo _PlanInfo = null;
	
	    protected override void OnInit (System.EventArgs e)
	    {
	        // Runs before base.OnInit, so PlanID is already set when base initialization runs.
	        ReadQueryString ();
	        base.OnInit (e);
	    }
	    protected virtual void ReadQueryString ()
	    {
	        try {
	            // A valid planDefID is saved in login-level data, so later requests without the
	            // parameter reuse it. A non-numeric value is ignored and the saved one is kept.
	            if (Request.QueryString["planDefID"] != null) {
	                Minonex.CP.Lib.Globals.LoginLevelData["planDefID"] = int.Parse (Request.QueryString["planDefID"]);
	            }
	        }
	        catch (System.FormatException) {
	        }
	        // Throws if no plan ID has ever been saved, since null cannot be unboxed to int.
	        PlanID = (int) Minonex.CP.Lib.Globals.LoginLevelData["planDefID"];
	    }
	    protected override void OnLoad (System.EventArgs e)
	    {
	        if (Page.IsPostBack == false) {
	            EnsureChildControls ();
	            Minonex.CP.Lib.Globals.LoginLevelData["ResellerPlanName"] = PlanInfo.ResellerPlan.Name;
	            InitializePageData ();
	        }
	
	        base.OnLoad (e);
	    }
	    protected virtual void InitializePageData ()
	    {
	    }
	    protected virtual void RenderCanvas ()
	    {
	    }
	    protected Minonex.WVH.ResellerPlanInfo PlanInfo
	    {
	        get
	        {
            	// Lookup order is the field, then the cache entry "planID", then the provisioning
            	// engine, whose result is then cached.
            	if (_PlanInfo == null) {
                    object value = GetFromCache ("planID");
                    if (value != null) {
                        _PlanInfo = (Minonex.WVH.ResellerPlanInfo)value;
                    }
                    else {
                	    _PlanInfo = ProvEngine.GetResellerTemplateInfo (new PlanDefKey (PlanID));
                	    AddToCache ("planID", _PlanInfo);
                    }
	            }
	            return _PlanInfo;
	        }
	    }
	    public override void RenderForm ()
	    {
	        try {
	            RenderCanvas ();
	        }
	        catch (System.Exception ex) {
	            SetErrorMessage (ex);
	        }
	    }
	}
}
