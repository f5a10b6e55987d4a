/*
 * Date-range form with from and to text boxes and a submit button. LoadData writes both values
 * into the form by row name and the two getters read them back the same way, so the key strings
 * must match the names given to each TextBoxRow.
 */
using System;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.I18N;

namespace Minonex.CP.orgadmin.usage
{
	public class BandwidthForm : FormTable 
	{
		protected override void OnInit(EventArgs e)
		{
			TextBoxRow fromDateRow = new TextBoxRow("fromDate", _("MSGID_WVH_363A4B57"));
			// This is only a hint shown beside the box; nothing here parses or checks the date
			// format.
			fromDateRow.ExtraRightColumnText = " mm/dd/yyyy";
            this.Rows.Add(fromDateRow);
            TextBoxRow toDateRow = new TextBoxRow("toDate", _("MSGID_WVH_23BEB5BF"));
			toDateRow.ExtraRightColumnText = " mm/dd/yyyy";
            this.Rows.Add(toDateRow);    

            this.AddButton("submit",_("MSGID_WVH_649CA83"), true);
		}

		/// <summary>
		/// Loads the FormTable with stored values.
		/// </summary>
		public void LoadData(String fromDate, String toDate)
		{
			System.Collections.Hashtable storedValues = new System.Collections.Hashtable();
			storedValues.Add("fromDate", fromDate);
			storedValues.Add("toDate", toDate);
			this.SetFormProperties(storedValues);
		}

		/// <summary>
		/// Gets the from date from the form.
		/// </summary>
		public String GetFromDate()
		{
			// A key missing from the table yields null, since a Hashtable indexer returns null for
			// absent keys.
			System.Collections.Hashtable formVals = (System.Collections.Hashtable)this.GetFormProperties();
			return (String)formVals["fromDate"];
		}
		
		/// <summary>
		/// Gets the to date from the form.
		/// </summary>
		public String GetToDate()
		{			
			System.Collections.Hashtable formVals = (System.Collections.Hashtable)this.GetFormProperties();
			return (String)formVals["toDate"];
		}
	}
}
