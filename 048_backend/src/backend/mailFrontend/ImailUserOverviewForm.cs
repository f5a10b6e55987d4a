/*
 * Shows one text-area row titled "Webmail Login" and fills it from LoadData. OnInit and LoadData
 * are tied only by the key "messageData", so renaming the row requires the same change in both
 * places.
 */
using System;
using System.Collections;

using LanmeFen;
using LanmeFen.UI; 
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.FormTable;

namespace Minonex.Services.mail
{
	public class ImailUserOverviewForm : FormTable
	{
		protected override void OnInit(EventArgs e)
		{
			TextAreaRow messageData = new TextAreaRow("messageData", _("Webmail Login"));
			messageData.AddStyle = FormTableRowStyle.Data;
			messageData.EncodeHtml = false;
			Rows.Add(messageData);
		}

		public void LoadData(string reportData)
		{
			Hashtable settings = new Hashtable();
			settings.Add("messageData", reportData);			
			SetFormProperties(settings);				

		}
	}
}
