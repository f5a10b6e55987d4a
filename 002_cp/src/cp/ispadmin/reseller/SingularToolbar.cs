/*
 * Toolbar for a single reseller's page that offers edit, access-control, delete and dive-in
 * actions to operations users. The constructor keeps the reseller info and hooks OnToolbarCommand.
 * OnLoad copies the reseller's ID and name into view state on the first request, and the command
 * handler reads them from there on postbacks. OnInit builds the items, and the delete command it
 * adds depends on whether N-level resellers are enabled.
 */
namespace Minonex.CP.ispadmin.reseller
{
	using System;
	using LanmeFen.UI;
	using Minonex.WVH;
	using Minonex.CP.Lib;
	using LanmeFen.DataBase;	
	using System.Web.UI.WebControls;

	public class SingularToolbar : IEToolbar
	{
	    /// <summary>
	    /// Reseller shown by the toolbar; it is only read on the first (non-postback) load.
	    /// </summary>
	    private Minonex.WVH.ResellerInfo info;
	    public SingularToolbar (Minonex.WVH.ResellerInfo info)
	    {
	        this.info = info;
	        ToolbarCommand += new System.Web.UI.WebControls.CommandEventHandler (OnToolbarCommand);
	        MenuPosition = IEToolbar.Position.Left;
	        NeedSeparator = true;
	    }
	    protected override void OnLoad (System.EventArgs e)
	    {
	        if (! (Page.IsPostBack)) {
	
	            ResellerID = ((Minonex.WVH.Key)info.Reseller.OUID).ID;
	            ResellerName = info.Reseller.ShortName;
	        }
	        base.OnLoad (e);
	    }
	    /// <summary>
	    /// Kept in view state so it survives postbacks. Reading it before OnLoad has stored a value
	    /// unboxes null and throws.
	    /// </summary>
	    public int ResellerID
	    {
	        get
	        {
	            return (int) ViewState["ResellerID"];
	        }
	        set
	        {
	            ViewState["ResellerID"] = value;
	        }
	    }
	
	    public string ResellerName
	    {
	        get
	        {
	            return ViewState["ResellerName"] as string;
	        }
	        set
	        {
	            ViewState["ResellerName"] = value;
	        }
	    }
	    /// <summary>
	    /// Both delete commands take the same path. The reseller to delete comes from the
	    /// login-level data key "selectedReseller", not from ResellerID. On success control passes
	    /// to the async status page. A CannotAccessServicesException from the engine sends the user
	    /// to the force-delete page instead, and any other error is shown on the page.
	    /// </summary>
	    private void OnToolbarCommand (object sender, System.Web.UI.WebControls.CommandEventArgs e)
	    {
	        Minonex.WVH.OUKey resellerID = new Minonex.WVH.OUKey (ResellerID);
	
	        switch (e.CommandName) {
	        case "removeresellerandorg":
	        case "removereseller":
	            {
	                Minonex.WVH.IProvEngineConn pe = Minonex.CP.ConnectionManager.CurrentProvEngine ();
	                try {
	                    string requestID = pe.AsyncDeleteReseller (new Minonex.WVH.OUKey ((string) Minonex.CP.Lib.Globals.LoginLevelData["selectedReseller"]), false );
	                    string returnURL = string.Format ("force_delete.aspx?resellerName={0}", LanmeFen.UI.HtmlUtil.UrlEncode (ResellerName));
	                    ISPAdminGlobals.RedirectToAsyncStatusPage (requestID, "list.aspx", returnURL);
	                }
	                catch (System.Threading.ThreadAbortException) {
	                    throw;
	                }
                    catch (System.Exception ex) {
                        Minonex.WVH.SDPException sdpException = ex as Minonex.WVH.SDPException;
                        // Matches only the end of the exception's type name, so any namespace
                        // prefix is accepted.
                        if (sdpException != null && sdpException.ExcDetails.Type.EndsWith ("CannotAccessServicesException")) {
                            Context.Response.Redirect ("force_delete.aspx", false );
                        }
                        else {
                            Page.SetErrorMessage (_ ("Unable to delete reseller."), ex);
                        }
	                }
	                break;
	            }
	        case "diveIn":
	            {
	                // If the auto-login fails, the error is shown and the method returns without
	                // redirecting to the reseller admin area.
	                try {
	                    Minonex.CP.ConnectionManager.AutoLogin (ResellerName);
	                }
	                catch (System.Exception ex) {
	                    Page.SetErrorMessage (_ ("Could not login"), ex);
	                    return;
	                }
	                Context.Response.Redirect (Globals.ResellerAdminPath, false );
	                break;
	            }
	        }
	    }
	    protected override void OnInit (System.EventArgs e)
	    {
	        // Users without operations access get an empty toolbar.
	        if (Minonex.CP.Lib.Globals.IsOperations) {
	            AddItem (_ ("Edit"), "edit.aspx", "edit");
	            AddItem (_ ("Access Control"), "access_control.aspx", "access_control");
	            // With N-level resellers the command is "removereseller", otherwise
	            // "removeresellerandorg"; OnToolbarCommand handles both the same way.
	            if (ResellerAdminGlobals.HasNLevelResellers) {
	                AddItem (_ ("Delete"), "removereseller");
	            }
	            else {
	                AddItem (_ ("Delete"), "removeresellerandorg");
	            }
	            string helpText = _ ("Click here to view and manage the reseller's account, including users and subscriber organizations.");
	            AddItem (_ ("Dive in"), "diveIn", helpText, 0);
	        }
	    }
	}
}
