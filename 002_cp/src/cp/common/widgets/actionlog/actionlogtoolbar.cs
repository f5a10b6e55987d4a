/*
 * Builds a toolbar with a left-side menu and a separator, tied to the given page name as its
 * singular object. Its only item, added during init, links to adsearch.aspx.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.CP.Lib;
using Minonex.CP.SiteAdmin;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;

namespace Minonex.CP.common.widgets.actionlog
{
    /// <summary>
    /// toolbar for The all actions and running actions fliplist for a site
    /// for ispcp views
    /// </summary>
    public class ActionLogSingularToolbar : IEToolbar
    {
        public ActionLogSingularToolbar(string pagename)
        {
            // Routes commands raised by this toolbar to OnToolbarCommand, where every command name
            // falls to the default branch and nothing happens.
            ToolbarCommand +=new CommandEventHandler(OnToolbarCommand);
            MenuPosition = Position.LEFT;
            NeedSeparator = true;
            SingularObject = pagename;
        }

        private void OnToolbarCommand(Object sender, CommandEventArgs e)
        {
            switch(e.CommandName)
            {
                default: break;                
            }
        }

        protected override void OnInit( EventArgs e)
        {
            AddItem(_("MSGID_391"), "adsearch.aspx", "AdvanceSearch");
            return;
        }
    }
}
