/*
 * Toolbar shown for a single scope, whose ID it reads from the login-level data. OnInit adds links
 * to the edit, IP list and add-IP pages, each carrying that ID in the query string, plus a remove
 * command item. Selecting remove raises ToolbarCommand, which OnToolbarCommand handles by starting
 * an asynchronous deletion of the scope and redirecting to its status page.
 */
using System;
using LanmeFen.UI;
using Minonex.CP.Lib;
using LanmeFen.UI.Controls;

namespace Minonex.CP.ispadmin.ip_manager
{
    internal class SingularToolbar : 
                LanmeFen.UI.IEToolbar
    {
        #region Constructor
        public SingularToolbar()
        {
            // Routes item commands such as "remove" to OnToolbarCommand.
            this.ToolbarCommand +=
                new System.Web.UI.WebControls.CommandEventHandler(
                this.OnToolbarCommand);
            this.MenuPosition = LanmeFen.UI.IEToolbar.Position.Left;
            this.NeedSeparator = true;
        }
        #endregion

        #region <OnToolbarCommand>
        private void OnToolbarCommand(
            object sender,
            System.Web.UI.WebControls.CommandEventArgs e)
        {
            int scopeID = 0;
            switch(e.CommandName)
            {
                case "remove":
                    try
                    {
                        // The cast requires the stored scopeid to be a boxed int; any other type
                        // throws an InvalidCastException.
                        scopeID = (int) Globals.LoginLevelData["scopeid"];
                        removeScope(scopeID);
                        Context.Response.Redirect("scope_list.aspx");
                    }
                    catch(System.Threading.ThreadAbortException)
                    {
                        // this exception is normaly thrown when the 
                        // Response.Redirect is successfull
                        Context.Response.Redirect("scope_list.aspx");
                        return;
                    }
                    catch(System.Exception exp)
                    {
                        throw exp;
                    }
                    return;
            }
        }
        #endregion

        #region <removeScope>
        private void removeScope (int scopeID)
        {
            Minonex.WVH.IProvEngineConn provengine = 
                    Minonex.CP.ConnectionManager.CurrentProvEngine();

            string runID = provengine.AsyncDeleteScope(
                new Minonex.WVH.ScopeKey(scopeID));
            // The deletion runs as a background job identified by runID. The status page follows
            // it and then goes to scope_list.aspx.
            Minonex.CP.Lib.ISPAdminGlobals.RedirectToAsyncStatusPage(
                runID,"scope_list.aspx");
        }
        #endregion

        #region <OnInit>
        protected override void OnInit(System.EventArgs e)
        {
            // ToString throws if no scopeid is stored, so this toolbar works only after a scope ID
            // has been put into the login-level data.
            string scopeid = Globals.LoginLevelData["scopeid"].ToString();
            this.AddItem(_("MSGID_31"),
                        "editScope.aspx?scopeid=" + scopeid ,
                        "edit_scope1");
            this.AddItem(_("MSGID_1132"),
                        "scope_IPs.aspx?scopeid=" + scopeid,
                        "scope_IPs");
            this.AddItem(_("MSGID_1030"),
                        "addIPAddress.aspx?scopeid=" + scopeid,
                        "edit_scope3");
            // This item has a command name instead of a URL, so it posts back and reaches
            // OnToolbarCommand.
            this.AddItem(_("MSGID_22"),"remove");
        }
        #endregion
    }
}
