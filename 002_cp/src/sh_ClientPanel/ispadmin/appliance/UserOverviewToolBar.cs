/*
 * A toolbar with one item linking to edit_sitedatapath.aspx. The path passed to the constructor is
 * concatenated unchanged into the sitedatapath query value.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.Backend;
using Minonex.CP.Lib;
using LanmeFen;

namespace Minonex.CP.ispadmin.appliance
{
    /// <summary>
    /// Toolbar for listing the options
    /// </summary>
    public class UserOverviewToolBar : IEToolbar
    {
        private string sitedatapath="";
        public UserOverviewToolBar(string sitedatapath)
        {
            this.sitedatapath = sitedatapath;
        }

        /// <summary>
        /// Add new toolbar
        /// </summary>
		/// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
			base.AddItem(_("MSGID_18ECF4E5"), "edit_sitedatapath.aspx?sitedatapath=" + sitedatapath, "add");
        }
    }
}
