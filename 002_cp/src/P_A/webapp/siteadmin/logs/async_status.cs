/*
 * Shows the status table of asynchronous tasks. The table is built in OnInit, before base.OnInit
 * runs, so its HistoryURL is already assigned to HistoryTrailUrl; RenderForm later adds that same
 * instance to the page.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Minonex.WVH;
using Minonex.CP.Lib;
using Minonex.CP.Lib.Pages;
using Minonex.CP.common.widgets;
using LanmeFen;
using LanmeFen.UI;


namespace Minonex.CP.siteadmin.logs
{
	/// <summary>
	/// Summary description for async_status.
	/// </summary>
	public class async_status : SiteAdminPage
	{
		AsyncStatusTable async_status_tbl;

		protected override void OnInit(EventArgs e)
		{
			async_status_tbl = new AsyncStatusTable();
			HistoryTrailUrl = async_status_tbl.HistoryURL;

			base.OnInit (e);
		}

		public override void RenderForm ()
		{
			Html ctlHtml = new Html();
			ctlHtml += async_status_tbl;
			HelpId = "task_status_page";
			SetHtml (ctlHtml);
		}


	}
}
