/*
 * Displays the site's SSL certificate in a read-only form and adjusts the SSL toolbar to match.
 * ReadQueryString marks a visit that comes back from the assign step. RenderForm then takes the
 * certificate either from the session entry "view" or from SCIBackend for the fixed site name; if
 * either lookup fails, the form gets no certificate. Page_Load fills the form on the first request
 * and shows a localized error if that fails.
 */
using System;

using Minonex.CP.Lib;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;
using static LanmeFen.UI.I18N.Helper;
using Minonex.WVH.ServiceFrontendPlugin;
    
namespace Minonex.Services.w3svc
{
    /// <summary>
    /// Manages the viewing of the SSL Certificate installed on site.
    /// Form Implementation.
    /// </summary>
    public class isp_w3svc_ssl_view : W3SvcISPAdminPage
    {
        #region Private Memeber Variables

        private ISPSSLViewForm m_SSLForm;

        private string siteName;

        /// <summary>
        /// Stays false unless the query string carries fromassign=1; for example, fromassign=0 or
        /// no parameter keeps the backend lookup.
        /// </summary>
        private bool fromAssign  = false;
        #endregion
        #region Set variable if redirected from assign
        protected override void ReadQueryString()
        {
            base.ReadQueryString ();

            string fromassign = Request["fromassign"];
            if( fromassign != null && fromassign == "1" )
            {
                fromAssign = true;
            }
        }

        #endregion

        #region Event handlers

        private void Page_Load(object sender, EventArgs e)
        {

            if(!this.Page.IsPostBack)
            {
                EnsureChildControls();
                try
                {

                    m_SSLForm.LoadForm();
                }
                catch (Exception exception )
                {
                    string strErrMsg = _("MSGID_WVH_35886964") + exception.Message; //Failed To View SSL Certificate: 
                    SetErrorMessage( strErrMsg );
                }

            }

        }
        #endregion

        #region Required by Web Forms Framework
        public override void RenderForm()
        {
            ISPSSLSingularToolbar ssltoolbar = new ISPSSLSingularToolbar();

            siteName =  "Default Web Site";

            Html html = new Html();
            m_SSLForm = new ISPSSLViewForm();
            W3SVCSSLCertificate SSLCert = null;
            try
            {
                if( fromAssign )
                {
                    // A missing session entry yields null, so the Issuer check below throws and
                    // the catch sets CertProps to null.
                    SSLCert = (W3SVCSSLCertificate) Context.Session["view"];
                }
                else
                {
                    SSLCert = SCIBackend.SSLGetSiteCertInfo(siteName, 0x1);
                }

                // This is the only place the flag is touched, and it can only be cleared here. An
                // issuer equal to the site name leaves the toolbar's own setting as it is.
                if( ! SSLCert.Issuer.Equals("Default Web Site") )
                    ssltoolbar.defaultInstalled = false;

                m_SSLForm.CertProps = SSLCert;

            }
            catch ( Exception ex )
            {
                string dummy = ex.Message;
                m_SSLForm.CertProps = null;
            } 
            m_SSLForm.Title = _("MSGID_WVH_1014721E");
            m_SSLForm.Mode = FormTableMode.Display;

            HelpId = "iis_view_ssl_requests";

            html += m_SSLForm;

            // The toolbar is handed over only after the issuer check, so defaultInstalled is
            // already decided.
            SetDiveInToolbar( ssltoolbar );
            SetHtml( html );
        }

        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        
        private void InitializeComponent()
        {
            ID = "isp_w3svc_ssl_view";
            this.Load += new EventHandler(Page_Load);            
        }
        #endregion
    }
}
