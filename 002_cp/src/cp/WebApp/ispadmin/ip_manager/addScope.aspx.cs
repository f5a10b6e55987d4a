/*
 * Page for adding an IP scope. It rejects non-ISP setups on load, requires a systems setup to
 * build the form, and on a valid add command starts an asynchronous scope creation and sends the
 * user to the status page for that run. The form is built in RenderForm, blanked on the first
 * request in Page_Load, and read back through GetData. GetData yields a ScopeDS that bundles the
 * scope data with the two IP-adding flags.
 */
using System;
using LanmeFen.UI;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Minonex.WVH;
using LanmeFen;
using Minonex.CP.Lib;
using Minonex.CP;
using LanmeFen.UI.FormTable;

namespace Minonex.CP.ispadmin.ip_manager
{
    public class addScope : Minonex.CP.Lib.ISPAdminPage
    {
        private AddScopeForm m_scope_form;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // When the setup is not ISP, the response ends with a message instead of rendering the
            // page.
            if (! Minonex.CP.Lib.Globals.IsISP)
            {
                Response.Write(_("MSGID_1017"));
                Response.End();
                return;
            }

            if (!Page.IsPostBack)
            {
                // Forces the child controls to be built so the form can be blanked on the first
                // request. The null check skips loading when no form was created.
                EnsureChildControls();
                if ( m_scope_form != null )
                    m_scope_form.LoadForm();
            }
        }

        public override void RenderForm()
        {
            if(!Minonex.CP.Lib.Globals.IsSystems) 
                throw new Minonex.WVH.InternalErrorException(_("MSGID_538"));
            m_scope_form = new AddScopeForm();
            HelpId = "adding_scopes";

            m_scope_form.Mode = FormTableMode.Add;
            m_scope_form.Command += new CommandEventHandler(FormTable_Command);

            Html mypage = new Html();
            mypage += m_scope_form;

            SetHtml(mypage);
        }

        private void FormTable_Command(object sender, CommandEventArgs e)
        {
            switch(e.CommandName)
            {
                case "cancel":
                    Response.Redirect("scope_list.aspx");
                    return;
                case "add":
                {
                    // Page.IsValid reflects the form's validators, so invalid input leaves the
                    // page showing its messages and creates nothing.
                    if ( Page.IsValid )
                        CreateNewScope();
                    return;
                }
            }
        }


        private void CreateNewScope() 
        {
            try
            {
                Minonex.WVH.IProvEngineConn provengine = 
                    Minonex.CP.ConnectionManager.CurrentProvEngine();
                ScopeDS scpDs = m_scope_form.GetData();

                ScopeInfo info = new ScopeInfo( scpDs.sd );
                // The addIPs and addAllIPs flags from the form go along with the scope. The
                // returned run ID lets the status page follow the job before returning to
                // scope_list.aspx.
                string runID = 
                    provengine.AsyncAddScope( info, scpDs.addIPs, scpDs.addAllIPs );            
                
			    Minonex.CP.Lib.ISPAdminGlobals.RedirectToAsyncStatusPage(runID,"scope_list.aspx");
            }
            catch ( System.Exception exp )
            {
                // Any failure in getting the connection, reading the form or starting the job is
                // shown on the page instead of propagating.
                SetErrorMessage(_("MSGID_945"), exp);
            }
        }

        #region Web Form Designer generated code
	    protected override void OnInit(EventArgs e)
	    {
		//
		// CODEGEN: This call is required by the ASP.NET Web Form Designer.
		//        
		InitializeComponent();
		// InitializeComponent runs before base.OnInit so that the Load handler is attached ahead
		// of the page's load stage.
		base.OnInit(e);
	    }

	    private void InitializeComponent()
	{
	    this.ID = "addScope";
	    this.Load += new System.EventHandler(this.Page_Load);
		    
	}
        #endregion

    }

    /// <summary>
    /// Pairs the scope data with the two flags passed to AsyncAddScope. The field defaults are
    /// always overwritten by the constructor.
    /// </summary>
    internal class ScopeDS
    {
        public ScopeData    sd;
        public bool         addIPs = false;
        public bool         addAllIPs = false;

        public ScopeDS(ScopeData scpData, bool add, bool all)
        {
            sd = scpData;
            addIPs = add;
            addAllIPs = all;
        }
    }
}
