/*
 * A fliplist of monitor log rows with filters for all, off and on entries, a status icon column,
 * optional id and time columns, and name columns. It sorts newest first by log time.
 */
namespace Minonex.CP.ispadmin.servers 
{ 
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Web.UI;

	using Minonex.CP;
	using LanmeFen;
	using LanmeFen.UI;
	using LanmeFen.DataBase;
	using LanmeFen.UI.Fliplist;
		
	public class MonitorLogList : Fliplist
	{
		/// <summary>
		/// Both flags are read in OnInit, so they must be set before the control initializes, as
		/// monitor.aspx does with DisplayTime.
		/// </summary>
		public bool DisplayLogID = false;
		public bool DisplayTime = true;
		
		override protected void OnInit(EventArgs e)
		{
			this.ID = "monitorlogs";

			// The first filter has no comparisons and shows everything. LogStatus 0 matches off
			// entries and 1 or above matches on entries, and each uses the same text as the
			// matching status tooltip.
			base.Filters.Values = new Filter[]{
				new Filter(_("MSGID_276"), new Comparison[]{}),
				new Filter(_("MSGID_747"), new Comparison("LogStatus", 0)),
				new Filter(_("MSGID_300"), new Comparison("LogStatus", CompareType.GreaterThanEqual, 1))
			};
		
			StatusColumn c = new StatusColumn("status", _("MSGID_261"));
			c.StatusOnToolTip = _("MSGID_300");
			c.StatusOffToolTip = _("MSGID_747");
			AddColumn(c);

			if(DisplayLogID)
				AddColumn("monitorlogID", _("MSGID_665"), true, true,false);
			AddColumn("servername", _("MSGID_983"), true, true,false);
			AddColumn("displayname",_("MSGID_656"), true, true,false);
			if(DisplayTime)
				AddColumn("logtime", _("MSGID_117"), true, false, false);
			
			
			SortField = "logtime";
			SortAscending = false;
		}

	}
}
