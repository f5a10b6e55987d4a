using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Minonex.WVH;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.DataBase;
using Minonex.CP.Lib;
using Minonex.CP.Lib.Pages;
using Minonex.CP.common.widgets.actionlog;

namespace Minonex.CP.siteadmin.logs
{
	/// <summary>
	/// Summary description for adsearch.
	/// </summary>
	public class adsearch : SiteAdminPage
	{
		private DateRangeRow r;
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		public override void RenderForm()
		{
			// the search form with its date range (nothing else created it)
			adsFormTable form = new adsFormTable();
			r = new DateRangeRow(3);
			form.Rows.Add(r);
			form.Command += new CommandEventHandler(Action_Handler);
			Html html = new Html();
			html += form;
			SetHtml(html);
		}

		public override void Action_Handler (object sender, CommandEventArgs e)
		{

			switch (e.CommandName)
			{
				case "cancel":
					Response.Redirect ("actionlog_list.aspx");					
					return;
				case "search" :
					Response.Redirect ("actionlog_list.aspx?StartTime="+ActionLogCommon.parsedate(r.FromDate)+" 00:00:01.00"+"&EndTime="+ActionLogCommon.parsedate(r.ToDate)+" 23:59:59.00");
					
					break;
			}
		}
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
