using System;
using System.Data;

using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using LanmeFen.UI;
using Minonex.CP.Common;
using Minonex.CP.Lib;
using Minonex.CP.UI.Common;
using Minonex.CP.Services;
using Minonex.CP.Site;
using Minonex.WVH;

namespace Minonex.CP.common.widgets.actionlog
{
	/// <summary>
	/// Data source for the action log fliplist.
	/// </summary>
	public class ActionLogDataSource : DBDataSource
	{
		SearchObject adSearch;

		public ActionLogDataSource( SearchObject adSearch )
		{
			this.adSearch = adSearch;
		}

		protected override DataView GetData( SearchObject search )
		{
			search.AddComparison(new Comparison("ParentID",CompareType.ISNULL, null));
			/* Fix for 33127. warnings were not appearing on the lp pages
			 */
			search.AddComparison(new Comparison("LogLevel",CompareType.LOWEREQ, 4));

			/*
				The intent is to get all the messages in the current
				locale, and if some are missing in the list, then get the
				messages from the default locale (what about the language
				pack admin - change the error messages when he's logged in)
				Changed when Session[GlobalConstants.UILANGUAGE] or
					Session[GlobalConstants.TIMEZONE] == null

				Change Locale == "a" && Locale != "b" to "(a OR NULL)" AND b
				So just Change  (Disjunction of Comparisons). And I am done.
			*/
			CompositeComparison compLocaleComparison =
				new CompositeComparison( new Comparison( "Locale", Globals.CurrentCulture.Name ),
						new Comparison("Locale", null ) );
			compLocaleComparison.disjunction = true;
			search.AddComparison( compLocaleComparison );
			
			// add the search comparisons comming from advance search page
			foreach(Comparison comp in adSearch.Search)
			{
				search.AddComparison(comp);
			}

			ActionLogList actionloglist;
			try
			{
				// call the function to get log list for a site 
				actionloglist = 
					((IProvEngine)ConnectionManager.CurrentProvEngine()).GetActionLogList(search);
				itemCount = actionloglist.totalCount;
			}
			catch( Exception ex)
			{
				SetErrorMessage(_("MSGID_1009"), ex);
				actionloglist = new ActionLogList();
				actionloglist.entries = new ActionLogEntryData[0];
			}

			// At this point, the order of the items in the 'order'
			// clause refers to these fields
			DataTable table = new DataTable("Fliplist Data Table");
			table.Columns.Add(new DataColumn("status", typeof(int)));
			table.Columns.Add(new DataColumn("loglevel", typeof(bool)));
			table.Columns.Add(new DataColumn("id", typeof(string)));
			table.Columns.Add(new DataColumn("msgstr", typeof(string)));
			table.Columns.Add(new DataColumn("UserName", typeof(string)));
			table.Columns.Add(new DataColumn("starttime", typeof(string)));
			table.Columns.Add(new DataColumn("endtime", typeof(string)));

			// load the results into the table DataRow (row by row)
			foreach( ActionLogEntryData entry in actionloglist.entries )
			{
				DataRow dr = table.NewRow();
				DateTime starttime = entry.StartTime;
				DateTime endtime = entry.EndTime;
				
				//*********************************************
				// start time and the end time that are coming
				// from provengine are in 'UTC' and are 
				// converted int the locale time zone 
				// (because of 49632)
				//******************************************
				
				starttime = starttime.AddHours(Globals.ClientTimezoneOffset()/-60.0);

				if(endtime.Year != 1)
					endtime = endtime.AddHours(Globals.ClientTimezoneOffset()/-60.0);

					
				dr["loglevel"] = (entry.LogLevel!=0)?true:false;
				dr["msgstr"] = ActionLogCommon.Format(entry.Description);
				dr["UserName"] = entry.UserName;
				DateTime dTStartTime =DateTime.Parse(starttime.ToString(),System.Globalization.CultureInfo.CurrentCulture);
				DateTime dTEndTime = DateTime.Parse(endtime.ToString(),System.Globalization.CultureInfo.CurrentCulture);
				dr["starttime"] = dTStartTime.ToShortDateString() + " " + dTStartTime.ToShortTimeString();
				dr["id"] = entry.ID.ID;
				dr["endtime"] = (entry.EndTime.Year == 1) ? _("MSGID_858"):(dTEndTime.ToShortDateString() + " " + dTEndTime.ToShortTimeString());

				// Running action (no endtime yet)
				if (entry.EndTime.Year == 1)
				{
					if(entry.LogLevel != 0)
						dr["status"] = 2;
					else
						dr["status"] = 3;
				}	
				// Completed action
				else if (entry.LogLevel != 0)
					dr["status"] = 1;
				// Failed action
				else
					dr["status"] = 0;
				

				table.Rows.Add(dr);
			}
			return table.DefaultView;
		}
	}
}
