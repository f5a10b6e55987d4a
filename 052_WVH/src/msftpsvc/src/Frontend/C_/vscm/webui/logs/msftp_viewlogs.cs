/*
 * On the first request only, this page asks the backend for a log file URL. If the URL comes back
 * empty, the view-log form is filled from the configured URL. Otherwise the page appends branding
 * CSS, culture and org-admin parameters and redirects through the frame path. RenderForm builds
 * the form that Page_Load fills, and OnInit wires Page_Load to the Load event.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Globalization;
using Minonex.WVH;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Sheet;
using LanmeFen.UI.Controls;
using LanmeFen.WVH;
using Minonex.CP.Lib;


namespace Minonex.Services.msftpsvc
{
	/// <summary>
	/// Summary description for msftp_viewlogs.
	/// </summary>
	public class msftp_viewlogs : MsFtpsvcOrgAdminPage
	{
        #region Declarations 
           /// <summary>
           /// Assigned only in RenderForm, so it stays null until that method has run; Page_Load
           /// touches it only after EnsureChildControls.
           /// </summary>
           private ViewLogForm viewlogform;
        #endregion         


        #region Methods 
            
              private void Page_Load(object sender, System.EventArgs e)
              {
                if ( !Page.IsPostBack ) 
                {
                    this.EnsureChildControls();
                    string logfileURL = "";
                    
                    // If the backend call throws, the error is shown and logfileURL stays empty,
                    // so the code below falls back to the configured URL instead of redirecting.
                    try
                    {
                        logfileURL = VSCBackend.GetLogFileURL();
                    }
                    catch (Exception e1)
                    {
                        SetErrorMessage(e1.Message,e1);
                    }

                    // An empty result means there is no separate log location, so the form is
                    // loaded with VSCBackend.Config.URL and the page renders normally.
                    if ( logfileURL == "" )
                    {
                        viewlogform.LoadData (VSCBackend.Config.URL);
                    }
                    else
                    {
                        string org_admin = "";
                        string[] Brand = new string[1];

                        // The working site's admin user name becomes the orgadmin parameter.
                        Minonex.WVH.SiteInfo _mySiteInfo = Globals.WorkingSiteInfo();
                        org_admin = _mySiteInfo.Site.AdminUserName;
                        string culture = CultureInfo.CurrentUICulture.Name;
                        string CSSFile = System.String.Empty;
                        CSSFile = BrandingHelper.getInstance().GetBrandingFile(Brand,"OrganizationCss");
                        int lastSlash = CSSFile.LastIndexOf('/');
                        // The branding path must be at least 18 characters long, or Remove throws
                        // outside the try block above.
                        CSSFile = CSSFile.Remove(0,18);
                            
                        // Every parameter is joined with '&', so the URL from the backend is
                        // expected to already carry a query string.
                        logfileURL = logfileURL + "&CSSFile=" + CSSFile;
                        logfileURL = logfileURL + "&FileManagerAction=" + "FOLDEROP";
                        logfileURL = logfileURL + "&FolderOperations=" + "UPLOAD";
                        logfileURL = logfileURL + "&culture=" + culture;
                        logfileURL = logfileURL + "&orgadmin=" + org_admin;
                        logfileURL = logfileURL + "&FullPath=";
                        logfileURL = logfileURL + "&StatusBar_Message_Error=";
                        logfileURL = logfileURL + "&StatusBar_Message_Warning=";
                        logfileURL = logfileURL + "&StatusBar_Message_Succes=";

                        // Passing false stops Redirect from ending the response at once, so
                        // processing continues after the redirect header is set.
                        Response.Redirect(Globals.GetFramePath(logfileURL), false);
                    }
                }
              }
           

              private void Form_Action_Handler(object sender, CommandEventArgs e)
              {
                  switch(e.CommandName)
                  {
                      case "cancel":
                      {
                          Response.Redirect ("../../default.aspx");
                          break;
                      }
                  }
              }

              
             public override void RenderForm()
             {
                LanmeFen.UI.Html html = new LanmeFen.UI.Html();

                // A new form is built on each render, with no buttons, so only its loaded content
                // is shown.
                viewlogform = new ViewLogForm();                

                viewlogform.Title = _("MSGID_WVH_375EBAC6");
                viewlogform.HasButtons = false;
                HelpId = "iis_ftp_view_service_logs";
                html += viewlogform;
                SetHtml(html);
             }

            #region Web Form Designer generated code
            /// <summary>
            /// InitializeComponent runs before base.OnInit so that Page_Load is attached before the
            /// Load event fires.
            /// </summary>
            override protected void OnInit(EventArgs e)
            {
                //
                // CODEGEN: This call is required by the ASP+ Windows Form Designer.
                //
                InitializeComponent();
                base.OnInit(e);
            }
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            this.ID = "msftp_viewlogs_page";
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion
        #endregion 
    }
}
