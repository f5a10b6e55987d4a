/*
 * Site admin page listing per-user disk usage. RenderForm asks WebHostingVSCBackend for the
 * figures, wraps them in UserDiskUsageListData as the list's data source, gives the list a title
 * and puts it in the page html.
 */
using System;
using LanmeFen.UI;
using LanmeFen.UI.I18N;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;

namespace Minonex.Services.WebHosting
{
    public class listUserDiskUsage : Minonex.CP.siteadmin.VirtualServicePage
    {
        private UserDiskUsageList m_UserDiskUsageList;
		
		#region Event Handlers
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Controls are built only on the first request.
			if (!this.Page.IsPostBack)
				this.EnsureChildControls();
		}

        public override void RenderForm()
        {
            Html html = new Html();
			m_UserDiskUsageList = new UserDiskUsageList();
			WebHostingVSCBackend backEndAgent = new WebHostingVSCBackend();
			// The backend is called each time RenderForm runs; nothing is cached here.
			m_UserDiskUsageList.DataSource = new UserDiskUsageListData(backEndAgent.GetUserDiskUsage());
            m_UserDiskUsageList.Title = _("MSGID_WVH_1BF4485C");            
			HelpId = "wvh_viewing_user_disk_usage";
            html += m_UserDiskUsageList;
			SetHtml(html);
        }

        #endregion
        #region Web Form Designer generated code

        protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			// InitializeComponent attaches Page_Load before the base class's init runs.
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
