/*
 * View-mode form showing a reseller plan's name and description, plus its enabled state and
 * sub-reseller setting when those apply. OnInit adds the rows, and LoadForm fills them from a
 * hashtable whose keys match the row IDs. Both methods use the same conditions to decide which
 * fields exist.
 */
namespace Minonex.CP.ispadmin.reseller_plans
{
	using System;
	using System.Collections;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using Minonex.WVH;
	using Minonex.CP.Lib.Widgets;
	using Minonex.CP.Lib;

	public class PlanForm : FormTable
	{
	    /// <summary>
	    /// Decides whether the "enabled" checkbox row is added and filled.
	    /// </summary>
	    protected bool _showState;
	
	    public PlanForm (bool showState) : base ()
	    {
	        Mode = FormTableMode.View;
	        HasButtons = false;
	        _showState = showState;
	    }
	
	    protected override void OnInit (System.EventArgs e)
	    {
	        Title = _ ("Plan Information");
	        HasButtons = false;
	        Rows.Add (new LanmeFen.UI.FormTable.TextBoxRow ("name", _ ("Plan name"), FormTableFlags.DisplayInViews, true ));
	        TextBoxRow descRow = new LanmeFen.UI.FormTable.TextBoxRow ("description", _ ("Description"));
	        descRow.Rows = 3;
	        Rows.Add (descRow);
	        if (_showState) {
	            Rows.Add (new LanmeFen.UI.FormTable.CheckBoxRow ("enabled", _ ("Enabled")));
	        }
	
	        // The row appears only when N-level resellers are enabled; LoadForm checks the same
	        // flag before adding its value.
	        if (Minonex.CP.Lib.ResellerAdminGlobals.HasNLevelResellers) {
	            LanmeFen.UI.FormTable.CheckBoxRow enableSubResellersRow = new LanmeFen.UI.FormTable.CheckBoxRow ("enableSubResellers", _ ("Enable sub-resellers"));
	            Rows.Add (enableSubResellersRow);
	            enableSubResellersRow.EmbeddedHelpMsg = _ ("Select Enable sub-resellers to indicate that a reseller can create additional resellers in accounts belonging to the reseller.");
	        }
	    }
	
	    public void LoadForm (Minonex.WVH.ResellerPlanData resellerPlan)
	    {
	        // A null plan leaves the form as it is.
	        if (resellerPlan != null) {
	            Hashtable data = new Hashtable ();
	            data.Add ("name", resellerPlan.Name);
	            data.Add ("description", resellerPlan.Description);
	            if (_showState) {
	                data.Add ("enabled", resellerPlan.Enabled);
	            }
	            if (Minonex.CP.Lib.ResellerAdminGlobals.HasNLevelResellers) {
	                data.Add ("enableSubResellers", (object) resellerPlan.EnableSubResellers);
	            }
	            SetFormProperties (data);
	        }
	    }
	}
}
