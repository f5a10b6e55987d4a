using System;
using System.Collections;
using System.Web.UI.WebControls;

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
    /// Dialog box to confirm that the user is indeed willing to uninstall the
    /// certificate installed on the server.  Form implementation.
    /// </summary>
    public class isp_w3svc_ssl_uninstall : W3SvcISPAdminPage
    {
        #region Private Member Variables

        private ISPUninstallSSLForm m_SSLForm;

        #endregion

        #region Cert table

        private ArrayList AllCerts = null;
        private System.Collections.Hashtable CertTable = null;
        #endregion

        private void Page_Load(object sender, EventArgs e)
        {
            if(!this.Page.IsPostBack)
            {
                EnsureChildControls();
            }
        }

        private void Form_Action_Handler(object sender, CommandEventArgs e)
        {
            switch(e.CommandName)
            {
                  case "remove":
                
                      try
                      {
                          // Command argument is the index of the element to be deleted
                          int RowIndex = Convert.ToInt32( e.CommandArgument );

                          UninstallCertificate(RowIndex);

                   
                      } //end try
                      catch (Exception exception)
                      {

                          string strErrMsg = _("MSGID_WVH_8E06D55") + exception.Message; //Failed To Remove SSL Certificate                       
                          SetSessionErrorMessage( strErrMsg, exception );                      
                      }
                    Response.Redirect("ssl_uninstall.aspx");                    
                    break;
                case "cancel":
                    Response.Redirect("ssl_view.aspx");
                    break;
            
            }
        }


        /**
         * This method removes the certificate at the given index of the
         * enumerated certificates from the site. This is done via
         * passing its key id to backend's uninstall certificate
         * function
         *
         * @param int index of the certificate  
         */
        private void UninstallCertificate(int index)
        {
            W3SVCSSLCertificate CertTo_Uninstall =  (W3SVCSSLCertificate)  this.AllCerts[index];
            // Need to retrieve the key id.
            SCIBackend.SSLUninstallCertificate(CertTo_Uninstall.KeyId, "Default Web Site", 1);
            
        }

        public override void RenderForm()
        {
            SetDiveInToolbar( new ISPSSLSingularToolbar() );

            Html html = new Html();            
            m_SSLForm = new ISPUninstallSSLForm();
            m_SSLForm.Title = _("MSGID_WVH_1BDE6586");

            try
            {
                this.AllCerts = (ArrayList) SCIBackend.SSLEnumerateCertificateForSite();
                this.CertTable = (System.Collections.Hashtable) SCIBackend.SSLEnumerateCertificatesForSite();

            }
            catch
            {
                AllCerts = null;
            }


            HelpId = "iis_remove_ssl_requests";            
            m_SSLForm.DataSource = new ISPSSLRecordListData(AllCerts, CertTable);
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
            this.Load += new EventHandler(Page_Load);            
        }
    }
}
