using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Minonex.CP.Lib;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using LanmeFen.Backend;
using Minonex.Win32;
using Microsoft.Win32;

namespace Minonex.CP.ispadmin.appliance
{
	/// <summary>
	/// This page shows the site data path.
	/// </summary>
	public class SiteDataPath : ISPAdminPage
	{

		#region Private Members
		private SiteDataPathForm list;
		#endregion

		#region Event Handlers
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                EnsureChildControls();
                list.LoadData(getsitedatapath());
            }
        }

		#endregion
		#region Private Methods
		private string getsitedatapath()
        {
            RegistryKey MinonexRegRootKey;
            string SiteDataPath;

            MinonexRegRootKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Minonex\\Webppliance\\", false);

            SiteDataPath = (string)MinonexRegRootKey.GetValue("SiteDataPath");

            MinonexRegRootKey.Close();
            return SiteDataPath;
        }

		#endregion

		#region Public Methods
		/// <summary>
		/// Render the form
		/// </summary>
		public override void RenderForm()
		{
			Html body = new Html();

			list = new SiteDataPathForm();
			SetDiveInToolbar(new UserOverviewToolBar(getsitedatapath()));

			list.Mode = FormTableMode.Show;
			list.Title = _("MSGID_111ECDD5");
			list.HasButtons = false;

			HelpId = "appliance_view_site_data_path";


			body += list;
			SetHtml(body);
		}
		#endregion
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
	}
}
