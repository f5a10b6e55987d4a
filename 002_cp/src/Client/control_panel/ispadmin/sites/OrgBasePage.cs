/*
 * Base for organization pages. It settles which organization the page works on from the query
 * string or login-level data, wraps rendering so that any exception becomes an error message with
 * empty output, and loads the organization's SiteInfo lazily. Subclasses override RenderCanvas to
 * draw the page and InitializePageData to fill first-load data, which is skipped once rendering
 * has failed.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Minonex;
using Minonex.WVH;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using Minonex.CP.Lib;


namespace Minonex.CP.ispadmin.sites
{
	/// <summary>
	/// Base class for organization pages.
	/// </summary>
	public class OrgBasePage : ISPAdminPage
	{
		#region Override Methods
		protected override void OnInit(EventArgs e)
		{
			// Reading the query string before base.OnInit makes OrgName available during base
			// initialization.
			this.ReadQueryString();
			base.OnInit(e);
		}
		
		protected virtual void ReadQueryString()
		{
			if (this.Request.QueryString["siteName"] != null)
			{
				// A siteName in the query string is stored in LoginLevelData, so later requests
				// without it keep the same organization. The value is also mirrored under
				// "OrgName", which AccessControlForm reads.
				Globals.LoginLevelData["siteName"] = this.Request.QueryString["siteName"];
			}
			
			this.OrgName = Globals.LoginLevelData["siteName"] as string;

			Globals.LoginLevelData["OrgName"] = this.OrgName;
		}

		protected override void OnLoad(EventArgs e)
		{
			if (!this.Page.IsPostBack)
			{
				this.EnsureChildControls();

				if (!this._error)
				{
					this.InitializePageData();
				}
			}
						
			base.OnLoad(e);
		}
		
		protected virtual void InitializePageData()
		{
		}
		#endregion

		#region Protected Methods

		protected virtual void RenderCanvas()
		{
		}

		#endregion

        public override void RenderForm()
		{
			try
			{
				this.RenderCanvas();
			}
			catch (Exception ex)
			{
				this._error = true;
				base.SetErrorMessage(ex);
				this.SetHtml(new Html());
			}
			
		}
		
		protected void RefreshSiteInfo()
		{
			this._SiteInfo = null;
			this._setSiteInfo();
		}
		
		private void _setSiteInfo()
		{
			IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine(); 
			this._SiteInfo = provEngine.GetSiteInfo(new OUKey(this.OrgName));

			// A missing site becomes an InternalErrorException naming OrgName, so the SiteInfo
			// property either returns a site or throws.
			if (this._SiteInfo == null)
			{
				string errMsg = String.Format(this._("MSGID_1095"), this.OrgName);
				throw new InternalErrorException(errMsg);
			}
		}


		#region Protected Properties

		protected string SiteName
		{
			get
			{
				return this.OrgName;
			}
			set
			{
				this.OrgName = value;
			}
		}

		protected SiteInfo SiteInfo
		{
			get
			{
				if (this._SiteInfo == null)
				{
					this._setSiteInfo();
				}

				return this._SiteInfo;
			}
		}
		#endregion
		
		#region Private Fields

		protected string OrgName = "";

		private bool _error = false;
		private SiteInfo _SiteInfo = null;
		#endregion
	}
}
