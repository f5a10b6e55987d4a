/*
 * Builds the date-range form for the reseller bandwidth page: OnInit adds a subtitle, two date
 * text boxes and a submit button, then loads the reseller list from the provisioning engine. The
 * host page puts initial values in through LoadData and reads the user's entries back with the
 * getters; both sides share the keys Reseller, fromDate and toDate in the form's property
 * dictionary.
 */
using System;
using Minonex.WVH;
using Minonex.CP;
using Minonex.WVH.Shared.Exception;
using LanmeFen.UI.FormTable;
using LanmeFen.UI;
using System.Collections;

namespace Minonex.CP.ispadmin.usage
{
	/// <summary>
	/// Summary description for BandwidthForm.
	/// </summary>
	public class BandwidthForm : FormTable
	{
		protected ResellerDataList Resellers;
		
		#region HELPER METHODS
	
		/// <summary>
		/// Scans Resellers in order and returns the first entry whose Name, as a string, compares
		/// equal to resellerID, or null when none does.
		/// </summary>
		public ResellerData GetResellerData(string resellerID)
		{
			foreach(ResellerData d in Resellers.resellers)
			{
				if(Convert.ToString(d.Name).CompareTo(resellerID) == 0){
					return d;
				}
			}
			return null;
		}

		#endregion


		#region WEB UI Stuff

		protected override void OnInit(EventArgs e)
		{
			//Title
			SubtitleRow subtitle_r	= new SubtitleRow(_("MSGID_WVH_2A475D84"));	// SET string
			Rows.Add(subtitle_r);

			//FromDate
			TextBoxRow fromRow		= new TextBoxRow("fromDate", _("MSGID_WVH_363A4B57"));	// SET string
							 fromRow.ExtraRightColumnText	= " mm/dd/yyyy";
			Rows.Add(fromRow);

			//ToDate
			TextBoxRow toRow		= new TextBoxRow("toDate", _("MSGID_WVH_23BEB5BF"));	// SET string
							toRow.ExtraRightColumnText		= " mm/dd/yyyy";
			Rows.Add(toRow);

			// Runs Validator
			AddButton("submit", _("MSGID_WVH_649CA83"), true);	// SET string

			// Populating Reseller List
			try { 
				// If this call throws, the message is stored in the session under errorMessage and
				// Resellers gets no list.
				Resellers	= ((IProvEngine)ConnectionManager.CurrentProvEngine())
									.GetResellerDataList(null);

			}catch(Exception ex){
				String errorMessage	= _("MSGID_WVH_22C594C7") + ex.Message;	// SET string
				ErrorHandler error	= new ErrorHandler(Severity.Error,errorMessage,ex);
				this.Context.Session["errorMessage"]=error.getMessage();
			}
		}

		public void LoadData(string resellerName, 
							 string fromDate, 
							 string toDate)
		{
			IDictionary dict = new Hashtable();

			dict.Add("Reseller", resellerName);

			dict.Add("fromDate", fromDate);
			dict.Add("toDate", toDate);

			SetFormProperties(dict);
		}


		public string GetFromDate()
		{
			IDictionary dict = (Hashtable)GetFormProperties();
			return (string)dict["fromDate" ];
		}

		public string GetToDate()
		{
			IDictionary dict = (Hashtable)GetFormProperties();
			return (string)dict["toDate"  ];
		}
		/// <summary>
		/// Unlike the two date getters, this one calls ToString on the stored value instead of
		/// casting it.
		/// </summary>
		public string GetReseller()
		{
			IDictionary dict = GetFormProperties();
			return dict["Reseller"].ToString();
		}

		#endregion
	}


}
