/*
 * Builds a form table for a file extension and its MIME type, and converts between that form and a
 * MimeTypeInfo. OnInit adds the two text rows, LoadForm fills them with blanks or an existing
 * mapping, and GetData reads them back. The keys "extension" and "mimetype" must match in all
 * three places. A second GetData overload builds the mapping from an "extension,type" string.
 */
using System;
using System.Collections;
using LanmeFen.UI.FormTable;
using Minonex.CP.Lib;
using CP = Minonex.CP.Lib.Globals;

namespace Minonex.Services.w3svc
{
	////////////////////////////////////////////////////////////////////////////
	//MimeTypeInfoForm
	//
	//	purpose: editing / adding - display info on a mime type mapping

	internal class MimeTypeInfoForm : FormTable 
	{		
		#region event handlers
		//////////////////////////////////////////////////////////////////////////
		//EventHandlers

		protected override void OnInit(EventArgs e) 
		{	if(Mode == FormTableMode.Add)
		   {   Rows.Add(new SubtitleRow(_("Modify Mime Type")) );	
		       // The rows are added only in Add mode; in any other mode OnInit adds nothing.
		       TextBoxRow tb2 = new TextBoxRow("extension", _("Extension:"), FormTableFlags.EditModeMandatory);
			    // Both rows use the Normal edit style, unlike the EditMode style the other info
			    // forms give their name row.
			    tb2.EditStyle = FormTableRowStyle.Normal;
			    Rows.Add(tb2);				    			   
			    TextBoxRow tb3 = new TextBoxRow("mimetype", _("MIME Type: (ex: application/octet-stream)"), FormTableFlags.EditModeMandatory);
			    tb3.EditStyle = FormTableRowStyle.Normal; 
			    Rows.Add(tb3);
                     }
		}
		#endregion

		#region public functions
		//load new mimetype mapping into form
		public void LoadForm()
		{
			SortedList props = new SortedList();
			props["extension"] = "";					
			props["mimetype"] = "";
			SetFormProperties(props);
		}
		
		//////////////////////////////////////////////////////////////////////////
		//LoadForm

		//load existing mimetype mapping into form
		public void LoadForm( MimeTypeInfo info )
		{					
			SortedList props = new SortedList();
			props["extension"] = info.Extension;			
			props["mimetype"] = info.Mimetype;						
			SetFormProperties( props );
		}
		
		//////////////////////////////////////////////////////////////////////////
		//GetData

		public MimeTypeInfo GetData()
		{
			IDictionary props = GetFormProperties();
			MimeTypeInfo info = new MimeTypeInfo();
			// Both values are cast straight to string, so the form must hold them as strings or
			// null, or the cast throws.
			info.Extension = (string) props["extension"];
			info.Mimetype = (string) props["mimetype"];
			return info;
		}
		
		//////////////////////////////////////////////////////////////////////////
		//GetData

		public MimeTypeInfo GetData( string mtstr )
		{
			// Splits at the first comma only: "htm,text/html" gives extension "htm" and type
			// "text/html". A string without a comma leaves one part, and index 1 then throws.
			string[] tmparr = mtstr.Split ( new char[] { ',' },2 );
			MimeTypeInfo info = new MimeTypeInfo();
			info.Extension = tmparr [ 0 ];
			info.Mimetype = tmparr [ 1 ];
			return info;
		}
		#endregion
	}//class
}//namespace
