/*
 * Shows a certificate text in an edit form and installs the certificate submitted from it on the
 * site. Page_Load reads the request text and subject from Session and, on the first request, loads
 * the text into an ISPSaveSSLForm. If loading fails, the error is stored in the session and the
 * user is sent to ssl_view.aspx. On a valid "save", SaveSSLCertificate reads the form back and
 * hands its text to SCIBackend.SSLInstallCertForSite; success moves on to ssl_assign.aspx.
 * ISPSaveSSLCertificate is a plain holder for a certificate text and an HTTP access flag.
 */
using System;
using System.Web.UI.WebControls;

using Minonex.CP.Lib;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;
using static LanmeFen.UI.I18N.Helper;
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen.WVH;
using I18N = LanmeFen.UI.I18N;

	
namespace Minonex.Services.w3svc
{
	/// <summary>
    /// Let the users pass their own certificate or add an existing
    /// certificate to a virtual Server. Form Implementation
	/// </summary>
    public class isp_w3svc_ssl_save : W3SvcISPAdminPage
    {
        #region Private variables

        private string CertificateText;

        private W3SVCSSLCertificate CertificateSubject;

        private string siteName;

        private ISPSaveSSLForm m_SSLForm;
        #endregion

        #region Event Handlers
		
        private void Page_Load(object sender, EventArgs e)
        {
            
            // Casting a missing Session entry yields null rather than throwing, so in that case
            // the form receives a null text.
            CertificateText = (string ) Session["W3SVCSSLCertificateText"];
            CertificateSubject = (W3SVCSSLCertificate) Session["W3SVCSSLCertificateSubject"];
            siteName = "Default Web Site";

            if(!this.Page.IsPostBack)
            {
                EnsureChildControls();
                try
                {                    
                    SaveSSLCertificate CurrentCert = new SaveSSLCertificate();
                    CurrentCert.Text = CertificateText;
                    m_SSLForm.LoadForm(CurrentCert);
                    
                } //end try
                catch(Exception exception)
                {
                    // exception.ToString() is used here, so the stored message carries the
                    // exception type and stack trace, not just its message.
                    string strErrMsg = _("MSGID_WVH_300A948B") + exception.ToString();//Failed To Load SSL Certificate:
                    SetSessionErrorMessage(strErrMsg, exception);
                    Response.Redirect("ssl_view.aspx");
                }

            }      

        }


        private void Form_Action_Handler(object sender, CommandEventArgs e)
        {

            switch(e.CommandName)
            {
                case "cancel":
                    Response.Redirect("ssl_view.aspx");            
                    break;
                case "save":
                    // The redirect runs only after a successful install. If the install fails, the
                    // localized replacement message thrown by SaveSSLCertificate is shown on this
                    // page.
                    if ( Page.IsValid)
                    {
                        try
                        {
                            SaveSSLCertificate();
                            Context.Response.Redirect("ssl_assign.aspx");
                        }
                        catch(Exception eex)
                        {
                            SetErrorMessage( I18N.Helper.GetLocalizedMessage( eex ) );
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Utility Functions to add SSL and other functions
        private void SaveSSLCertificate ()
        {
            siteName = _("MSGID_WVH_1D1232DD");
            // These overwrite the values Page_Load took from Session with the ones kept per login.
            CertificateSubject = (W3SVCSSLCertificate) Globals.LoginLevelData["W3SVCSSLCertificateSubject"];
            CertificateText = (string ) Globals.LoginLevelData["W3SVCSSLCertificateText"];  
            // The certificate text sent to the backend comes from the submitted form, not from the
            // fields read just above.
            SaveSSLCertificate SSLCertificate = m_SSLForm.mapToSaveSSLCertificate(); 

            try
            {
                SCIBackend.SSLInstallCertForSite(SSLCertificate.Text, "Default Web Site", 0x1);                
            }
            catch (Exception )
            {
                // The backend's own exception is replaced by a fixed localized message, so its
                // detail does not reach the user.
                throw new Exception(_("MSGID_WVH_55197F6"));
            }
        }
        #endregion

        #region Required by Web Forms

        public override void RenderForm()
        {
            SetDiveInToolbar( new ISPSSLSingularToolbar() );

            Html html = new Html();            
            m_SSLForm = new ISPSaveSSLForm();
            m_SSLForm.Title = _("MSGID_WVH_116D08FE");
            m_SSLForm.Mode = FormTableMode.Edit;
            HelpId = "iis_http_access_settings";

            m_SSLForm.Command += new CommandEventHandler(Form_Action_Handler);
            html += m_SSLForm;

			SetHtml( html );
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			ID = "isp_w3svc_ssl_save";
            Load +=new EventHandler(Page_Load);
		}

		#endregion

	}

    #region Extra utility functions

    /// <summary>
    /// Only two public fields, with no behaviour of its own.
    /// </summary>
    public class ISPSaveSSLCertificate
    {
        public string Text;
        public bool HTTPAccess; 
    }
    #endregion

}
