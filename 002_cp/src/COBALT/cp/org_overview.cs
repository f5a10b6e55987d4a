namespace Minonex.CP.ispadmin.usage
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using LanmeFen;
	using LanmeFen.UI;
	using LanmeFen.DataBase;
	using LanmeFen.UI.Fliplist;
	using Minonex.WVH;
	using Minonex.CP.Lib;
	using Minonex.ResourceManager;

	/// <summary>
	/// This page is used for showing usage overview summary page.
	/// </summary>
	public class org_overview : UsagePage
	{
		#region web form designer generated code
		protected override void OnInit(EventArgs e)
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

		#region Properties

		protected UsageSummaryTable utbl;

		protected bool _showSubResellerCount = false;
		protected bool _showOrganizationCount = false;

		// These are OU related properties
		private SiteInfo _siteInfo = null;

		private void InitializeSiteInfo(int role_id)
		{
			if (_siteInfo == null)
			{
				IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
				SearchObject s = new SearchObject();
				s.AddComparison( "RoleID", role_id );
				SiteInfoList resellerlsit = conn.GetSiteInfoList(s, true);

				// Query result is empty
				if (resellerlsit.totalCount != 1)
				{
					throw new SDPException(@_("MSGID_1028"), @_("MSGID_816"));
				}

				// Uniquely identified
				_siteInfo = resellerlsit.sites[0];
			}
		}
		#endregion Properties

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (Page.IsPostBack)
			{
				// if posted back
				return;
			}

			LocalLog.Log("Loading UsagePage.");
			this.EnsureChildControls();
			this.utbl.LoadForm();
		}


		protected override void RenderCanvas(ref Html html)
		{
			// check if SelectedRoleID from the querystring
			if (Request.QueryString["roleid"] == null)
			{
				SetErrorMessage(@_("MSGID_286"));
				Context.Response.Redirect("organization.aspx", true);
			}
			
			string selected_roleid = Request.QueryString["roleid"];
			int role_id = int.Parse(selected_roleid);

			// Initialize root member variables.
			InitializeSiteInfo(role_id);
			// Set Login-Level for Organization
			Globals.LoginLevelData["RoleName"] = _siteInfo.Site.Name;

			new RoleData(role_id);
			IProvEngineConn conn = ConnectionManager.CurrentProvEngine();

			/// Available-level
			ResellerServiceInfo[] capacity = conn.GetResellerCapacity(_siteInfo.Site.OUID, null);

			// Usage-Summary is called by sites only for now.
			utbl = new UsageSummaryTable(capacity, null, _showSubResellerCount, _showOrganizationCount, _siteInfo);
			utbl.Title = @_("MSGID_163");
			HelpId = "organization_usage_detail_page";																	

			html += utbl;
			html += HtmlUtil.Br();

			for(int i = 0; i < capacity.Length; i++)
			{
				Minonex.CP.ispadmin.rm.SiteServiceInfo_QuotaTable rt =
					new Minonex.CP.ispadmin.rm.SiteServiceInfo_QuotaTable(capacity[i], _siteInfo);
				rt.ShowAllocated = false;
				if (Globals.IsAppliance)
				{
					rt.ShowAvailable = false;
				}
				rt.ShowUsage = true;

				if (!rt.IsEmpty)
				{
					html += rt;
					html += HtmlUtil.Br();
				}
			}
		}
	}
}
