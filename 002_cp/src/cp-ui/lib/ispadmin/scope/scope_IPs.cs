/*
 * Page for one scope, open only when Globals.IsSystems is set. RenderCanvas builds a read-only
 * scope summary, the scope's IP grid and a button form for deleting, reserving and de-reserving
 * addresses; InitializePageData fills the summary. Each button handler takes the checked addresses
 * and calls the matching provisioning-engine operation. On failure it stores a session error, then
 * redirects back to this page for the same scope. When nothing is checked, the handler registers a
 * one-time alert script instead.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.CP.Lib;
using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using LanmeFen;

namespace Minonex.CP.ispadmin.ip_manager
{
    /// <summary>
    /// Summary description for scope_IPs.
    /// </summary>
    public class scope_IPs : ScopeBasePage
    {
        /// <summary>
        /// Both fields are assigned only in RenderCanvas. InitializePageData and the click handlers
        /// use them, so RenderCanvas has to have run first in the same request.
        /// </summary>
        ScopeSummaryTable stable;
        ScopesIPList scopesIPList;

        protected override void InitializePageData()
        {
            stable.LoadForm();
        }

        protected override void RenderCanvas()
        {
            // make sure only systems can access this page
            if (!Minonex.CP.Lib.Globals.IsSystems)
            {
                throw new InternalErrorException(_("MSGID_538"));
            }

            Html html_canvas = new Html();

            stable = new ScopeSummaryTable(scopeid);
            // Read-only mode, with buttons turned off further down, makes the summary
            // display-only.
            stable.Mode = LanmeFen.UI.FormTable.FormTableMode.READ_ONLY;
            html_canvas += stable;

            html_canvas += HtmlUtil.Br();

            scopesIPList = new ScopesIPList();
            // The grid gets its rows from a data source bound to this page's scopeid.
            scopesIPList.DataSource = new IPListDataSource(scopeid);
           
	        scopesIPList.Title = _("MSGID_463");
	        HelpId = "scope_ip_address_page";
            stable.HasButtons = false;

            html_canvas += scopesIPList;
            html_canvas += HtmlUtil.Br(); 

            // The button texts use the keys that AddScopeUIForm.OnClick compares against. Each
            // text is paired with its handler.
            html_canvas += new AddScopeUIForm(_("MSGID_22"),new EventHandler(btnDelete_Click),_("MSGID_536"),new EventHandler(btnReserve_Click),_("MSGID_389"),new EventHandler(btnDeReserve_Click));
            
            SetHtml(html_canvas);
        }

        void btnDelete_Click(object sender,EventArgs e)
        {
            // The selected values are the address strings from the grid's checkbox column.
            string [] sSelectedIDs = scopesIPList.SelectedResourceIDs;
            if(sSelectedIDs.Length > 0) 
            {
                IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine();
                try 
                {					
                    provEngine.DeleteIPs(sSelectedIDs);					            
                }
                catch( Exception excp ) 
                {
                    // The error goes into the session rather than the page so that it survives the
                    // redirect below.
                    this.SetSessionErrorMessage(_("MSGID_1038"),excp);
                }              
                // The redirect happens whether or not the call failed. It reloads this scope's
                // page so the grid reflects the change.
                Response.Redirect("scope_IPs.aspx?scopeid="+scopeid.ToString());        
            }
            else
            {
                string strAlertMsg = _("MSGID_3630FB27");
                string strPostScript = "<script language=JavaScript>";
                strPostScript += "alert('"+strAlertMsg+"');"; 
                strPostScript += "</script>";
                // All three handlers share the key "getSelection", so the alert is registered at
                // most once per page.
                if(this.Page != null && this.Page.IsStartupScriptRegistered("getSelection")==false) 
                {
                    this.Page.RegisterStartupScript("getSelection",strPostScript);
                }     
            }
        }
        
        void btnReserve_Click(object sender,EventArgs e)
        {
            string [] sSelectedIDs = scopesIPList.SelectedResourceIDs;
            if(sSelectedIDs.Length > 0) 
            {
                IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine();
                try 
                {					
                    // Reserving passes null as the second argument.
                    provEngine.ReserveIPAddresses(sSelectedIDs,null);					            
                }
                catch( Exception excp ) 
                {
                    this.SetSessionErrorMessage(_("MSGID_191"),excp);
                }              
                Response.Redirect("scope_IPs.aspx?scopeid="+scopeid.ToString());        
            }
            else
            {
                string strAlertMsg = _("MSGID_3630FB27");
                string strPostScript = "<script language=JavaScript>";
                strPostScript += "alert('"+strAlertMsg+"');"; 
                strPostScript += "</script>";
                if(this.Page != null && this.Page.IsStartupScriptRegistered("getSelection")==false) 
                {
                    this.Page.RegisterStartupScript("getSelection",strPostScript);
                }     
            }        
        }
        
        void btnDeReserve_Click(object sender,EventArgs e)
        {
            string [] sSelectedIDs = scopesIPList.SelectedResourceIDs;
            if(sSelectedIDs.Length > 0) 
            {
                IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine();
                try 
                {					
                    // Un-reserving uses the same second argument and the same redirect as
                    // reserving.
                    provEngine.UnReserveIPAddresses(sSelectedIDs,null);					            
                }
                catch( Exception excp ) 
                {
                    // Uses the same error message key as delete.
                    this.SetSessionErrorMessage(_("MSGID_1038"),excp);
                }              
                Response.Redirect("scope_IPs.aspx?scopeid="+scopeid.ToString());        
            }
            else
            {
                string strAlertMsg = _("MSGID_3630FB27");
                string strPostScript = "<script language=JavaScript>";
                strPostScript += "alert('"+strAlertMsg+"');"; 
                strPostScript += "</script>";
                if(this.Page != null && this.Page.IsStartupScriptRegistered("getSelection")==false) 
                {
                    this.Page.RegisterStartupScript("getSelection",strPostScript);
                }     
            }        
        }
    }
}
