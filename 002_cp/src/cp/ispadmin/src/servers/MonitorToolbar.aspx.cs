/*
 * Toolbar for monitor pages with links to the overview page and the logs page. For ISP logins it
 * adds a command that starts an asynchronous server status update and sends the user to the task
 * status page, with monitor.aspx as the return page.
 */
namespace Minonex.CP.ispadmin.servers
{
	using System;
	using Minonex.CP;
	using Minonex.WVH;
	using LanmeFen.UI;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	/// <summary>
	/// Summary description for MonitorToolbar.
	/// </summary>
	public class MonitorToolbar : IEToolbar
	{
		public MonitorToolbar(IEToolbar.Position position)
		{
			// Subscribed at construction so that command items added later in OnInit are handled.
			ToolbarCommand += new CommandEventHandler(OnToolbarCommand);
			MenuPosition = position;
			NeedSeparator = true;
		}
        
		private void OnToolbarCommand(object sender, CommandEventArgs e)
		{
			
			// Command names other than start_monitoring are ignored.
			if (e.CommandName == "start_monitoring") 
			{
				IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine();
				string Url = provEngine.AsyncUpdateServersStatus();
				Minonex.CP.Lib.ISPAdminGlobals.RedirectToAsyncStatusPage(Url,"monitor.aspx");
			}
		}

		
		protected override void OnInit(EventArgs e)
		{
			AddItem(_("MSGID_77"), "/admin/ispadmin/monitor/monitor.aspx", "overview");
			AddItem(_("MSGID_78"), "/admin/ispadmin/monitor/monitor_logs.aspx", "monitor_logs");
			// The start command item is added only for ISP logins.
			if(Minonex.CP.Lib.Globals.IsISP)
				AddItem(_("MSGID_1142"), "start_monitoring");
		
		}
	}
}
