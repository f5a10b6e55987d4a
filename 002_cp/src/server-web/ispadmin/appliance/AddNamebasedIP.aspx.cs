/*
 * Adds an IP address to the name-based address list. RenderForm builds the input form and routes
 * its commands to OnClick. On "add", the page must pass validation and a dotted-quad check.
 * AddIPToList then registers the address as a network interface, using the server mask read from
 * the registry, and appends it to the NamebasedIP registry value before the page redirects to the
 * list.
 */
using System;
using System.Collections; 
using System.Data; 
using System.Web.UI; 
using System.Web.UI.WebControls;
using System.Security.Principal;
using System.Web; 
using Microsoft.Win32;
 
using LanmeFen;
using LanmeFen.Backend;
using LanmeFen.UI; 
using LanmeFen.UI.FormTable;
using Minonex.CP.Lib; 
using Minonex.CP.ispadmin;
using Minonex.CP.ispadmin.admins; 
using Minonex.CP.ispadmin.rm.Shared;
using Minonex.ResourceManager;
using Minonex.CP.ispadmin.ipaddr; 
using System.Runtime.InteropServices;
using Minonex.CP.ispadmin.appliance.wizard;
using Minonex.Management; 

namespace Minonex.CP.ispadmin.appliance
{
public class AddNamebased_IP : ISPAdminPage
{
 
    #region Data members
    /// <summary>
    /// Created in RenderForm and read by OnClick, so a command can only be handled once the form
    /// has been built for the request.
    /// </summary>
    private AddNamebasedIPForm m_AddNamebasedIP;
 
    #endregion Data Members

    #region Render Form 

    private void Page_Load(object sender, System.EventArgs e)
    {

    }
 
    public override void RenderForm( )
    { 
        Html html = new Html( );

        m_AddNamebasedIP = new AddNamebasedIPForm(); 
        m_AddNamebasedIP.Mode = FormTableMode.Add;
        m_AddNamebasedIP.Command += new CommandEventHandler (OnClick); 
        m_AddNamebasedIP.Title = _("MSGID_69");
        HelpId = "appliance_add_ip";

        html += m_AddNamebasedIP; 
        SetHtml( html );
    } 
    #endregion Render Form

 
    #region Action handlers 
    private void OnClick(object sender, CommandEventArgs e)
    { 
        switch(e.CommandName)
        {
        case "add":
            try
            {
               if(this.Page.IsValid) 
                {
                    Hashtable data = m_AddNamebasedIP.GetData();
 
                    string ipaddress = (string)data["ipaddress"];
                    // A bad format shows an error and stays on the page; any exception from the
                    // registry or interface calls is caught below.
                    if(isValidIPAddress(ipaddress))
                    {
                        AddIPToList(ipaddress);
                        Context.Response.Redirect("list_namebasedip.aspx", false);
                    }
                    else 
                    {
                        SetErrorMessage(_("MSGID_FB9A44E"));
                    } 
                }
            }
            catch(Exception ex)
            { 
                SetErrorMessage(_("MSGID_7C63C80"), ex);
            } 
            break; 
 
        case "cancel":
            Context.Response.Redirect("list_namebasedip.aspx"); 
            break;
        }
    }

 
    private void AddIPToList(string NewIP)
    { 
        RegistryKey reg = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Minonex\\Webppliance\\",true); 
 
        string netMask = (string)reg.GetValue("ServerMask");
 
        // The interface is added before the registry value is written, so a later registry failure
        // leaves the interface in place.
        ServerManager.AddNetInterface("localhost", NewIP, netMask);

        string strNamebasedIPs = (string)reg.GetValue("NamebasedIP");
        strNamebasedIPs = strNamebasedIPs + "," + NewIP + ":" + (0).ToString();
        reg.SetValue("NamebasedIP", strNamebasedIPs); 
        reg.Close();
    } 
 
    public bool isValidIPAddress(string ipaddress)
    { 
        string strNamebasedIPs = ipaddress;
        string[] tags = strNamebasedIPs.Split('.');
        if(tags.Length < 4)
        {
            return false;
        } 
 
        int res = 0;
        int value; 
        if(tags.Length == 4)
        {
            foreach(string s in tags)
            {
                if(s.Equals("-0")) 
                { 
                    res = 1;
                    break; 
                }

                try
                {
                    value = Convert.ToInt32(s); 
                }
                catch(Exception ex)
                { 
                    res = -1; 
                    break;
                } 
                if(value < 0 || value > 255)
                {
                    res = 1;
                    break; 
                }
            } 
 
            if(res == 0)
                return true; 
            else
                return false;
        }
        return false;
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
