/*
 * Shows one alert-styled message: OnInit adds the text row, then LoadData fills it and adds
 * buttons chosen by Showhelp, so Showhelp must be set before LoadData is called.
 */
using System;
using LanmeFen.UI.FormTable;

namespace Minonex.Services.FileManager
{
	public class DefaultPermissionForm  : FormTable 
	{
		private bool _showhelp = true;
		public bool Showhelp 
		{
			get {return _showhelp;}
			set {_showhelp = value;}
		}

		protected override void OnInit (EventArgs  e)
		{
			TextAreaRow explore = new TextAreaRow("messageData",_("MSGID_WVH_27FE0770"));
			explore.AddStyle = FormTableRowStyle.Alert;    
			Rows.Add(explore);
		}
	
		public void LoadData(string text) 
		{
		
            System.Collections.Hashtable serviceProfile = new System.Collections.Hashtable();
			// The key matches the row name given in OnInit, which is how the text reaches that
			// row.
			serviceProfile.Add("messageData", text);
			
			SetFormProperties(serviceProfile);
		
			// Each call adds these buttons again.
			if (Showhelp) 
			{
				AddButton("apply", _("MSGID_WVH_14BC89E6"), false);
				AddButton("cancel", _("MSGID_WVH_32BFF32D"), false);
			} 
			else 
			{
				AddButton("done", _("MSGID_WVH_326DFE57"), false);
			}
		}

		
	}
}
