namespace Minonex.Services.w3svc
{
    using System;
    using System.Security.Principal;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using Minonex.WVH.ServiceFrontendPlugin;
    using LanmeFen;
    using LanmeFen.UI;



	public class listAppPools : W3SvcISPAdminPage
    {
        private listApplicationPools apppools;

        private void Page_Load(object sender, EventArgs e)
        {
            // Put user code to initialize the page here
            if (Page.IsPostBack == false)
            {
                EnsureChildControls();
            }
        }

        public override void RenderForm()
        {
            apppools = new listApplicationPools();
            apppools.DataSource = new AppPoolsListData(SCIBackend.GetApplicationPoolList());
            Html html = new Html();
            html += apppools;
            SetHtml(html);
        }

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
			ID="w3svclistApplPools";
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
