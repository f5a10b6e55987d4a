/*
 * Toolbar that adds four entries linking to pages under /admin/ispadmin/services/WebHosting, two
 * of them with ALL in the query string. Commands raised by the toolbar reach a handler with an
 * empty body.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using LanmeFen.UI.I18N;

namespace Minonex.CP.ispadmin.usage
{
    public class BandwidthMonitoringToolbar : IEToolbar
    {
        public BandwidthMonitoringToolbar(IEToolbar.Position position) : base()
        {
            this.ToolbarCommand += new CommandEventHandler(OnToolbarCommand);
            MenuPosition = position;
            // The position comes from the caller; a separator is requested in every case.
            NeedSeparator = true;
        }
        void OnToolbarCommand(Object sender, CommandEventArgs e)
        {
        }
        #region Web Form Designer generated code

        /// <summary>
        /// Entries are added during init, so they exist before the toolbar renders.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.AddItem(_("MSGID_WVH_5457C85"), "/admin/ispadmin/services/WebHosting/bandwidth.aspx?roleid=ALL", "allresellers");
            base.AddItem(_("MSGID_WVH_2104AF06"), "/admin/ispadmin/services/WebHosting/reseller.aspx", "resellers");
            base.AddItem(_("MSGID_WVH_F1AD9F"), "/admin/ispadmin/services/WebHosting/sitebandwidth.aspx?name=ALL", "allsite");
            base.AddItem(_("MSGID_WVH_306650C6"), "/admin/ispadmin/services/WebHosting/organization.aspx", "site");
        }
        #endregion
    }
}
