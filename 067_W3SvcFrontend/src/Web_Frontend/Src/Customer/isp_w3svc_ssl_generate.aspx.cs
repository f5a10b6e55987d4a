/*
 * Builds a page that collects certificate subject fields and asks the backend for an SSL
 * certificate request. RenderForm creates the toolbar and an ISPSSLForm in Add mode, and sends the
 * form's button commands to Form_Action_Handler. Page_Load fills the form only on the first
 * request. On a valid "add", GenerateSSLCertificate sends the subject to SCIBackend and stores the
 * returned request text in Globals.LoginLevelData and Session, where other pages can read it. The
 * browser is then redirected to ssl_generate.aspx.
 */
using System;
using System.Web.UI.WebControls;

using Minonex.CP.Lib;
using LanmeFen.WVH;
using LanmeFen.UI;
using LanmeFen.DDF;
using LanmeFen;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;
using static LanmeFen.UI.I18N.Helper;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.w3svc
{
    public class isp_w3svc_ssl_generate : W3SvcISPAdminPage
	{
        #region Private variables
        /// <summary>
        /// Assigned only in RenderForm; Page_Load, the command handler and GenerateSSLCertificate
        /// all read it.
        /// </summary>
        private ISPSSLForm m_SSLForm;

        private string siteName;
        #endregion

        #region Event handlers

        private void Page_Load(object sender, EventArgs e)
        {
            siteName = _("MSGID_WVH_1D1232DD");
            if(!Page.IsPostBack)
            {
                // m_SSLForm stays null until RenderForm has run, so the child controls are built
                // before LoadForm is called.
                EnsureChildControls();
                m_SSLForm.LoadForm(siteName);

            }
        }

        private void Form_Action_Handler(object sender, CommandEventArgs e)
        {
            switch(e.CommandName)
            { 
            
                case "cancel":
                    Response.Redirect("ssl_view.aspx");
                    break;
                case "add":
                    // The command does nothing unless validation passed. If generation fails, the
                    // redirect is skipped and the failure prefix plus the backend's message is
                    // shown on this same page.
                    if (Page.IsValid)
                    {
                        try
                        {
                            GenerateSSLCertificate();
                            Context.Response.Redirect("ssl_generate.aspx");
                        }
			catch(Exception ee)
                        {
                            string strMessage =  _("MSGID_WVH_8632A08") + ee.Message; //Failed To Generate SSL Certificate
                            SetErrorMessage(strMessage);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Utility Functions which creates the SSL Certificate and puts up the message
        private void GenerateSSLCertificate()
        {
            // The site name passed to the backend is this fixed name, not the localized value
            // Page_Load assigned.
            siteName = "Default Web Site";
            W3SVCSSLCertificate SSLCertificate = m_SSLForm.mapToW3SVCSSLCertificate();
            // For example, "US" passes, while "USA" (length 3) throws, and the catch in
            // Form_Action_Handler shows this text after the failure prefix.
            if ( SSLCertificate.CountryCode.Length != 2 ) 
            {
                throw new Exception("Country code has to be exact 2 characters.");
            }
            string CertificateText = SCIBackend.SSLGenerateRequest(SSLCertificate, siteName, 0x1);
            // Both the subject and the request text are kept per login so a later page can read
            // them back. The text also goes into Session, under its own key.
            Globals.LoginLevelData["W3SVCSSLCertificateSubject"] = SSLCertificate; 
            Globals.LoginLevelData["W3SVCSSLCertificateText"] = CertificateText;
            Session["SSLCertificateText"] = CertificateText;
            m_SSLForm.DisplayCertificateText = true;
            Globals.LoginLevelData["ShowRequest"] = true;
        }
        #endregion

        #region Required by WebForms Framework
        public override void RenderForm()
        {

            SetDiveInToolbar( new ISPSSLSingularToolbar() );

            Html html = new Html();

            m_SSLForm = new ISPSSLForm();
            m_SSLForm.Title = _("MSGID_WVH_2507004C");
            m_SSLForm.Mode = FormTableMode.Add;

            HelpId = "iis_generate_ssl_requests";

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
            ID = "isp_w3svc_ssl_generate";
            this.Load += new EventHandler(Page_Load);
        }
        #endregion
    }
}
