/*
 * Builds a one-field form for the bandwidth collection interval in hours and passes that value in
 * and out through a Hashtable keyed "timeInterval", which must match the numeric row's name.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;

using LanmeFen.UI.FormTable;

namespace Minonex.CP.ispadmin.usage
{
	/// <summary>
	/// Form for configuring the bandwidth collection time interval
	/// </summary>
	public class BWidthConfigureForm :	FormTable
	{
		protected override void OnInit(EventArgs e)
		{
			NumericRow		timeInterval;
			SubtitleRow		subtitle;

			timeInterval = new NumericRow("timeInterval", _("MSGID_WVH_382C8D47"));
			timeInterval.ExtraRightColumnText = " Hrs";
					
			subtitle = new SubtitleRow(_("MSGID_WVH_2EA0C2ED"));

			Rows.Add(subtitle);
			Rows.Add(timeInterval);
			AddButton("submit", _("MSGID_WVH_22D569E5"), true);


		}

		public new void LoadData(int timeInterval)
		{
			Hashtable table = new Hashtable();
	
			table.Add("timeInterval", timeInterval);

			SetFormProperties(table);
		}

		public int GetTimeInterval()
		{
			Hashtable table = (Hashtable)GetFormProperties();
			// Non-numeric text such as "2.5" makes Convert.ToInt32 throw FormatException, which
			// the calling page catches.
			return Convert.ToInt32(table["timeInterval"].ToString());
		}
	}
}
