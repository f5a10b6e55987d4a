using System;
using System.ComponentModel;

using LanmeFen.UI;

using Minonex.CP.usage.sites;

namespace Minonex.CP.ispadmin.usage.WebHosting
{
	/// <summary>
	/// Lists Sites as per the bandwidth u
	/// </summary>
	public class BWorganization : ServicePage
	{
		protected BandwidthMonitoringToolbar toolbar;

		private void Page_Load(object sender, EventArgs e)
		{
			// Make sure no  reseller is set for the session
			this.Session["selectedRoleId"] = "";
		}

		public override void RenderForm()
		{
			Html html = new Html();

			toolbar = new BandwidthMonitoringToolbar(IEToolbar.Position.Left);
			SetDiveInToolbar(toolbar);

			SitesUsageList listComponent = new SitesUsageList();
			HelpId = "wvh_collecting_bandwidth_information_for_an_organization";// string


			listComponent.DataSource = new Minonex.CP.usage.sites.SitesListData();

			listComponent.Command += new System.Web.UI.WebControls.CommandEventHandler(ActionHandler);

			
			html += listComponent;

			SetHtml(html);
		}

		public void ActionHandler(object sender, System.Web.UI.WebControls.CommandEventArgs e)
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
