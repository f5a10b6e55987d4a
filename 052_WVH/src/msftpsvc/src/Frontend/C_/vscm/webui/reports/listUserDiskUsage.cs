using System;
using System.Data;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Fliplist;
using LanmeFen.WVH;
using LanmeFen;

namespace Minonex.Services.msftpsvc
{
	/// <summary>
	/// Summary description for listUserDiskUsage.
	/// </summary>
	public class listUserDiskUsage : MsFtpsvcOrgAdminPage
	{
    #region Declarations   
        private UserDiskUsageList m_UserDiskUsageList;
    #endregion 

    #region Methods 

        private void Page_Load(object sender, System.EventArgs e)
        {
            if ( !Page.IsPostBack ) {
                this.EnsureChildControls();
            }
        }

        public override void RenderForm()
        {
           LanmeFen.UI.Html html = new LanmeFen.UI.Html();

           MSFTPConfig _metaConfig = VSCBackend.Config;

           // instantiate
           m_UserDiskUsageList = new UserDiskUsageList();
           m_UserDiskUsageList.DataSource = new UserDiskUsageListData(VSCBackend.GetUserDiskUsage());

           m_UserDiskUsageList.Title = _("MSGID_WVH_21288A23");

           html += m_UserDiskUsageList;

           SetHtml(html);
        } //End Of RenderForm

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP+ Windows Form Designer.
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
    #endregion
    }

    #region UserDiskUsageList

	/// <summary>
	/// Summary description for UserDiskUsageList.
	/// </summary>
	public class UserDiskUsageList : Fliplist
	{
		 override protected void OnInit(EventArgs e)
		 {
          ID = "userdiskusagelist";

          AddColumn ("username",_("MSGID_WVH_1FB7BC61"),true,true,false);
          AddColumn ("diskusage",_("MSGID_WVH_322B676A"),true,true,false);
		 }
	}

	/// <summary>
	/// Summary description for UserDiskUsageListData.
	/// </summary>
	public class UserDiskUsageListData : DataSource
		{
            private System.Collections.Hashtable m_UserDiskUsageListData;
            public UserDiskUsageListData(EDictionary data)
                {
                if ( data != null ) {
                    m_UserDiskUsageListData = (System.Collections.Hashtable)data;
                }
                else {
                    m_UserDiskUsageListData = (System.Collections.Hashtable) new EDictionary();
                }
                }

            public override DataView GetPage (int page)
            {
                //
                // Fill a DataTable with the disk usage data
                //
                DataTable dataTable = new System.Data.DataTable("Fliplist Data Table");
                // Define the username column
                dataTable.Columns.Add (new DataColumn ("username",typeof (string) ) );
                // Define the disk usage column
                dataTable.Columns.Add (new DataColumn ("diskusage",typeof (string) ) );
                // Fill table with data
                int begin = Math.Max (0,page * m_PageSize);
                Math.Min (begin+m_PageSize,ItemCount);
                foreach ( string key in m_UserDiskUsageListData.Keys ) {   
                    DataRow dataRow = dataTable.NewRow();
                    dataRow["username"] = key;
                    dataRow["diskusage"] = m_UserDiskUsageListData[key];
                    dataTable.Rows.Add (dataRow);
                }
                // Expose the table and view
                return dataTable.DefaultView;
            }

            public override int ItemCount 
            {
                get
                {
                    try {
                        return m_UserDiskUsageListData.Count;
                    }
                    catch (Exception ) {
                        return 0;
                    }
                }
           }
        }
    #endregion
}
