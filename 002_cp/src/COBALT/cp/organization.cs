namespace Minonex.CP.ispadmin.usage
{
	using System;
	using System.Web;
	using System.Web.UI;
	using LanmeFen;
	using LanmeFen.UI;
	using LanmeFen.DataBase;
	using LanmeFen.UI.Fliplist;
	using System.Web.UI.WebControls;
	using Minonex.WVH;
	using Minonex.CP.Lib;
	using Minonex.CP.ispadmin.sites;

	/// <summary>
	/// Status page of the usage for all sites
	/// </summary>
	public class organization : UsagePage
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

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Empty the role id, so that diving starts from the logged-in account
			Session["selectedRoleId"] =  "";
		}

		protected override void RenderCanvas(ref Html html)
		{
			SitesUsageList sul = new SitesUsageList();
			this.HelpId = "organization_usage_information_page";

			sul.DataSource = new SitesListData();
			sul.Command += new CommandEventHandler(ActionHandler);
			html += sul;
		}
		
		public void ActionHandler(object sender, CommandEventArgs e)
		{
		}
	}

	/// <summary>
	/// Database backed list of sites
	/// </summary>
	public class SitesUsageList : Fliplist
	{
		protected override void OnInit(EventArgs e)
		{
			ID = "sitesusage";
			Title = @_("MSGID_106");

			HLinkColumn col1 = new HLinkColumn("displayname", @_("MSGID_1035")); // Login
			col1.DataNavigateUrlField = "roleid";
			col1.DataNavigateUrlFormatString = "org_overview.aspx?roleid={0}";
			AddColumn(col1, true, true, false);

			HLinkColumn col2 = new HLinkColumn("name", @_("MSGID_933")); // Organization
			col2.DataNavigateUrlField = "roleid";
			col2.DataNavigateUrlFormatString = "org_overview.aspx?roleid={0}";
			AddColumn(col2, true, true, false);

			IconsColumn col3 = new IconsColumn("services", @_("MSGID_23")); // Services
			AddColumn(col3);

			ActionsColumn actcol = new ActionsColumn("roleid", @_("MSGID_892")); // Commands
			actcol.Actions += new ActionLink("usage_report", @_("MSGID_7893C16"),"org_overview.aspx?roleid={0}"); // Detailed Usage

			ActionLink actlink = new ActionLink("csv_overview", @_("MSGID_12DCE855"),"csv_overview.aspx?roleid={0}&type=org"); // CSV Report
			actlink.TargetFrame = "_top";

			actcol.Actions += actlink;
			actcol.Command += new CommandEventHandler(ParentCommandHandler);
			actcol.ItemStyle.Width = new Unit(120);
			AddColumn(actcol);
		}
	}
}
