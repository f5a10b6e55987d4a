/*
 * Builds and fills a form table for a host header's name and port, and turns it back into a
 * HostHeaderInfo. OnInit adds the rows, LoadForm seeds either blank defaults or an existing entry,
 * and GetData reads the form back. The keys "name" and "port" link these steps and must match in
 * all of them. A second GetData overload builds the same object from a "name:port" string instead
 * of the form.
 */
using System;
using System.Collections;
using LanmeFen.UI.FormTable;
using Minonex.CP.Lib;
using CP = Minonex.CP.Lib.Globals;

namespace Minonex.Services.w3svc
{
	////////////////////////////////////////////////////////////////////////////
	//HostHeaderInfoForm
	//
	//	purpose: editing / adding - display info on a host header

	internal class HostHeaderInfoForm : FormTable
	{
		#region event handlers
		//////////////////////////////////////////////////////////////////////////
		//EventHandlers

		protected override void OnInit(EventArgs e) 
		{	
			// Only ChangeInfo mode gets the subtitle row above the fields.
			if(Mode == FormTableMode.ChangeInfo)
				Rows.Add( new SubtitleRow(_("Current Host Header")) );	
			
			FQDNRow tb = new FQDNRow("name", _("Host Header Name:"), FormTableFlags.EditModeMandatory);
			tb.EditStyle = FormTableRowStyle.EditMode;
			Rows.Add(tb);			
			
			NumericRow tb2 = new NumericRow("port", _("Port:"), FormTableFlags.EditModeMandatory);			
			Rows.Add(tb2);				
			tb2.AddStyle = FormTableRowStyle.AddMode;				
		}

		#endregion

		#region public functions
		//load new host header into form
		public void LoadForm()
		{
			SortedList props = new SortedList();
			props["name"] = "";
			// A new host header starts with an empty name on port 80.
			props["port"] = "80";
			SetFormProperties(props);
		}
		
		//////////////////////////////////////////////////////////////////////////
		//LoadForm

		//load existing host header into form
		public void LoadForm( HostHeaderInfo info )
		{					
			SortedList props = new SortedList();
			props["name"] = info.Name;			
			props["port"] = info.Port;						
			SetFormProperties( props );
		}
		
		//////////////////////////////////////////////////////////////////////////
		//GetData

		public HostHeaderInfo GetData()
		{
			IDictionary props = GetFormProperties();
			HostHeaderInfo info = new HostHeaderInfo();
			info.Name = (string) props["name"];
			// The port is turned into text with ToString before the cast, so a non-string value
			// from the form still fits; a null entry throws here.
			info.Port = (string) props["port"].ToString ();
			return info;
		}
		
		//////////////////////////////////////////////////////////////////////////
		//GetData

		public HostHeaderInfo GetData( string hhstr )
		{
			// Splitting into at most two parts keeps later colons in the port: "a.example:8080"
			// gives name "a.example" and port "8080". A string with no colon yields one part, and
			// reading index 1 then throws.
			string[] tmparr = hhstr.Split ( new char[] { ':' },2 );
			HostHeaderInfo info = new HostHeaderInfo();
			info.Name = tmparr [ 0 ];
			info.Port = tmparr [ 1 ];
			return info;
		}
		#endregion

	}//class

}//namespace
