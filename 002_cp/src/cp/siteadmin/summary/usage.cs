/*
 * Shows the site's resource usage as one quota table per service. RenderForm fetches capacity
 * details. When there are any, it adds a download toolbar and emits a title table followed by each
 * non-empty service table. With no capacity data, it shows a message row inside the title table.
 */
namespace Minonex.CP.siteadmin.summary {
	using System;
	using System.Web.UI.WebControls;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using Minonex.WVH;

	public class usage : SiteAdminPage {
		private void Page_Load(object sender, EventArgs e)
		{ 			
		}

	    public override void RenderForm() {
    	   	Html html = new Html();
			// The title table is emitted only once, just before the first non-empty service table;
			// if every table is empty, nothing is shown.
			bool noBlock = true;

			IProvEngineConn peConn = Minonex.CP.ConnectionManager.CurrentProvEngine();
			CapacityDetails[] capacity = peConn.GetSiteCapacity(null, null);

			FormTable table = new FormTable();
			table.Title = _("MSGID_79");
			table.HasButtons = false;

			HelpId = "usage_detail_page";
			
			if (capacity.Length > 0) {
			    // The download toolbar appears only when there is capacity data.
			    SetDiveInToolbar(new DownloadSingularToolbar());
				for (int i=0; i < capacity.Length; ++i) {
					Minonex.CP.ispadmin.rm.CapacityServiceQuotaTable table2 = new Minonex.CP.ispadmin.rm.CapacityServiceQuotaTable(capacity[i]);
					if(Minonex.CP.Lib.Globals.IsAppliance) {
						// Hides the allocated column on appliances, matching the CSV report.
						table2.ShowAllocated = false;
					}                                        


					table2.ShowInstanceQuotas = true;                                        
					if (!table2.IsEmpty) {

						if (noBlock) {
							html += table;
							html += HtmlUtil.Br();
							html += HtmlUtil.Br();
							noBlock = false;
						}

						html += table2;
						html += HtmlUtil.Br();
					}
				}
			} else {
				Label label = new Label();
				label.Text = _("MSGID_1113");

				CustomControlRow row = new CustomControlRow(2);
				row.EditStyle = FormTableRowStyle.ReadOnly;
				row.Add(label);


				table.Rows.Add(row);
				html += table;
			}

			this.SetHtml(html);
    	   }
 
         
        override protected void OnInit(EventArgs e) {
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent() { 
			this.Load += new System.EventHandler(Page_Load);
		}
	}
	
	/// <summary>
	/// Toolbar with a single link to the CSV report page.
	/// </summary>
	public class DownloadSingularToolbar : IEToolbar {				
		protected override void OnInit(EventArgs e) {
		    IToolbarItem download = new ToolbarLink(_("MSGID_181"), "csvreport.aspx");
		    AddItem(download);
		}
	}
}
