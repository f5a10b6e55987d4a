/*
 * Installs a certificate whose text is shown in an editable form. Page_Load reads the certificate
 * text, subject and selected site from the session. On the first request it loads the text into
 * the SaveSSLForm built by RenderForm; if loading fails, the error is kept in the session and the
 * user is sent to ssl_view.aspx. Saving maps the form back to a SaveSSLCertificate, installs its
 * Text through the backend and redirects to ssl_assign.aspx.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Controls;

namespace Minonex.Services.w3svc
{
	/// <summary>
	/// Carries the certificate text and the HTTP access flag between the form and this page.
	/// </summary>
	public class SaveSSLCertificate
	{
		public String Text;
		public bool HTTPAccess;
	}

	public class w3svc_ssl_save : W3svcOrgAdminPage
	{
		private string CertificateText;
		private W3SVCSSLCertificate CertificateSubject;
		private string siteName;
		private SaveSSLForm m_SSLForm;
		
		private void Page_Load(object sender, EventArgs e)
		{
			CertificateText = (string)Session["W3SVCSSLCertificateText"];
			CertificateSubject = (W3SVCSSLCertificate)Session["W3SVCSSLCertificateSubject"];
			siteName = (string)Session["SelectedSite"];
			if (!Page.IsPostBack)
			{
				// Ensures m_SSLForm has been created by RenderForm before LoadForm is called.
				EnsureChildControls();
				try
				{
					SaveSSLCertificate c = new SaveSSLCertificate();
					c.Text = CertificateText;
					m_SSLForm.LoadForm(c);
				}
				catch(Exception f)
				{
					String errmsg = _("MSGID_WVH_31E1D458") + f.ToString();
					SetSessionErrorMessage(errmsg, f);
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
					if(Page.IsValid)
					{
						try
						{
							this.SaveSSLCertificate();
							Context.Response.Redirect("ssl_assign.aspx" );
						}
						catch(Exception f)
						{
							SetErrorMessage(LanmeFen.UI.I18N.Helper.GetLocalizedMessage(f));
						}
					}
					break;
			}
		}

		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		private void InitializeComponent()
		{
			this.ID = "w3svc_ssl_save";
			this.Load += new System.EventHandler(Page_Load);
		}
		private void SaveSSLCertificate()
		{
			siteName = (string)Context.Session["SelectedSite"];
			CertificateSubject = (W3SVCSSLCertificate)Session["SSLCertificateSubject"];
			CertificateText = (string)Session["SSLCertificateText"];
			SaveSSLCertificate scert = m_SSLForm.mapToSaveSSLCertificate();
			try
			{
				VSCBackend.SSLInstallCertForSite(scert.Text);
			}
			catch(Exception)
			{
				// Any backend failure is replaced by one localized exception, which the save
				// handler catches and displays without redirecting.
				throw  new Exception( _("MSGID_WVH_55197F6" ) );
			}
		}
		public override void RenderForm()
		{
			SetDiveInToolbar(new SSLSingularToolbar());

			Html html = new Html();
			
			m_SSLForm = new SaveSSLForm();
			m_SSLForm.Title = _("MSGID_WVH_116D08FE");
			m_SSLForm.Mode = FormTableMode.editable;
			HelpId = "iis_http_access_settings";
			m_SSLForm.Command += new CommandEventHandler(this.Form_Action_Handler);
			html+=m_SSLForm;

			SetHtml( html );
		}
	}//Class Ends
}
