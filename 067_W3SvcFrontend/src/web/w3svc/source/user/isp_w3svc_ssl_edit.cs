/*
 * An admin page for the SSL certificate of IIS site 1 ("Default Web Site"). RenderForm reads the
 * certificate details from SCIBackend into an ISPSSLViewForm and routes the form's commands to
 * Form_Action_Handler. Page_Load fills the form's fields on the first request only. The remove
 * command deletes the certificate, starts the w3svc Launch.exe helper, rewrites the site's
 * SecureBindings and redirects to ssl_view.aspx.
 */
namespace Minonex.Services.w3svc
{
	using System;
	using System.Data;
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
	using I18N = LanmeFen.UI.I18N;

	public class isp_w3svc_ssl_edit : W3SvcISPAdminPage
        {
		private ISPSSLViewForm m_SSLForm;
		string siteName ;

		private void Page_Load(object sender, EventArgs e)
        	{
            	if (Page.IsPostBack == false)
            	{
                	EnsureChildControls();
			try
			{
				// A load failure is reported on the page through SetErrorMessage instead of
				// propagating.
				m_SSLForm.LoadForm(); 
			}
			catch(Exception ee)
			{
                SetErrorMessage(@_("MSGID_WVH_2BC69AC3"), ee);
			}
		}
        }

		
		private void Form_Action_Handler(Object sender, CommandEventArgs e)
		{
			switch(e.CommandName)
			{
				case "remove":
					try
					{
						DeleteSSLCertificate();
					}
					catch(Exception ee)
					{
						SetErrorMessage(@_("MSGID_WVH_E42C8D4"), ee);
						// Leaving here skips the launcher, the binding reset and the redirect, so
						// the page stays up with the error shown.
						break;
					}
					


					RegistryKey instPath = Registry.LocalMachine.OpenSubKey("Software\\Minonex\\WEBppliance", false);
        					// InstallPath is joined to the relative path with no separator, so it
        					// must end in a backslash, e.g. "C:\App\" gives
        					// "C:\App\bin\ServiceComponents\w3svc\Launch.exe".
        					string runPath = instPath.GetValue("InstallPath").ToString();
        				runPath += @"bin\ServiceComponents\w3svc\Launch.exe";
					System.Diagnostics.Process p = new System.Diagnostics.Process();
        					p.StartInfo.FileName = runPath;
        					// The process is not awaited and runs alongside the binding update
        					// below.
        					p.Start();
					//address
					RegistryKey multiip = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Minonex\\WEBppliance");
                			string WServerIP = multiip.GetValue("ServerIP").ToString();
                			DirectoryEntry entry = new DirectoryEntry("IIS://localhost/w3svc/1");
                			string SSLPort = WServerIP + ":443:";
                			// This overwrites the whole SecureBindings value of site 1 with this
                			// one binding.
                			entry.Properties["SecureBindings"].Value = SSLPort;
                			entry.CommitChanges();
                			entry.Close();

			        this.Context.Response.Redirect("ssl_view.aspx");
					break;
				case "save":
						try
						{
							SaveSSLSettings();
							Response.Redirect("ssl_view.aspx");

						}
						catch(Exception ee)
						{
							SetErrorMessage(String.Format(@_("MSGID_WVH_1386DFB9"),
							I18N.Helper.GetLocalizedMessage(ee)));
						}
					break;
				case "cancel":
					 Response.Redirect("ssl_view.aspx");
					break;

				default:
					break;
			}
		}

		private void SaveSSLSettings()
		{
		}


		private void DeleteSSLCertificate()
		{
			// Only the null check on the mapped properties is used. The removal call names site 1
			// directly.
			W3SVCSSLCertificate Cp = m_SSLForm.mapToCertProps();
			if (Cp != null)
			{
				SCIBackend.SSLRemoveCertificateFromSite("Default Web Site",1);
			}
		}


		public override void RenderForm()
		{
		ISPSSLSingularToolbar toolbar = new ISPSSLSingularToolbar();
			siteName = (string)this.Context.Session["SelectedSite"];
			Html Data = new Html();
			
			m_SSLForm = new ISPSSLViewForm();

			try 
			{
				m_SSLForm.CertProps = SCIBackend.SSLGetSiteCertInfo("Default Web Site", 1);
         		// defaultInstalled is cleared whenever the issuer differs from "Default Web Site".
         		if (!m_SSLForm.CertProps.Issuer.Equals("Default Web Site"))
          		{
                        toolbar.defaultInstalled = false;
          		}
				SetDiveInToolbar(toolbar);
    		}
			catch
			{
				// When the lookup throws, SetDiveInToolbar is skipped, so no toolbar is attached.
				m_SSLForm.CertProps = null;
			} 
	
			m_SSLForm.Title = @_("MSGID_WVH_22DB779D");
			m_SSLForm.Mode = FormTableMode.Modify;
			HelpId = "wvh_edit_remove_ssl_certificates";
			m_SSLForm.Command += new CommandEventHandler(this.Form_Action_Handler);
			Data+=m_SSLForm;
			SetHtml(Data);
			
		}
        
		#region Web Form Designer generated code
        	protected override void OnInit(EventArgs e)
        	{
            	InitializeComponent();
            	// InitializeComponent runs first so the Load handler is hooked before the base
            	// page runs its own init.
            	base.OnInit(e);
        	}

        	/// <summary>
       		///	Required method for Designer support - do not modify
        	///	the contents of this method with the code editor.
        	/// </summary>
       		 private void InitializeComponent()
        	{    
			ID="isp_w3svc_ssl_view";
	    		this.Load += new System.EventHandler(this.Page_Load);
        	}
		#endregion
	}
}
