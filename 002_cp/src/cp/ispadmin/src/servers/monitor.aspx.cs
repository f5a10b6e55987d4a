namespace Minonex.CP.ispadmin.servers
{
	using System;

	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.Web.UI.WebControls.WebParts;

	using Minonex.CP.Lib;
	using Minonex.CP.common.widgets;
	using LanmeFen.UI;
	using LanmeFen.DataBase;
	using LanmeFen.UI.FormTable;
	using Minonex.WVH;

	/// <summary>
	/// Summary description for monitor.
	/// </summary>
	public class monitor : MonitorPage
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		override protected void RenderCanvas(ref Html html)
		{
			MonitorLogList flist = new MonitorLogList();
			flist.Title = _("MSGID_76");
			flist.DisplayTime = false;
			HelpId = "monitoring_logs_server_status_page";
			flist.DataSource = new MonitorLogDataSource(MonitorDataType.LAST_STATUS);
			flist.Command += new CommandEventHandler(ActionHandler);
			html = html + flist;
		}
		
		#region Action Methods
		public void ActionHandler (Object  sender, CommandEventArgs e)
		{
			//Empty for now

		}
		#endregion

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

}
