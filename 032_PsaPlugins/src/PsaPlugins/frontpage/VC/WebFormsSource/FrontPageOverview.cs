/*
 * Page that shows the current settings and status of the component in a read-only form. OnInit
 * gives the page its ID and hooks Page_Load. RenderForm sets up the toolbar and creates the
 * FrontPageOverviewForm. Page_Load calls EnsureChildControls first and then uses mFPOverview,
 * which only RenderForm assigns. On the first request only, Page_Load copies the settings from
 * VSCBackend.Config into a dictionary, adds a Status line from CheckFrontPageExtensions and hands
 * the dictionary to the form.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using VSCBackend = Minonex.WVH.ServiceFrontendPlugin.VirtualServiceComponentBackendWrapper;

using Minonex.CP.Lib.Pages;
using Minonex.CP.useradmin;

using LanmeFen.UI;
using LanmeFen.UI.I18N;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;

namespace Minonex.Services.FrontPage {
/// <summary>
/// A controller class to generate the UI for the FrontPage Overview page.
/// </summary>
public class FrontPageOverview : FrontPageOrgAdminPage
{

    /// <summary>
    /// Assigned only in RenderForm; Page_Load calls methods on it.
    /// </summary>
    FrontPageOverviewForm mFPOverview = null;
    EDictionary md;

    public FrontPageOverview()
    {
    }

    void Page_Load( object sender, EventArgs e )
    {
        // Settings are loaded only on the first request, and a postback does not refill the form
        // here.
        if( !Page.IsPostBack )
        {
            #region Load Control Id's
            EnsureChildControls();
            #endregion
            try{
                md = new EDictionary();

                md["EnableAuthoring"] = VSCBackend.Config.EnableAuthoring ;
                md["RequireSSL"] = VSCBackend.Config.RequireSSL ;
                md["MailReplyTo"] =VSCBackend.Config.MailReplyTo ;
                md["MailSender"] = VSCBackend.Config.MailSender ;
                md["SMTPHost"] = VSCBackend.Config.SMTPHost ;
                try{
                    // A failed check is not treated as an error. Its exception message becomes the
                    // Status text in place of the success string, and the other settings are still
                    // shown.
                    VSCBackend.CheckFrontPageExtensions();
                    md["Status"] = @_( "MSGID_WVH_32C600E6");
                }
                catch(Exception ex){
                    md["Status"] = ex.Message;
                }
            
                mFPOverview.LoadForm(md);

            }catch(Exception ex)
            {
                // A failure while reading Config or loading the form replaces the whole form with
                // a single error row that holds the exception message.
                mFPOverview.SetErrorMessage(ex.Message);
            }                
        }
    }

    public override void RenderForm()
    {
        // The selected site is read from session state and cast to string before it is passed to
        // the toolbar.
        SetDiveInToolbar(new FrontPageSingularToolbar((string) Session["SelectedSite"]));
        Html html = new Html();

        mFPOverview = new FrontPageOverviewForm();
        mFPOverview.Title = @_( "MSGID_WVH_B331398");
        mFPOverview.Mode = FormTableMode.OVERVIEW;
        HelpId = "iis_overview_fp_server_extensions";
        html += mFPOverview;
        SetHtml(html);

    }
    protected override void OnInit(EventArgs e)
    {
        // Hooks Page_Load before base.OnInit runs.
        InitializeComponent();
        base.OnInit(e);
    }

    private void InitializeComponent()
    {
        ID = "FrontPageOverview";
        Load += new EventHandler(this.Page_Load);
    }


}


public class FrontPageSingularToolbar : IEToolbar
{
    public FrontPageSingularToolbar( string singularobject )
    {
    }
    protected override void OnInit(EventArgs e)
    {
        AddItem(@_("MSGID_WVH_2E30124"), "configureFPSE.aspx", "configureFPSE");
    }
}
}
