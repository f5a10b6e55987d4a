/*
 * Edits the SiteDataPath registry value. On the first request Page_Load fills the form from the
 * sitedatapath query string. On "save" the path must sit on an NTFS drive, use only allowed
 * characters, and either exist or be creatable; only then is the registry updated and the browser
 * sent back to sitedatapath.aspx. New directories get read and execute access for
 * WVH_ANON_USERS_GROUP through setacl.exe.
 */
using System;
using System.Collections; 
using System.Data; 
using System.Web.UI; 
using System.Web.UI.WebControls;
using System.IO;
using System.Security.Principal;
using System.Web;
using Microsoft.Win32;
 
using LanmeFen;
using LanmeFen.UI; 
using LanmeFen.UI.FormTable;
using Minonex.CP.ispadmin;
using Minonex.CP.Lib; 
using Minonex.CP.ispadmin.admins;
using Minonex.CP.ispadmin.rm.Shared;
using Minonex.ResourceManager;
using Minonex.CP.ispadmin.ipaddr; 
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using Minonex.CP.ispadmin.appliance.wizard;
using Minonex.Management; 
using System.Diagnostics;
using System.Management; 
 
namespace Minonex.CP.ispadmin.appliance
{ 
public class EditSiteDataPath : ISPAdminPage
{ 
 
    #region Data members
    private EditSiteDataPathForm m_EditSiteDataPath;

    #endregion Data Members
 
    #region Render Form 
 
    private void Page_Load(object sender, System.EventArgs e)
    { 
        EnsureChildControls();
        // Only the first GET loads from the query string, so a postback keeps the value the user
        // typed. The null check skips loading when the form field is unset.
        if(!IsPostBack && m_EditSiteDataPath !=null) 
        {
            m_EditSiteDataPath.LoadData(Request.QueryString["sitedatapath"]);
        } 
    }
 
    public override void RenderForm( ) 
    {
        Html html = new Html( );

        m_EditSiteDataPath = new EditSiteDataPathForm(); 
        m_EditSiteDataPath.Mode = FormTableMode.Edit;
        m_EditSiteDataPath.Command += new CommandEventHandler (OnClick); 
        m_EditSiteDataPath.Title = _("MSGID_18ECF4E5"); 
        HelpId = "appliance_edit_site_data_path";
 
        html += m_EditSiteDataPath;
        SetHtml( html );
    }
    #endregion Render Form
 
 
    #region Action handlers
    private void OnClick(object sender, CommandEventArgs e) 
    {
        switch(e.CommandName)
        {
        case "save":
            try
            { 
               if(this.Page.IsValid) 
                {
                    Hashtable data = m_EditSiteDataPath.GetData();

                    string sitedatapath = (string)data["sitedatapath"];
                    // The drive is checked first, so a path on a non-NTFS or unknown drive is
                    // rejected before any directory is created.
                    if(isValidDrive(sitedatapath)) 
                    {
                        if(isValidPath(sitedatapath)) 
                        { 
                            EditPath(sitedatapath);
                            Context.Response.Redirect("sitedatapath.aspx", false); 
                        }
                        else {
                        SetErrorMessage(_("MSGID_3A3ABFC6"));
                        }
                    } 
                    else { 
                    SetErrorMessage(_("MSGID_F74B955"));
                    } 
                }
            }
            catch(Exception ex)
            { 
                SetErrorMessage(_("MSGID_3383871"), ex);
            } 
            break; 
 
        case "cancel":
            Context.Response.Redirect("sitedatapath.aspx"); 
            break;
        }
    }


    private void EditPath(string NewPath) 
    { 
        // Opens the key writable; the change is logged before the key is closed.
        RegistryKey reg = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Minonex\\Webppliance\\",true);
        reg.SetValue("SiteDataPath", NewPath); 
        LocalLog.Info(String.Format("Site data path is change to {0}", NewPath));
        reg.Close();
    }
 
    private bool isValidPath(string sitedatapath)
    { 
        // Regex.Match returns the leading run of allowed characters, possibly empty, and the path
        // passes only if that run is the whole string. "D:\Sites" passes, while "D:\Sites/x" stops
        // at the slash and is rejected.
        string regexExpr = @"([a-zA-Z0-9-_.#:\\\s])*"; 
        Match match = Regex.Match(sitedatapath, regexExpr);
        if(match.ToString() != sitedatapath) 
        {
            return false;
        }
        // An existing directory passes without a permission change; an error while creating the
        // directory or granting access turns into false.
        if (!Directory.Exists(sitedatapath))
        {
            try 
            { 
            Directory.CreateDirectory(sitedatapath);
            GrantPermission(sitedatapath); 
            }
            catch 
            {
                return false;
            }
        } 
        return true;
    } 
 
    private bool isValidDrive(string sitedatapath)
    { 
        try
        {
            ManagementObject disk =
                new ManagementObject("win32_logicaldisk.deviceid=\"" + sitedatapath.Substring(0,2) + "\"");
            disk.Get();
            string fileSystem = disk["FileSystem"].ToString(); 
 
            if(fileSystem == "NTFS")
                return true; 
            else
                return false;
        }
        catch
        { 
            return false;
        } 
    } 

    private void GrantPermission(string sitedatapath) 
    {
        // Quotes the path so that spaces stay inside one argument.
        string args = "\"" + sitedatapath + "\" WVH_ANON_USERS_GROUP -grant RX CN";
        ExecuteCommand("setacl.exe", args);
    }
 
    /// <summary>
    /// Waits for the tool to finish. Every exception is swallowed, so GrantPermission never makes
    /// isValidPath return false.
    /// </summary>
    private void ExecuteCommand(string Command,string args)
    { 
        try 
        {
            System.Diagnostics.Process proc = new System.Diagnostics.Process(); 
            proc.StartInfo.FileName = Command;
            proc.StartInfo.UseShellExecute = false; 
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.Arguments = args;
            proc.Start();
            proc.WaitForExit(); 
            proc.Close();
        }
        catch { } 
    } 
 
    #endregion Action Handlers
 
    #region Web Form Designer
    override protected void OnInit(EventArgs e)
    {
        //
        // CODEGEN: This call is required by the ASP.NET Web Form Designer. 
        //
        InitializeComponent(); 
        base.OnInit(e); 
    }
 
    private void InitializeComponent()
    {
        this.Load += new System.EventHandler(this.Page_Load);
    }
    #endregion
} 
} 
