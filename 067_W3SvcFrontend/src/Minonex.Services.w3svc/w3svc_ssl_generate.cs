/*
 * Generates an SSL certificate request for the selected site. Page_Load, wired in
 * InitializeComponent, fills the form with the site name on the first request. The add command
 * validates the page and generates the request through the backend. It stores the subject, the
 * returned text and a ShowRequest flag in Globals.LoginLevelData before redirecting back to
 * ssl_generate.aspx.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Principal;

using LanmeFen.UI;
using LanmeFen.UI.Controls;
using Minonex.CP.Lib;
using Lib = LanmeFen;

namespace Minonex.Services.w3svc
{
	public class w3svc_ssl_generate : W3svcOrgAdminPage
	{
		private SSLForm m_SSLForm;
		private string siteName;
		
		#region Event Handlers
		private void Page_Load(object sender, EventArgs e)
		{
			siteName = _GetSiteName();
			if (!Page.IsPostBack)
			{
				// m_SSLForm is assigned only in RenderForm, so child controls are ensured before
				// LoadForm uses it.
				EnsureChildControls();
				m_SSLForm.LoadForm(siteName);
			}
		}
		
		private void Form_Action_Handler(object sender, CommandEventArgs e)
		{
			String errMsg;

			switch(e.CommandName)
			{
				case "cancel":
					Response.Redirect("ssl_view.aspx");
					break;
				case "add":
					if(Page.IsValid)
					{
						try
						{
							GenerateSSLCertificate();
							Context.Response.Redirect("ssl_generate.aspx", true);
						}
						catch(Exception f)
						{
							errMsg = _("MSGID_WVH_8632A08")+ f.Message;
							SetErrorMessage(errMsg);
						}
					}
					break;
			}
		}
		#endregion
		#region GenerateSSLCertificate
		private void GenerateSSLCertificate()
		{
			siteName = (string)Globals.LoginLevelData[ "SelectedSite" ];
			W3SVCSSLCertificate q = m_SSLForm.mapToW3SVCSSLCertificate();
			// The country code must be exactly two characters: for example "DE" passes and "DEU"
			// throws. The handler catches the exception and shows its message after the localized
			// prefix.
			if (q.CountryCode.Length!=2)
			{
				throw new Exception("Country code has to be exact 2 characters.");
			}
			string Certificate = VSCBackend.SSLGenerateRequest( q );
			// These login-level entries keep the subject and the generated text available after
			// the redirect.
			Globals.LoginLevelData["W3SVCSSLCertificateSubject"] = q;
			Globals.LoginLevelData["W3SVCSSLCertificateText"] = Certificate;
			m_SSLForm.DisplayCertificateText = true;
			Globals.LoginLevelData[ "ShowRequest" ] = true;
		}
		#endregion
		#region RenderForm
		public override void RenderForm()
		{
			SetDiveInToolbar(new SSLSingularToolbar());

			Html html = new Html();
			
			m_SSLForm = new SSLForm();
			m_SSLForm.Title = _("MSGID_WVH_2507004C");
			m_SSLForm.Mode = Lib.UI.FormTable.FormTableMode.add;
			HelpId = "iis_generate_ssl_requests";
			m_SSLForm.Command += new CommandEventHandler(this.Form_Action_Handler);
			html+=m_SSLForm;


			SetHtml( html );
		}
		#endregion
		private string _GetSiteName()
		{
			return VSCBackend.GetSiteName();
		}
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.ID = "w3svc_ssl_generate";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	} //class ends
}
