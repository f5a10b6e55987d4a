/*
 * Toolbar on a reseller plan's pages that lets marketing users edit, suspend or activate, and
 * delete the plan. The constructor keeps the plan info, its plan key and a query string built from
 * the key's ID. OnToolbarCommand sends suspend and activate to SuspendResumePlan and remove to
 * RemovePlan. Each of them reports failures as a page error.
 */
namespace Minonex.CP.ispadmin.reseller_plans
{
	using System;
	using LanmeFen.UI;
	using Minonex.WVH;
	using Minonex.CP.Lib;

	public class ResellerTemplateSingularToolbar : IEToolbar
	{
	    private string _param;
	    private Minonex.WVH.ResellerPlanInfo _planInfo;
	    private Minonex.WVH.PlanDefKey _planDefID;
	
	    public ResellerTemplateSingularToolbar (Minonex.WVH.ResellerPlanInfo info)
	    {
	        MenuPosition = IEToolbar.Position.Left;
	        NeedSeparator = true;
	        ToolbarCommand += new System.Web.UI.WebControls.CommandEventHandler (OnToolbarCommand);
	
	        _planInfo = info;
	        _planDefID = info.ResellerPlan.PlanDefID;
	        // For plan ID 42 this gives "?planDefID=42", which is appended to the edit and
	        // overview links.
	        _param = string.Format ("?planDefID={0}", _planDefID.ID);
	    }
	
	    protected override void OnInit (System.EventArgs e)
	    {
	        // Users without marketing access get no items.
	        if (Minonex.CP.Lib.Globals.IsMarketing) {
	            AddItem (_ ("Edit"), "edit_reseller_template.aspx" + _param, "edit");
	            // Only one of Suspend or Activate is offered, chosen by the plan's current state.
	            if (_planInfo.ResellerPlan.Enabled) {
	                AddItem (_ ("Suspend"), "suspend");
	            }
	            else {
	                AddItem (_ ("Activate"), "activate");
	            }
	            AddItem (_ ("Delete"), "remove");
	        }
	    }
	
	    private void OnToolbarCommand (object sender, System.Web.UI.WebControls.CommandEventArgs e)
	    {
	        switch (e.CommandName) {
	        case "activate":
	            SuspendResumePlan (true, _ ("Could not activate plan"));
	            break;
	
	        case "suspend":
	            SuspendResumePlan (false, _ ("Could not suspend plan"));
	            break;
	
	        case "remove":
	            RemovePlan ();
	            break;
	        }
	    }
	
	    private void RemovePlan ()
	    {
	        try {
	            IProvEngineConn pe = Minonex.CP.ConnectionManager.CurrentProvEngine ();
	            pe.DeleteResellerTemplate (_planDefID);
	            // Passing false lets the request finish instead of ending the response here.
	            Context.Response.Redirect ("list.aspx", false);
	        }
	        catch (System.Exception ex) {
	            Page.SetErrorMessage (_ ("Could not delete plan"), ex);
	        }
	    }
	
	    /// <summary>
	    /// Changes Enabled on the plan info object held by this toolbar, saves the whole plan, then
	    /// reloads the overview for the same plan. If the save throws, the in-memory flag keeps the
	    /// new value.
	    /// </summary>
	    protected void SuspendResumePlan (bool enabled, string errorMsg)
	    {
	        try {
	            _planInfo.ResellerPlan.Enabled = enabled;
	            IProvEngineConn pe = Minonex.CP.ConnectionManager.CurrentProvEngine ();
	            pe.SetResellerTemplateInfo (_planInfo);
	            Context.Response.Redirect ("overview.aspx" + _param);
	        }
	        catch (System.Exception ex) {
	            Page.SetErrorMessage (errorMsg, ex);
	        }
	    }
	}
}
