/*
 * Shows the site's configuration as a read-only summary, with a toolbar link to edit.aspx.
 * RenderForm builds the summary form from the site's services and adds it to the page. On the
 * first request, Page_Load then fills that form from SiteInfo and Settings.
 */
namespace Minonex.CP.siteadmin {
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;

	public class config : SiteAdminPage {
		private SiteSummaryOverviewForm	siteSummaryForm = null;		
		
        private void Page_Load(object sender, System.EventArgs e)
		{ 			
			if (!Page.IsPostBack) {
				// siteSummaryForm is assigned only in RenderForm, so the child controls must be
				// built before LoadForm uses the field.
				EnsureChildControls();
				siteSummaryForm.LoadForm(SiteInfo, Settings);
			}
		}
		
		public override void RenderForm() {			
			IEToolbar toolbar = new IEToolbar();					
			toolbar.AddItem(new ToolbarLink(_("MSGID_31"), "edit.aspx"));
			this.SetDiveInToolbar(toolbar);					

			HelpId = "configuration";
			Html html = new Html();
			siteSummaryForm = new SiteSummaryOverviewForm(SiteInfo.Services);			
			html += siteSummaryForm;
			SetHtml(html);
		}
	
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);

		}
	}
}
