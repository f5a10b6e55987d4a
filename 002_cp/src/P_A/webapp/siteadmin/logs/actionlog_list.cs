/*
 * Lists action-log entries in a fliplist, optionally limited to a time window. The window is
 * passed as StartTime and EndTime request values, which the search page builds as a date, a space,
 * then a time. Those values become comparisons on the search object that the data source queries,
 * and their date parts are reformatted for the title. Choosing an entry stores its ID in
 * login-level data under selectedactionid and redirects to the detail page, which reads it back.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Minonex.WVH;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.DataBase;
using Minonex.CP.Lib;
using Minonex.CP.Lib.Pages;
using Minonex.CP.common.widgets.actionlog;

namespace Minonex.CP.siteadmin.logs
{
	/// <summary>
	/// Summary description for actionlog_list.
	/// </summary>
	public class actionlog_list : SiteAdminPage
	{
		SearchObject Dsearch = new SearchObject();
		SearchObject search = new SearchObject();
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		public override void RenderForm()
		{
			
			ActionLogSingularToolbar siteInfoToolbar = new ActionLogSingularToolbar("");
			SetDiveInToolbar (siteInfoToolbar);
			Html ctlHtml = new Html();


			ActionLogFliplist tables = new ActionLogFliplist(ActionLogListView.SiteView);
			tables.DisplayIDColumn = false;

			tables.Title = "Action Log";
			HelpId = "action_log";


			String StartTime = Request["StartTime"];
			String EndTime = Request["EndTime"];
			// Only a non-empty StartTime adds the time filter; both comparisons are then added
			// together.
			if (StartTime != null && StartTime != "")
			{
				search.AddComparison (new Comparison ("StartTime", CompareType.GreaterThanOrEqual, StartTime));

				search.AddComparison (new Comparison ("EndTime", CompareType.LessThanOrEqual, EndTime));

				// Only the text before the first space is parsed, so the time part is dropped. The
				// yyyy-M-d pattern accepts one- or two-digit months and days. ToShortDateString
				// then formats the date for the current culture.
				String m = StartTime.Split(' ')[0];
				String n = EndTime.Split(' ')[0];
				DateTime d = DateTime.ParseExact(m,"yyyy-M-d",null);
				StartTime = d.ToShortDateString();
				d = DateTime.ParseExact(n,"yyyy-M-d",null);
				EndTime = d.ToShortDateString();

				tables.Title = tables.Title  + " (From "+ StartTime + " To " + EndTime + ")";
			}


			tables.DataSource = new ActionLogDataSource(search);
			tables.Command += new CommandEventHandler (Action_Command);
			ctlHtml += tables;
			SetHtml (ctlHtml);
		}
		protected void Action_Command(object sender, CommandEventArgs e)
		{
			// CommandArgument carries the row's action ID as a string; int.Parse turns it into the
			// int that the detail page casts back out of login-level data.
			string detailactionID = (string)e.CommandArgument;
			Globals.LoginLevelData["selectedactionid"] = int.Parse(detailactionID);
			Response.Redirect ("actionlog_detail.aspx");
		}

		#region Web Form-Designer generated code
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
