/*
 * Shows the asynchronous task status table. The table is created in OnInit, before base
 * initialization, so its history URL can serve as the page's trail. The same instance is rendered
 * later.
 */
namespace Minonex.CP.ispadmin.logs
{
	using System;
	using System.Web;
	using System.Web.UI;
	using LanmeFen.UI;
	using Minonex.CP.common.widgets;

	/// <summary>
	/// Summary description for async_status.
	/// </summary>
	public class async_status : ISPAdminPage
	{
		private AsyncStatusTable async_status_tbl;
		override protected void OnInit(EventArgs e)
		{
			async_status_tbl = new AsyncStatusTable();
			HistoryTrailUrl = async_status_tbl.HistoryURL;
			base.OnInit(e);
		}

		public override void RenderForm()
		{
			Html html = new Html();
			html += async_status_tbl;
			HelpId = "task_status_page";
			SetHtml(html);
		}
	}
}
