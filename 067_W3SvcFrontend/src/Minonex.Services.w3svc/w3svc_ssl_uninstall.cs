/*
 * Lists the site's certificates and removes the one the user picks. OnLoad stores the backend's
 * certificate table in view state on the first request, and RenderForm binds it to an
 * UninstallSSLForm. The remove command resolves the row key against that table, uninstalls the
 * certificate by KeyId and clears the requires-SSL flag.
 */
using System;
using System.Web.UI.WebControls;
using System.Collections;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using LanmeFen;
using LanmeFen.UI.Fliplist;
using Action = LanmeFen.UI.Fliplist.Action;

namespace Minonex.Services.w3svc
{

	public class w3svc_ssl_uninstall : W3svcOrgAdminPage
	{
		/// <summary>
		/// View state holds the table across postbacks, so the remove command finds the same
		/// entries that were listed.
		/// </summary>
		protected Hashtable AllCerts
		{
			get
			{
				return ViewState[ "AllCerts" ] as Hashtable;
			}
			set
			{
				ViewState[ "AllCerts" ] = value;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if( !IsPostBack )
			{
				AllCerts = (Hashtable)VSCBackend.SSLEnumerateCertificatesForSite();
			}
		}

		public override void RenderForm()
		{
			SetDiveInToolbar(new SSLSingularToolbar());

			Html html = new Html();
			UninstallSSLForm uninstallform = new UninstallSSLForm();
			uninstallform.Title = _("MSGID_WVH_1BDE6586");
			HelpId = "iis_remove_ssl_requests";
			uninstallform.DataSource = new SSLRecordListData( VSCBackend, AllCerts);
			uninstallform.Command += new CommandEventHandler(Form_Action_Handler);

			html+=uninstallform;

            SetHtml( html );
		}
		
		private void Form_Action_Handler(Object sender, CommandEventArgs e)
		{
			switch( e.CommandName )
			{
				case "remove":
					 // A failure message goes through the session because the redirect to
					 // ssl_generate.aspx below runs whether or not the removal succeeded.
					 try
					{
						string key = e.CommandArgument.ToString();
						W3SVCSSLCertificate certificate = (W3SVCSSLCertificate) AllCerts[key];
						VSCBackend.SSLUninstallCertificate( certificate.KeyId );
						VSCBackend.SetRequiresSSLFlag(false);
					}
					catch(Exception err)
					{
						String sMessage = string.Format( _("MSGID_WVH_35B77187") ,
							LanmeFen.UI.I18N.Helper.GetLocalizedMessage(err));
						SetSessionErrorMessage(sMessage, err);
					}
					Response.Redirect( "ssl_generate.aspx" );
					break;
			}
		}
	}

	internal class UninstallSSLForm: Fliplist
	{
		protected override void OnInit( EventArgs e)
		{
			base.OnInit(e);
			ID = "sslcerts";
			Title = _( "MSGID_WVH_347D9677" );
			ShowAlwaysAllItems = true;
			// Rows are keyed on KeyId, the value Form_Action_Handler receives as the command
			// argument; the list ID and the remaining columns match AssignSSLForm.
			ActionsColumn actions = new ActionsColumn( "KeyId" );
			Action removelink = new Action( ActionType.Delete );
			removelink.Text = _( "MSGID_WVH_1B9814EC" );
			actions.Actions += removelink;

			actions.Command += new CommandEventHandler( ParentCommandHandler );
			AddColumn( actions );

			AddColumn( "CommonName", _("MSGID_WVH_27CCAB41"), true, false, false );
			AddColumn( "Issuer", _("MSGID_WVH_25984998"), false, false, false );
			AddColumn( "ValidFrom", _("MSGID_WVH_20CEAABF"), false, false, false );
			AddColumn( "ValidTill", _("MSGID_WVH_11148F3A"), false, false, false );
		}
	}
}
