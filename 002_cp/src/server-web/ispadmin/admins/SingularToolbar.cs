/*
 * Provides the toolbar for the single admin account held in info. OnInit adds items only for
 * systems-level logins: edit and password for everyone, and for non-master accounts that are not
 * persistent also suspend or resume, and remove. Those three items carry command names instead of
 * URLs. OnToolbarCommand, wired in the constructor, turns each command into a provisioning engine
 * call followed by a redirect, and shows any failure as a page error.
 */
using System; 
using System.Security.Principal; 
using System.Web.UI;
using System.Web.UI.WebControls; 
using WVH = Minonex.WVH;
using Wert = LanmeFen.WVH;
using ProvisionEngine = Minonex.WVH;
using LanmeFen.UI;
using Minonex.CP.Lib; 
using LanmeFen.UI.Controls; 
namespace Minonex.CP.ispadmin.admins
{
public class SingularToolbar : IEToolbar 
{ 
    private WVH.UserData info;

    public SingularToolbar(WVH.UserData info)
    {
       ToolbarCommand += new CommandEventHandler(OnToolbarCommand);

       MenuPosition = Position.Top;
       NeedSeparator = true; 
       this.info = info;
    } 

    private void OnToolbarCommand(object sender, CommandEventArgs e) 
    {
        switch ( e.CommandName ) 
        { 
        case "suspendresume?suspend": 
            try {
                // The Enabled flag is changed on the shared info object, and then the whole record
                // is saved back.
                info.Enabled = false;
                WVH.IProvEngineConn provision = ConnectionManager.CurrentProvEngine(); 
                provision.SetAdminUserData(info, null);
                Context.Response.Redirect("overview.aspx");  
            } catch (Exception ex ) { 
                ((ISPAdminPage)Page).SetErrorMessage(_("MSGID_282"), ex ); 
            } 
            break;
        case "suspendresume?resume": 
            try {
                info.Enabled = true;
                WVH.IProvEngineConn provision = ConnectionManager.CurrentProvEngine();
                provision.SetAdminUserData(info, null);
                Context.Response.Redirect("overview.aspx"); 
            } catch (Exception ex ) { 
                ((ISPAdminPage)Page).SetErrorMessage(_("MSGID_563"), ex ); 
            }
            break;
        case "removeadmin": 
            try { 
                WVH.IProvEngineConn provision = ConnectionManager.CurrentProvEngine();
                provision.DeleteAdminUser(new WVH.UserKey(info.UserID));
                // Deletion goes by user id only; the redirect passes false so the response is not
                // ended inside the try.
                Context.Response.Redirect("list.aspx", false); 
            } catch (Exception ex ) { 
                ((ISPAdminPage)Page).SetErrorMessage(_("MSGID_903"), ex ); 
            } 
            break;
        default: break; 
        } 
    }
 
    protected override void OnInit(EventArgs e) 
    {
        WVH.IProvEngineConn provision = ConnectionManager.CurrentProvEngine(); 

        if ( provision.Login.IsSystems ) {

            string username = (string)Globals.LoginLevelData["AdminName"]; 
            // The comparison ignores case, so a login "Admin" matches a master name "admin". The
            // master gets the own-password page and no other items after edit.
            bool masterAdmin = ( username.ToLower() == Globals.MasterUsername.ToLower() ); 

            AddItem(_("MSGID_31"), "edit.aspx", "edit"); 
            
            if ( masterAdmin ) {
                AddItem(_("MSGID_53"), "change_own_password.aspx", "password"); 
                return;
            }
            AddItem(_("MSGID_53"), "change_password.aspx", "password");

            // Persistent accounts get no suspend, resume or remove items. Only one of suspend or
            // resume is offered, chosen by the current Enabled state.
            if (!info.IsPersistent)
            {
                if (info.Enabled)
                {
                    AddItem(_("MSGID_412"), "suspendresume?suspend");
                }
                else
                {
                    AddItem(_("MSGID_975"), "suspendresume?resume");
                }

                AddItem(_("MSGID_22"), "removeadmin");
            }
        } 
    }
}
} 
