/*
 * Form table with one multi-line text row keyed "messageData"; LoadData fills that row by passing
 * a one-entry table to SetFormProperties.
 */
using LanmeFen.UI.I18N;
using Minonex.CP.Lib.Pages;
using Minonex.WVH.ServiceFrontendPlugin;
using System;
using System.Collections;
using LanmeFen.UI.FormTable;

namespace Minonex.Services.Webalizer
{
	public class WebalizerReportForm : FormTable
	{
		#region WebalizerReportForm onInit
		/// <summary>
		/// Description : OnInit method for the Report.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{
			TextAreaRow message= new TextAreaRow ("messageData",_("MSGID_WVH_22151875"));
			message.AddStyle=FormTableRowStyle.MultiLine;
			// Encoding is off so that markup passed to LoadData shows as HTML rather than as
			// escaped text.
			message.EncodeHtml=false;
			Rows.Add(message);

		}

		public void LoadData(string reportData)
		{
			Hashtable ht = new Hashtable(); 			
			ht.Add("messageData",reportData);
			
			SetFormProperties(ht);
		}


		#endregion
	}
}
