/*
 * Builds the page that lists resellers for bandwidth collection. The page installs the bandwidth
 * toolbar and fills a reseller list from the reseller data source. Each row links to that
 * reseller's overview and offers an action link to the bandwidth page. The list's commands are
 * routed to the page's ActionHandler.
 */
namespace Minonex.CP.ispadmin.usage.WebHosting{
	using System;
	using System.Net.Sockets;
	using System.Web;
	using System.Web.Security;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;

	
	using LanmeFen;
	using LanmeFen.DataBase;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;	
	using LanmeFen.Session;
	using LanmeFen.UI.Fliplist;

	using Minonex.CP;
	using Minonex.CP.Lib;
	using Minonex.WVH;	
	using LanmeFen.WVH;
	using Minonex.CP.usage.reseller;

	using Minonex.Services.WebHosting;
	
	public class BWreseller : ServicePage
	{
		
		private void Page_Load(object sender, System.EventArgs e)
		{
		
			// Runs on every load, postbacks included, so any role selected earlier in the session
			// is reset to an empty string before the list renders.
			Session["selectedRoleId"] = "";
		}
		
		protected BandwidthMonitoringToolbar toolbar;

		public override void RenderForm()
		{

			Html frm = new Html();

			// The toolbar is created fresh on each render and stored in the field so the page
			// keeps a reference to the instance it installed.
			this.toolbar = new BandwidthMonitoringToolbar(IEToolbar.Position.MIDDLE);
			this.SetDiveInToolbar(toolbar);

			ResellerUsageList ResellerDataList = new ResellerUsageList();
			HelpId = "wvh_collecting_bandwidth_information_for_a_resellers";
			
			// The data source is assigned before the list joins the form, so the list's rows come
			// from ResellersDataList.GetData.
			ResellerDataList.DataSource = new ResellersDataList();
			// Commands raised by the list, including those forwarded from its action column, reach
			// ActionHandler on this page.
			ResellerDataList.Command += new CommandEventHandler(ActionHandler);
			frm+=ResellerDataList;

			SetHtml(frm);

		}
		
		public void ActionHandler(object sender, CommandEventArgs e)
		{
		}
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
    
	public class ResellerUsageList :Fliplist
	{
		protected override void OnInit(EventArgs e)
		{
			// A fixed ID keeps the control's identity stable across postbacks.
			this.ID = "resellerusage";
			Title = _("MSGID_WVH_2C63884A");

			// The display name and account name columns both link through the "name" field, so
			// either one opens the same reseller overview with resellerName set to the reseller's
			// name.
			HLinkColumn nameColumn = new HLinkColumn("displayname", _("MSGID_WVH_1B8C70B0"));
			nameColumn.DataNavigateUrlField = "name";
			nameColumn.DataNavigateUrlFormatString = "..\\..\\reseller\\overview.aspx?resellerName={0}";
			AddColumn(nameColumn, true,true,false);

			HLinkColumn accountColumn = new HLinkColumn("name", _("MSGID_WVH_27DD6ECA"));
			accountColumn.DataNavigateUrlField = "name";
			accountColumn.DataNavigateUrlFormatString = "..\\..\\reseller\\overview.aspx?resellerName={0}";

			AddColumn(accountColumn,true,true,false);

			ActionsColumn deleteActionColumns = new ActionsColumn("name", _("MSGID_WVH_58A677E"));
			deleteActionColumns.Actions += (new ActionLink("Collect_Bandwith",_("MSGID_WVH_9D29229") , "bandwidth.aspx?roleid={0}" ));
			// Action clicks are passed to the parent command handler, which is how they reach the
			// hosting page's Command subscribers.
			deleteActionColumns.Command += new CommandEventHandler(this.ParentCommandHandler);
			deleteActionColumns.ItemStyle.Width = new Unit(120d, UnitType.Pixel);
			AddColumn(deleteActionColumns);
		}
	}
}
