/*
 * Builds the page that shows and edits the site's SSL certificate settings. On the first request
 * OnLoad asks the backend for the certificate details and the requires-SSL flag and keeps both in
 * ViewState, so they survive postbacks without another backend call. RenderForm hands those stored
 * values to a new SSLViewForm and hooks its commands to Form_Action_Handler. That handler writes
 * the flag back, or removes the certificate, and then redirects.
 */
using System;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Controls;
using Minonex.CP.Lib;


namespace Minonex.Services.w3svc
{
	public class w3svc_ssl_edit : W3svcOrgAdminPage
	{
		private SSLViewForm m_SSLForm;
		
		#region Event Handlers
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if ( !IsPostBack )
			{
				try
				{
					CertProps = VSCBackend.SSLGetSiteCertInfo();
				}
				catch(Exception)
				{
					// A failed certificate lookup shows no error here; a null is stored instead,
					// and the form then receives null.
					CertProps = null;
				}
				
				try
				{
					RequiresSSL = VSCBackend.GetRequiresSSLFlag();
				}
				catch ( Exception err )
				{
					SetErrorMessage(_("MSGID_WVH_35886964"), err);
				}
				// m_SSLForm is only assigned in RenderForm, so the child controls have to be built
				// before LoadForm is called on it.
				EnsureChildControls();
				m_SSLForm.LoadForm();
			}
		}
		#endregion
		
		#region Properties
		protected W3SVCSSLCertificate CertProps
		{
			get
			{
				return ViewState[ "CertProps" ] as W3SVCSSLCertificate;
			}
			set
			{
				ViewState[ "CertProps" ] = value;
			}
		}

		protected bool RequiresSSL
		{
			get
			{
				// A missing or non-bool entry, for instance after a failed flag lookup, reads as
				// false.
				return ViewState[ "RequiresSSL" ] is bool && (bool)ViewState[ "RequiresSSL" ];
			}
			set
			{
				ViewState[ "RequiresSSL" ] = (bool)value;
			}
		}
		
		#endregion
		
		#region RenderForm
		public override void RenderForm()
		{
			SetDiveInToolbar(new SSLSingularToolbar());

			Html html = new Html();
			
			m_SSLForm = new SSLViewForm();
			m_SSLForm.Title = _("MSGID_WVH_1EBDACFE");
			m_SSLForm.Mode = FormTableMode.editable;
			HelpId = "iis_view_ssl_requests";
			m_SSLForm.CertProps= CertProps;
			m_SSLForm.RequiresSSL = RequiresSSL;
			m_SSLForm.Command += new CommandEventHandler(this.Form_Action_Handler);
			html+=m_SSLForm;


			SetHtml( html );
		}
		#endregion

		#region Form_Action_Handler
		private void Form_Action_Handler( object sender, CommandEventArgs e )
		{
			switch ( e.CommandName )
			{
				case "remove":
					try
					{
						W3SVCSSLCertificate props = m_SSLForm.mapToCertProps();
						// If the form yields no properties, both backend calls are skipped, but
						// the redirect still happens.
						if( props != null )
						{
							VSCBackend.SSLRemoveCertificateFromSite();
							VSCBackend.SetRequiresSSLFlag(props.RequiresSSL);
						}
						this.Context.Response.Redirect("ssl_view.aspx");
					}
					catch(Exception err)
					{
						SetErrorMessage(_("MSGID_WVH_13C2F1B"),err);
					}
					break;
				case "save":
					try
					{
						W3SVCSSLCertificate props = m_SSLForm.mapToCertProps();
						if( props != null )
							VSCBackend.SetRequiresSSLFlag(props.RequiresSSL);
						Response.Redirect( "ssl_view.aspx" );
					}
					catch(Exception err)
					{
						SetErrorMessage(_("MSGID_WVH_2297F244"),err);
					}
					break;
				case "cancel":
					Response.Redirect( "config_overview.aspx" );
					break;
				default:
					break;
			}
		}
		#endregion
	}
}
