/*
 * Edit page for one site. On first load it takes the site name from the query string, or from the
 * per-login store, and fetches that site's info from the provisioning engine. It caches the info
 * and fills the form with it. RenderForm builds the form in save mode and wires its Command event
 * to the handler. On save, form values are merged over a clone of the cached info, an empty or
 * changed name is rejected, and the update is submitted asynchronously.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using Minonex.CP.Lib;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.sites
{
	[SecRoleAccess( SecondaryLoginRole.superuser | SecondaryLoginRole.Operator )]
	public class EditSite : Minonex.CP.Lib.ISPAdminPage
	{
		
		private SitesForm _siteform;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Postbacks skip loading, so the user's edits in the form are not overwritten with
			// stored values.
			if ( this.Page.IsPostBack ) 
				return;
			
			SiteInfo siteInfo = null;

			// pull site name out of querystring and save 
			if ( Request.QueryString[ "siteName" ] != null ) {

				// Kept per login, so later requests without the query string, including the save
				// postback, still know which site is being edited.
				Globals.LoginLevelData[ "siteName" ] = Request.QueryString[ "siteName" ];
			}

			try 
			{
				string siteName = (string ) Globals.LoginLevelData[ "siteName" ];
				siteInfo = ((IProvEngine )ConnectionManager.CurrentProvEngine()).GetSiteInfo(  new OUKey( siteName ) );

			}	
			catch (System.Exception ex) 
			{
				// The error goes to the session because the page then redirects to the list.
				this.SetSessionErrorMessage( _("MSGID_964" ), ex );
				Response.Redirect( "list.aspx", false );
				return;
			}

			// stored to compare after the edits
			Globals.LoginLevelData[ "OrgName" ] = siteInfo.Site.Name;
			// UpdateSite reads this cached copy and fetches the info again only when the cache
			// returns null.
			base.AddToCache("orig_siteinfo", siteInfo);

			// load up the form
			this.EnsureChildControls();
			_siteform.LoadForm(siteInfo);
		}

		public override void RenderForm() 
		{
			// Without the Operator role the user is sent back to the admin root and no form is
			// built.
			if ( ! RequireRole( SecondaryLoginRole.Operator ) ) {

				Response.Redirect( Globals.ISPAdminPath );
				return;
			}

			Html html = new Html();
			
			_siteform = new SitesForm();
			_siteform.Title = _("MSGID_400");
			this.HelpId = "changing_an_organinzations_information";
			_siteform.Mode = LanmeFen.UI.FormTable.FormTableMode.save;
			
			_siteform.Command += new CommandEventHandler(this.FormTable_Command);

			html += _siteform;

			SetHtml( html );
		}

		private void FormTable_Command(object sender, CommandEventArgs e) 
		{

			switch( e.CommandName )
			{
				case "cancel":

					Response.Redirect( "overview.aspx" );
					break;

				case "save":
					
					// A save with failing validators does nothing, and the page redisplays.
					if ( Page.IsValid )
						UpdateSite();
					
					break;
			}

		}

		private void UpdateSite() 
		{
			try
			{
				// get information

				SiteInfo siteInfo = (SiteInfo )GetFromCache("orig_siteinfo");

				if ( siteInfo == null ) {

					string siteName = (string ) Globals.LoginLevelData[ "siteName" ];
					siteInfo = ((IProvEngine )ConnectionManager.CurrentProvEngine()).GetSiteInfo( new OUKey( siteName ) );
				}


				// create an unmodified copy of the original data
				SiteInfo originalInfo = (SiteInfo) siteInfo.Clone();

				// get all the new data
				siteInfo = _siteform.mapToSiteInfo( siteInfo );

				// paste back partial data not on the form
				siteInfo.Site.EnableServices = originalInfo.Site.EnableServices;
				// Both fields are restored from the clone taken before mapping, so the stored
				// values replace whatever the form mapping leaves in them.
				siteInfo.Site.AdministrativeAccess = originalInfo.Site.AdministrativeAccess;

				if ( siteInfo.Site.Name == null || siteInfo.Site.Name == "" ) {

					UpdateOrgErrorException ex = new UpdateOrgErrorException( "Organization Name is unknown" );
					SetErrorMessage( "Cannot update Organization", ex );
					return;
				} 
				// Guards that the save targets the site that was loaded. For example, loading "A"
				// and then submitting "B" reports an error instead of saving.
				if ( siteInfo.Site.Name != originalInfo.Site.Name ) {

					UpdateOrgErrorException ex = new UpdateOrgErrorException( "Trying to update: " + siteInfo.Site.Name + " instead of " + originalInfo.Site.Name );
					SetErrorMessage( "Cannot update Organization", ex );
					return;
				} 

				// The returned operation id lets the status page follow the update before the user
				// is sent on to overview.aspx.
				string asyncOpID = ProvEngine.AsyncSetSiteData(siteInfo.Site.OUID, siteInfo.Site);
				Minonex.CP.Lib.ISPAdminGlobals.RedirectToAsyncStatusPage(asyncOpID, "overview.aspx");

			}
			catch( System.Threading.ThreadAbortException ex ) 
			{
				// Response.Redirect ends the request with a ThreadAbortException, and rethrowing
				// keeps the general handler below from reporting it as a failed save.
				throw ex;
			}
			catch(System.Exception e)
			{
				SetErrorMessage( _("MSGID_449"), e );
			}

		}  // end UpdateSite

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

	}
}
