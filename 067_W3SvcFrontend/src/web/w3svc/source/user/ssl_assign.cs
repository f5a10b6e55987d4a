/*
 * Lists the SSL certificates available to the site, lets the user view one or assign one to
 * "Default Web Site", and then sends them to ssl_view.aspx. RenderForm loads the certificate list
 * and table from SCIBackend, builds the form and wires its Command event to Form_Action_Handler.
 * The handler reads a row index from the command argument and uses it to pick the certificate from
 * AllCerts. Assigning binds the certificate through the backend, then rewrites the IIS site's
 * SecureBindings to the registry's server IP on port 443.
 */
namespace Minonex.Services.w3svc
{
	using System;
	using System.Data;
	using System.Collections;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.ComponentModel;
	using System.Resources;

	using Microsoft.Win32;
	using System.Net.Sockets;
	using System.DirectoryServices;
	using Minonex.WVH;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using LanmeFen;
	using Minonex.CP.Lib;
	using LanmeFen.ApplicationObject;

	public class isp_w3svc_ssl_assign : W3SvcISPAdminPage
        {
	/// <summary>
	/// Filled in RenderForm and indexed by row number in GetCertificateProperties and
	/// AssignCertificate, so those depend on RenderForm having run earlier in the same request.
	/// </summary>
	ArrayList AllCerts = null;
	Hashtable CertTable = null;

		private ISPAssignSSLForm m_SSLForm;
		private void Page_Load(object sender, EventArgs e)
        {
            if (Page.IsPostBack == false)
            {
                EnsureChildControls();
            }
        }

        private W3SVCSSLCertificate GetCertificateProperties(int index)
        {
        	W3SVCSSLCertificate Cp = new W3SVCSSLCertificate();
			Cp = (W3SVCSSLCertificate) AllCerts[index];
        	return Cp;
        }

		private void Form_Action_Handler(Object sender, CommandEventArgs e)
		{
			switch(e.CommandName)
			{
				case "overview":
					ISPSSLViewForm svForm = new ISPSSLViewForm();
					svForm.CertProps = GetCertificateProperties(Convert.ToInt32(e.CommandArgument));
					// The chosen certificate is passed to ssl_view.aspx through the session, and
					// fromassign=1 tells that page where the request came from.
					Context.Session["view"] = svForm.CertProps;
					Response.Redirect("ssl_view.aspx?fromassign=1");
					break;

				case "add":
					try
					{
						int myindex = Convert.ToInt32(e.CommandArgument);
						AssignCertificate(myindex);
					}
					catch(Exception ee)
					{
						// Breaking here skips the redirect below, so the user stays on this page
						// and sees the error.
						SetErrorMessage(@_("MSGID_WVH_E42C8D4"), ee);
						break;
					}

					Response.Redirect("ssl_view.aspx");
					break;
				case "cancel":
					 Response.Redirect("ssl_view.aspx");
					break;

				default:
					break;
			}
		}
		 private void AssignCertificate(int index)
		{
			W3SVCSSLCertificate selectedcert =(W3SVCSSLCertificate)AllCerts[index];
			    SCIBackend.SSLAssignCertificateToSite(selectedcert.KeyId, 1, "Default Web Site");

				RegistryKey multiip = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Minonex\\WEBppliance");
                string WServerIP = multiip.GetValue("ServerIP").ToString();
                DirectoryEntry entry = new DirectoryEntry("IIS://localhost/w3svc/1");
                // A ServerIP value X gives "X:443:", where the empty part after the last colon is
                // the host header.
                string SSLPort = WServerIP + ":443:";
                // This overwrites the whole SecureBindings value with the single binding built
                // above.
                entry.Properties["SecureBindings"].Value = SSLPort;
                entry.CommitChanges();
                entry.Close();

		}
	  public override void RenderForm()
	  {

		ISPSSLSingularToolbar toolbar = new ISPSSLSingularToolbar();

			Html Data = new Html();
			m_SSLForm = new ISPAssignSSLForm();
			m_SSLForm.Title = @_("MSGID_WVH_AD05B39");

			try
			{
				AllCerts = SCIBackend.SSLEnumerateCertificateForSite();
				CertTable = (Hashtable) SCIBackend.SSLEnumerateCertificatesForSite();
				// See if a certificate can be installed on the site "Default web site"
				W3SVCSSLCertificate Cp = SCIBackend.SSLGetSiteCertInfo("Default Web Site",1);
         		// The toolbar's defaultInstalled flag is cleared whenever the reported issuer is
         		// not the literal site name.
         		if (!Cp.Issuer.Equals("Default Web Site"))
            		{
                        		toolbar.defaultInstalled = false;
            		}
       			}
			catch
			{
				// On any backend failure the form is still built, but from a null certificate
				// list.
				AllCerts = null;
			}
			HelpId = "iis_save_ssl_certificate";
    		m_SSLForm.DataSource = new ISPSSLRecordListData(AllCerts,CertTable);
			m_SSLForm.Command += new CommandEventHandler(this.Form_Action_Handler);
			Data+=m_SSLForm;
			SetDiveInToolbar(toolbar);
			SetHtml(Data);
			
	  }

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			// InitializeComponent runs before base.OnInit so that Page_Load is subscribed before
			// the Load event fires.
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
            ID="isp_w3svc_ssl_save";
            this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
