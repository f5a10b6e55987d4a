using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.CP.Lib;
using Minonex.CP.Services;
using Minonex.CP.OL;
using Minonex.CP.UI.Common;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.DataBase;

namespace Minonex.CP.common.widgets.actionlog
{
	/// <summary>
	/// Common Fliplist code for displaying tasks 
	/// </summary>
	public class ActionLogFliplist : Fliplist
	{      
		private string listViewUrl = "../../";
		private ActionLogListView listView;
		
		/// <summary>
		/// we want to create this class before all our parameters are set
		/// </summary>
		public ActionLogFliplist(ActionLogListView listView)
		{
			this.listView = listView;

			switch(listView)
			{
				case ActionLogListView.ISPView:
					listViewUrl += "ispadmin/";
					break;
				case ActionLogListView.SiteView:
					listViewUrl += "siteadmin/";
					break;
			}

			// The {0} is filled with the row id by the ActionLink and the HLinkColumn format
			// strings. For ISPView this gives
			// "../../ispadmin/logs/actionlog_detail.aspx?actionID={0}".
			listViewUrl += "logs/actionlog_detail.aspx?actionID={0}";

		}

		public bool DisplayIDColumn = true;

		protected override void OnInit( EventArgs e)
		{
			this.ID = "actionlog";
			string strRunningURL;
			string strOnlineURL;
			string strOfflineURL;
			
			// url for the three filter images used in this fliplist page
			strRunningURL = Globals.ImagePath + "/status_running.gif";
			strOnlineURL = Globals.ImagePath + "/status_up.gif";
			strOfflineURL = Globals.ImagePath + "/status_down.gif";
			
			//filters are to filter the record based upon 'warning' and 'completed status'
			Filters += new Filter( 
				_("MSGID_300"), 
				strRunningURL,
				new Comparison("LogLevel", CompareType.NOTEQ, 1),
				new Comparison("EndTime", null));

			// This filter needs an EndTime and a LogLevel other than 0. The first filter needs no
			// EndTime and a LogLevel other than 1. The third filter takes every LogLevel 0 entry,
			// whether it has ended or not.
			Filters += new Filter( 
				_("MSGID_1153"), 
				strOnlineURL,
				new Comparison("LogLevel", CompareType.NOTEQ, 0),
				new Comparison("EndTime", CompareType.ISNOTNULL, null));

			Filters += new Filter( 
				_("MSGID_195"), 
				strOfflineURL,
				new Comparison("LogLevel", 0));
	
			ActionsColumn actionCol = new ActionsColumn("id", _("MSGID_892"));
			actionCol.Actions += new ActionLink( ActionType.VIEW, listViewUrl);
			// Need this to get the command :(
			actionCol.Command += new CommandEventHandler( this.ParentCommandHandler);
			actionCol.ItemStyle.Width = new Unit(60, UnitType.Pixel);
			AddColumn( actionCol );

			//Making use of the pager related funcitons to implement checking on this column.
			GenericStatusColumn genCol = new GenericStatusColumn("status", _("MSGID_699") );
			// Status values 2 and 3 share the running label and image. Other values have no item.
			genCol.AddItem(0, _("MSGID_195"), strOfflineURL);// Modified from MSGID_1110 because new one can be either win or fail
			genCol.AddItem(1, _("MSGID_322"), strOnlineURL);//  Changed text from MSGID_1112 for bug 49665
			genCol.AddItem(2, _("MSGID_300"), strRunningURL);
			genCol.AddItem(3, _("MSGID_300"), strRunningURL);
			AddColumn( genCol );

			// This is stored so ActionLogCommon.DisplayIDColumn can read it, and it holds whatever
			// value was set before OnInit ran.
			Globals.LoginLevelData["DisplayIDColumn"] = DisplayIDColumn;
			// bug 46840: making this even more restrictive for site admins
			if (DisplayIDColumn)
			{
				HLinkColumn id = new HLinkColumn("id", _("MSGID_414") );
				id.DataNavigateUrlField = "id";
				id.DataNavigateUrlFormatString = listViewUrl;
				AddColumn( id, true, true, true);
				
			}
			HLinkColumn desc = new HLinkColumn("msgstr", _("MSGID_535") );
			desc.DataNavigateUrlField = "id";
			desc.DataNavigateUrlFormatString = listViewUrl;
			AddColumn( desc, true, true, false);
			AddColumn("UserName", _("MSGID_309"), true, true, false);
			AddColumn("starttime", _("MSGID_963"), true, false, false);
			AddColumn("endtime", _("MSGID_212"), true, false, false);

			// Newest tasks are listed first.
			SortField = "starttime";
			SortAscending = false;
		}
	}
}
