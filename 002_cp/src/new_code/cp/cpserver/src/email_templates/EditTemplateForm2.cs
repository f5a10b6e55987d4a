/*
 * Form for editing one email template. OnInit adds rows for the sender address, subject and body
 * text, LoadData fills them from three strings, and GetData reads them back. Both methods address
 * the fields by the names given to the rows in OnInit, so renaming a row means changing those keys
 * too.
 */
namespace Minonex.CP.email_templates
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Collections;

	using LanmeFen.UI.FormTable;
	using LanmeFen.Utilities;
	using Minonex.CP.Lib;

	public class EditTemplateForm2 : LanmeFen.UI.FormTable.FormTable
	{
		protected override void OnInit(EventArgs e)
		{


			EmailRow emailRow = new EmailRow("fromAddress", @_("MSGID_3801B606"), FormTableFlags.REQUIRED);
			emailRow.InputWidth = Unit.Point(150);			
			Rows.Add(emailRow);
			
			TextBoxRow subRow = new TextBoxRow("subject", @_("MSGID_4B25662"), FormTableFlags.REQUIRED);
			subRow.InputWidth = Unit.Point(150);
 			Rows.Add(subRow);

			TextAreaRow textRow = new TextAreaRow("data",@_("MSGID_510"));
			textRow.Rows=12;
			textRow.TextWidth=80;
			Rows.Add(textRow);
		}    
		
		public void LoadData(string fromAddress, 
							  string subject, 
							  string emailData)
		{		
			Hashtable ht = new Hashtable();
			ht.Add("fromAddress", fromAddress);
			ht.Add("subject", subject);
			ht.Add("data", emailData);
			SetFormProperties(ht);			
		}

		public Hashtable GetData()	
		{	
			Hashtable response = new Hashtable();
			Hashtable HTValues = (Hashtable) GetFormProperties();
			// Only these three keys are copied into the returned table. A key missing from the
			// form properties comes back as null rather than raising an error.
			response["fromAddress"] = HTValues["fromAddress"];
			response["subject"] = HTValues["subject"];
			response["data"] = HTValues["data"];
			return response;
		}

	}
}
