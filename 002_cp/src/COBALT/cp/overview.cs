/*
 * Renders the usage summary for the reseller given by the roleid query value, or for the logged-in
 * account when roleid is absent. RenderCanvas resolves the reseller and sets RoleName in
 * login-level data. It then fetches capacity and the usage summary and builds a UsageSummaryTable
 * plus one quota table per capacity entry. On the first request, Page_Load calls
 * EnsureChildControls and then loads utbl, relying on RenderCanvas having created it.
 */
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
	using Minonex.CP.Utils;
	using Minonex.WVH.ServiceFrontendPlugin;
	using Minonex.ResourceManager;


	/// <summary>
	/// This page is used for showing usage overview summary page.
	/// </summary>
	public class overview : UsagePage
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
		/// <summary>
		/// The organization count is always shown. The sub-reseller count is decided per request in
		/// RenderCanvas.
		/// </summary>
		protected bool _showOrganizationCount = true;

		/// <summary>
		/// Retrieve reseller data 
		/// </summary>
		/// <param name="role_id">role_id of the reseller</param>
		/// <returns>ResellerData corresponding to the reseler with role_id</returns>
		private ResellerData GetResellerData(int role_id)
		{
			IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
			SearchObject s = new SearchObject();
			s.AddComparison( "RoleID", role_id );
			// Exactly one match is required; zero or several matches throw SDPException.
			ResellerDataList resellerlsit = conn.GetResellerDataList(s);

			/// Query result is empty
			if (resellerlsit.totalCount != 1)
			{
				throw new SDPException(@_("MSGID_1028"), @_("MSGID_930"));
			}

			/// Uniquely Identified
			return resellerlsit.resellers[0];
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
			if (Globals.IsSystems)
			{
				SetDiveInToolbar(new UsageReportToolbar(IEToolbar.Position.Left,
				ResellerAdminGlobals.SubResellersEnabled));
			}

			IProvEngineConn conn = ConnectionManager.CurrentProvEngine();

			// Load the reseller details
			OUKey reseller_oukey;
			string selected_roleid = Request.QueryString["roleid"];
			// A missing roleid is treated like an empty one and takes the logged-in account
			// branch.
			if (selected_roleid == null)
				selected_roleid = "";

			String type = "";
			if (selected_roleid != "")
			{
				// A non-numeric roleid makes Int32.Parse throw FormatException.
				int role_id = Int32.Parse(selected_roleid);
				ResellerData reseller = GetResellerData(role_id);
				_showSubResellerCount = reseller.EnableSubResellers;
				// ISP installs show the bare reseller name. Other installs show a translated label
				// followed by the name in parentheses.
				if (Globals.IsISP)
				{
					Globals.LoginLevelData["RoleName"] = reseller.Name;
				}
				else
				{
					Globals.LoginLevelData["RoleName"] =
						@_("MSGID_38787464")+" (" + reseller.Name + ")";
				}

				new RoleData(role_id);
				reseller_oukey = reseller.OUID;
				type = reseller.Name;
			}
			else
			{
				_showSubResellerCount = ResellerAdminGlobals.SubResellersEnabled;
				Globals.LoginLevelData["RoleName"] = Globals.WorkingDomain;
				// A null OU key is passed to both the capacity and the summary calls for the
				// logged-in account.
				reseller_oukey = null;
			}

			/// Available-level
			ResellerServiceInfo[] capacity = conn.GetResellerCapacity(reseller_oukey, null);

			/// Usage-Summary
			LanmeFen.WVH.EDictionary summary_data = conn.GetResellerUsageSummary(reseller_oukey);
			utbl = new UsageSummaryTable(capacity, summary_data, _showSubResellerCount, _showOrganizationCount);
			// With no roleid, type stays empty, so the title ends in " : ".
			utbl.Title = @_("MSGID_163") + " : " + type;

			string res_or_user = Request.QueryString["type"];
			// Any type value other than "reseller", including a missing one, selects the summary
			// help page.
			if (res_or_user != "reseller")
			{
				HelpId = "usage_reports_summary_information";
			}
			else
			{
				HelpId = "reseller_usage_detail";
			}

			html += utbl;
			html += HtmlUtil.Br();

			for(int i = 0; i < capacity.Length; i++)
			{
				Minonex.CP.ispadmin.rm.ResellerServiceInfo_QuotaTable rt = new
					Minonex.CP.ispadmin.rm.ResellerServiceInfo_QuotaTable(capacity[i]);
				rt.ShowAllocated = false;
				rt.ShowUsage = true;
				// The available column is hidden unless N-level resellers exist.
				if (!ResellerAdminGlobals.HasNLevelResellers)
				{
					rt.ShowAvailable = false;
				}

				// Empty quota tables are skipped together with their line break.
				if (!rt.IsEmpty)
				{
					html += rt;
					html += HtmlUtil.Br();
				}
			}
		}
	}
}
