/*
 * Lists the action log in a fliplist, optionally limited to a date range from the StartTime and
 * EndTime request values. Choosing an entry stores its id in login-level data and redirects to the
 * detail page. Before the range becomes search comparisons, it is widened to whole days and
 * shifted by the client's timezone offset.
 */
namespace Minonex.CP.ispadmin.logs 
{
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Minonex.CP.Lib;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;

using Minonex.WVH;
using Minonex.CP.common.widgets;
using Minonex.CP.common.widgets.actionlog;
using LanmeFen.DataBase;

	/// <summary>
	/// 		Summary description for actionlog_list.
	/// </summary>
	public class actionlog_list : ISPAdminPage
	{
		#region private_member
		SearchObject Dsearch = new SearchObject();
		/// <summary>
		/// Holds the date comparisons, if any. With none, the data source gets an empty search.
		/// </summary>
		SearchObject search = new SearchObject();
		#endregion

		#region Event Handlers
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		public override void RenderForm()
		{
			Html html = new Html();
            
			
			ActionLogFliplist flist = new ActionLogFliplist(ActionLogListView.ISPView);
			flist.Title = "Action Log";
			HelpId = "action_log";
			flist.GlobalActions.Add(new ToolbarLink(_("MSGID_391"),"adsearch.aspx"));
       
			string startDate = Request["StartTime"];
			string endDate = Request["EndTime"];
			// Only StartTime is tested. EndTime is parsed along with it, so it must also be
			// present and parseable.
			if( (startDate!=null) && !(startDate.Equals("")) )
			{
				flist.Title = flist.Title + " (From " + DateTime.Parse(startDate).ToShortDateString() + " To " + DateTime.Parse(endDate).ToShortDateString() + ")";
				// The start is moved to just after midnight and the end to just before the next
				// midnight, and both are then shifted by offset/-60 hours. For example, an offset
				// of 120 subtracts 2 hours, so 00:00:01 becomes 22:00:01 on the previous day.
				DateTime dtstart = DateTime.Parse(startDate + " 00:00:01.00").AddHours(Globals.ClientTimezoneOffset()/-60);
				DateTime dtend = DateTime.Parse(endDate + " 23:59:59.00").AddHours(Globals.ClientTimezoneOffset()/-60);

				// Month and day are not zero-padded, and hours use the 24-hour clock.
				string sformat = "yyyy-M-d HH:mm:ss";

				startDate = dtstart.ToString(sformat);
				endDate = dtend.ToString(sformat);

				search.AddComparison(new Comparison("StartTime", CompareType.GreaterThanEqual, startDate));
				search.AddComparison(new Comparison("EndTime", CompareType.LessThanEqual, endDate));
			}
			// The data source is given the search whether or not any comparisons were added.
			flist.DataSource = new ActionLogDataSource(search);

			flist.Command += new CommandEventHandler(this.Action_Command);
			html += flist;
			SetHtml(html);		
		}

		protected void Action_Command(Object sender, CommandEventArgs e)
		{
			string full_action = (string) e.CommandArgument;
			// int.Parse throws if the command argument is not an integer string. The id is stored
			// for the detail page to pick up after the redirect.
			Globals.LoginLevelData["selectedactionid"] = int.Parse(full_action);
			Response.Redirect("actionlog_detail.aspx");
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
