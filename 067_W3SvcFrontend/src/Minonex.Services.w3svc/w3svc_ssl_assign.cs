/*
 * Lets an admin view or assign one of the site's SSL certificates. The certificate table is
 * fetched once, on the first request, and kept in ViewState, so postbacks reuse it. RenderForm
 * binds that table to an AssignSSLForm list and routes the list's commands to Form_Action_Handler.
 * The handler looks certificates up in the same table, using the command argument as the key.
 */
using System;
using System.Web.UI.WebControls;
using System.Collections;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen;
using Action = LanmeFen.UI.Fliplist.Action;

namespace Minonex.Services.w3svc
{
	public class w3svc_ssl_assign : W3svcOrgAdminPage
	{
		protected Hashtable AllCerts
		{
			get
			{
				// Gives null if nothing is stored under this key or the stored value is not a
				// Hashtable, for example before OnLoad has filled it.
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
			// Fetching only on the first request means postbacks look up certificates in the same
			// table the list was built from.
			if( !IsPostBack )
			{
				AllCerts = (Hashtable)VSCBackend.SSLEnumerateCertificatesForSite();
			}
		}

		public override void RenderForm()
		{
			SetDiveInToolbar(new SSLSingularToolbar());

			Html html = new Html();
			AssignSSLForm aform = new AssignSSLForm();
			aform.Title = _("MSGID_WVH_AD05B39");
			HelpId = "iis_save_ssl_certificate";
			
			aform.DataSource = new SSLRecordListData( VSCBackend, AllCerts);
			aform.Command += new CommandEventHandler(Form_Action_Handler);

			html+=aform;

            SetHtml( html );
		}
		

		private void Form_Action_Handler(Object sender, CommandEventArgs e)
		{
			string key = e.CommandArgument.ToString();
			switch( e.CommandName )
			{
				case "overview":
					SSLViewForm sslform = new SSLViewForm();
					sslform.CertProps = (W3SVCSSLCertificate) AllCerts[key];
					// The chosen certificate reaches the view page through the session, under the
					// key view.
					Context.Session["view"] = sslform.CertProps;
					Response.Redirect( "ssl_view.aspx?fromassign=1" );
					break;
				case "add":
					try
					{
						W3SVCSSLCertificate certificate = (W3SVCSSLCertificate) AllCerts[key];
						VSCBackend.SSLAssignCertificateToSite( certificate.KeyId );
						// The site is marked as requiring SSL only after assignment succeeds; if
						// either call throws, the error is shown and no redirect happens.
						VSCBackend.SetRequiresSSLFlag(true);
					}
					catch ( Exception ex )
					{
						SetErrorMessage( _( "MSGID_WVH_E42C8D4" ), ex );
						break;
					}
					Response.Redirect( "ssl_view.aspx" );
					break;
			}
		}
	}

	#region AssignForm Class
	internal class AssignSSLForm: Fliplist
	{
		protected override void OnInit( EventArgs e)
		{
			base.OnInit(e);
			ID = "sslcerts";
			Title = _( "MSGID_WVH_347D9677" );
			ShowAlwaysAllItems = true;
			ActionsColumn actions = new ActionsColumn( "KeyId" );
			actions.Actions += new Action( ActionType.Overview );
			Action assignlink = new Action(ActionType.Add );
			assignlink.Text = _( "MSGID_WVH_9634724" );
			actions.Actions += assignlink;

			actions.Command += new CommandEventHandler( ParentCommandHandler );
			AddColumn( actions );

			AddColumn( "CommonName", _("MSGID_WVH_27CCAB41"), true, false, false );
			AddColumn( "Issuer", _("MSGID_WVH_25984998"), false, false, false );
			AddColumn( "ValidFrom", _("MSGID_WVH_20CEAABF"), false, false, false );
			AddColumn( "ValidTill", _("MSGID_WVH_11148F3A"), false, false, false );
		}
	}
	#endregion
}
