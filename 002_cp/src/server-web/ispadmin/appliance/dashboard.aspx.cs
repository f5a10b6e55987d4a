/*
 * Dashboard page that shows reseller capacity alongside usage. RenderForm asks the provisioning
 * engine for capacity and a usage summary, with null arguments, and wraps both in a
 * UsageSummaryTable along with whether sub-resellers are enabled. OnLoad calls LoadForm on that
 * table only on the first request.
 */
using System;
using System.Web.UI; 
using System.Web.UI.WebControls;
using System.Security.Principal;
using System.Web;
 
using LanmeFen; 
using LanmeFen.UI; 
using Minonex.CP.ispadmin;
using Minonex.CP.Lib; 
using WVH = Minonex.WVH;
using Minonex.CP.ispadmin.admins;
using Minonex.CP.ispadmin.usage;
using Minonex.WVH; 
using LanmeFen.WVH;
using ProvisionEngine = Minonex.WVH; 

namespace Minonex.CP.ispadmin.appliance 
{
	public class DashboardPage : ISPAdminPage
    {
        private Minonex.CP.ispadmin.usage.UsageSummaryTable _utbl;

        override protected void OnLoad(EventArgs e) 
        {
            if (!IsPostBack) 
            { 
                // _utbl is assigned only in RenderForm, so EnsureChildControls runs before
                // LoadForm is called on it.
                EnsureChildControls();
                _utbl.LoadForm();
            }
            base.OnLoad(e);
        }

	    public override void RenderForm( ) 
	    {
            IProvEngineConn conn = ConnectionManager.CurrentProvEngine(); 
            bool showResellers = ResellerAdminGlobals.SubResellersEnabled;

            var subComponents = conn.GetResellerCapacity(null, null); 
            var usageSummary = conn.GetResellerUsageSummary(null);
 
            _utbl = new Minonex.CP.ispadmin.usage.UsageSummaryTable(subComponents, usageSummary, showResellers, true);
            _utbl.Title = _("MSGID_163"); 

            Html html = new Html( );
            html += _utbl;
            HelpId = "dashboard"; 
            SetHtml( html );
        } 
	} 
}
