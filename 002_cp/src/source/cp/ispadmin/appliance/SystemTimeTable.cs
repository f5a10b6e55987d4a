/*
 * Shows the server's current date, time and time zone in a single text row.
 */
using System;
using System.Collections;
using System.Text;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;

namespace  Minonex.CP.ispadmin.appliance
{
	public class SystemTimeTable : FormTable
	{
		public SystemTimeTable()
		{
		}

		protected override void OnInit(EventArgs e)
		{
			// set table's title
			Title = _("MSGID_89");
			// add rows to table
			Rows.Add(new TextBoxRow("nhostname",_("MSGID_89")));
		}

		public void LoadForm()
		{
			Hashtable h = new Hashtable();						
			string time, date;
			DateTime today = DateTime.Now;
			StringBuilder buffer = new StringBuilder();
			date = today.ToShortDateString();
			buffer.Append(date);
			buffer.Append(" ");
			time = today.ToLongTimeString();
			buffer.Append(time);
			buffer.Append(" ");
			buffer.Append(TimeZone.CurrentTimeZone.StandardName);	
		    // The key must match the row name "nhostname" added in OnInit. The value is the short
		    // date, the long time and the zone's standard name, separated by spaces; the standard
		    // name is used even while daylight time applies.
		    h.Add("nhostname", buffer.ToString());
			SetFormProperties(h);
		}
	}
}
