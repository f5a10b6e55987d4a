/*
 * Builds the form tables and list views behind SSL certificate pages: a file upload form, a
 * certificate request form, a read-only certificate view, a form for pasting certificate text, and
 * two certificate lists. The form tables are filled by passing SetFormProperties a SortedList
 * whose keys must match the row names added in OnInit, and they are read back through
 * GetFormProperties into W3SVCSSLCertificate or SaveSSLCertificate objects. The login-level value
 * "ShowRequest" is read in OnInit and again in LoadForm, so the request text row and its "Text"
 * value appear or are left out together. ISPSSLViewForm needs CertProps assigned before OnInit
 * runs; the two lists send each row action to ParentCommandHandler.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI.WebControls;
using LanmeFen.I18N;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Fliplist;
using Minonex.CP.Lib;
using CP = Minonex.CP.Lib.Globals;
//------------------------------------------------------------------------------
namespace Minonex.Services.w3svc
{
	//------------------------------------------------------------------------------		
	public class UploadGeneralForm : GenericUploadForm
	{
		/// <summary>
		/// Data and filename keep the last upload handed to SaveFile; both stay null until SaveFile
		/// is called.
		/// </summary>
		public byte[] Data;
		public string filename;
		//------------------------------------------------------------------------------
		public UploadGeneralForm(string option,string varSubtitleRow)
		{
			Rows.Add(new SubtitleRow(varSubtitleRow));
			// option picks the input rows: any value other than "Components" or "Errors" yields
			// only the subtitle and the two buttons.
			if(option == "Components")
			{
				string[] filetypes ={".dll",".ocx"}; 
				// Only the .dll and .ocx extensions are passed as file types here; the error file
				// row passes null instead of a list.
				Rows.Add(new InputFileRow("uploadgeneral", _("Select Component DLL:"), "UploadComponentFile", filetypes));
			}
			if(option == "Errors")
			{
				Rows.Add(new InputFileRow("custerrfile", _("Select the Error File:"), "UploadGeneralErrFile", null));
				Rows.Add(new TextBoxRow("saveas", _("Save in Appliance under :"), FormTableFlags.EditModeMandatory));
			}

			AddButton("add", _("Upload"), true);
			AddButton("cancel", _("Cancel"), false);
		}
		//------------------------------------------------------------------------------
		protected override bool SaveFile(string filename, byte[] data) {
			Data = data;
			this.filename = filename;
			return true;
		}
		//------------------------------------------------------------------------------		
	}
	//--------------------------------------------------------------------------
	public class ISPSSLForm : FormTable
	{
		/// <summary>
		/// Defaults to false, so the request text row stays hidden unless OnInit or a LoadForm
		/// overload sets the flag from session data.
		/// </summary>
		public bool DisplayCertificateText = false;
		protected override void OnInit(EventArgs e) 
		{
			try {
				// Convert.ToBoolean returns false for a missing (null) entry and throws on text
				// such as "yes", which the catch also turns into false; "True" gives true.
				DisplayCertificateText = Convert.ToBoolean(Globals.LoginLevelData["ShowRequest"]);
			} catch {
				DisplayCertificateText = false;
			}

			// The Text row is only added under this flag, and the LoadForm overloads add a "Text"
			// value under the same flag, so rows and values line up.
			if(DisplayCertificateText) 
			{
				Rows.Add( new SubtitleRow(_("Request Text")) );
				TextAreaRow textrow = new TextAreaRow("Text", _("Request Text"));
				textrow.Rows = 20;
				textrow.TextWidth = 20;
				// The request text row gets EditMode as its edit style.
				textrow.EditStyle = FormTableRowStyle.EditMode;
				Rows.Add(textrow);
			}

			Rows.Add( new SubtitleRow(_("Details")) );						
			TextBoxRow tb = new TextBoxRow("CountryCode", _("Country Code:"), FormTableFlags.EditModeMandatory);
			tb.ExtraRightColumnText = _("(2 Letter Code)");
			Rows.Add(tb);
			Rows.Add(new TextBoxRow("State", _("State:"),FormTableFlags.EditModeMandatory));
			Rows.Add(new TextBoxRow("City",_("Locality:"), FormTableFlags.EditModeMandatory));
			Rows.Add(new TextBoxRow("Company",_("Company:"), FormTableFlags.EditModeMandatory));
			Rows.Add(new TextBoxRow("Organization",_("Organization:"),FormTableFlags.EditModeMandatory));
			TextBoxRow domainrow = new TextBoxRow("CommonName", _("Domain Name:"), FormTableFlags.EditModeMandatory);
			// The domain name row gets AddMode as its add style, unlike the other detail rows.
			domainrow.AddStyle = FormTableRowStyle.AddMode;
			Rows.Add(domainrow);						
			Rows.Add(new EmailRow("Email",_("Email:"), FormTableFlags.EditModeMandatory));										
			// The label of the "add" button follows the same flag: "Generate Request" when the
			// request text is shown, "Submit" otherwise.
			if(DisplayCertificateText) 
				AddButton("add", _("Generate Request"), true);
			else 
				AddButton("add", _("Submit"), true);
			AddButton("cancel", _("Cancel"), false);
		}		
		//--------------------------------------------------------------------------
		public void LoadForm(string site)
		{
			// Re-reads the flag itself instead of reusing the value set in OnInit, so it works the
			// same if called on its own.
			SortedList props = new SortedList();
			try {
				DisplayCertificateText = Convert.ToBoolean(Globals.LoginLevelData["ShowRequest"]);
			} catch {
				DisplayCertificateText = false;
			}

			if(DisplayCertificateText) 
			{
				// When ShowRequest is true, the session data must also hold a W3SVCSSLCertificate
				// under this key, because the cast and the property reads below depend on it.
				W3SVCSSLCertificate certsubject = 
					(W3SVCSSLCertificate)Globals.LoginLevelData["W3SVCSSLCertificateSubject"];
				props.Add("Text", Globals.LoginLevelData["W3SVCSSLCertificateText"]);
				props.Add("CountryCode", certsubject.CountryCode);
				props.Add("State", certsubject.State);
				props.Add("City", certsubject.City);
				props.Add("Company", certsubject.Company);
				props.Add("Organization", certsubject.Organization);
				// The domain name always comes from the site argument, not from the stored
				// certificate subject.
				props.Add("CommonName", site);
				props.Add("Email", certsubject.Email);
			}
			else
			{
				// Without a stored request, country defaults to "us" and the other fields start
				// empty; each key is added once, since SortedList.Add throws on a duplicate key.
				props.Add("CountryCode", "us");
				props.Add("State", "");
				props.Add("City", "");
				props.Add("Company", "");
				props.Add("Organization", "");
				props.Add("CommonName", site);
				props.Add("Email", "");
			}

			SetFormProperties(props);
		}
		//------------------------------------------------------------------------------		
		public void LoadForm(W3SVCSSLCertificate CertificateSubject)
		{
			// Fills only the detail rows; no "Text" value is added here, whatever the flag says.
			SortedList props = mapFromW3SVCSSLCertificate(CertificateSubject);
			SetFormProperties(props);
		}

		//------------------------------------------------------------------------------		
		public void LoadForm(W3SVCSSLCertificate CertificateSubject, string CertificateText)
		{
			SortedList props = mapFromW3SVCSSLCertificate(CertificateSubject);
			try {
				DisplayCertificateText = Convert.ToBoolean(Globals.LoginLevelData["ShowRequest"]);
			} catch {
				DisplayCertificateText = false;
			}
			
			// The certificate text is passed in by the caller but only placed in the form when the
			// flag is true.
			if(DisplayCertificateText) 
			{
				props.Add("Text", CertificateText);
			}

			SetFormProperties(props);
		}

		//------------------------------------------------------------------------------		
		public SortedList mapFromW3SVCSSLCertificate(W3SVCSSLCertificate info)
		{
			SortedList props = new SortedList();
			// A country code that ExistsCode rejects is replaced with "ot", so the form always
			// receives either a recognised code or "ot".
			if(Countries.Instance.ExistsCode(info.CountryCode)) {
				props.Add("CountryCode", info.CountryCode);
			} else {
				props.Add("CountryCode", "ot");
			}
			props.Add("State", info.State);
			props.Add("City", info.City);
			props.Add("Company", info.Company);
			props.Add("Organization", info.Organization);
			props.Add("CommonName", info.CommonName);
			props.Add("Email", info.Email);
				
			return props;
		}
		//------------------------------------------------------------------------------																		
		public W3SVCSSLCertificate mapToW3SVCSSLCertificate() 
		{
			// Reads the current form values and hands them to the IDictionary overload below.
			IDictionary props = GetFormProperties();
			return mapToW3SVCSSLCertificate(props);
		}
		//------------------------------------------------------------------------------		
		public W3SVCSSLCertificate mapToW3SVCSSLCertificate(IDictionary prop) 
		{
			W3SVCSSLCertificate info = new W3SVCSSLCertificate();
			// A null entry casts to a null string without error, but an entry of another type
			// throws InvalidCastException.
			info.CountryCode = (string)prop["CountryCode"];
			info.State = (string)prop["State"];
			info.City = (string)prop["City"];
			info.Company = (string)prop["Company"];
			info.Organization = (string)prop["Organization"];
			info.CommonName = (string)prop["CommonName"];
			info.Email = (string)prop["Email"];
			// No row in this form is named KeyId, so this value comes only from whatever
			// dictionary the caller passes in.
			info.KeyId = (byte[])prop["KeyId"];
			return info;
		}
	}
	//--------------------------------------------------------------------------
	public class ISPSSLViewForm : FormTable 
	{
		/// <summary>
		/// Must be assigned before OnInit runs: OnInit builds the detail rows only when it is set,
		/// and shows "Certificate Not Available" otherwise.
		/// </summary>
		public W3SVCSSLCertificate CertProps = null;
		public W3SVCSSLCertificate mapToCertProps() 
		{
			GetFormProperties();
			W3SVCSSLCertificate info = new W3SVCSSLCertificate();
			return info;
		}

		protected override void OnInit(EventArgs e) 
		{
			if(CertProps != null) 
			{
				// Every row gets EditMode as its edit style; the row is named "Country" and
				// LoadForm fills it from CertProps.CountryCode.
				TextBoxRow tb = new TextBoxRow("Country", _("Country:"));
				tb.EditStyle = FormTableRowStyle.EditMode;
				Rows.Add(tb);
				tb = new TextBoxRow("State", _("State:"));
				tb.EditStyle = FormTableRowStyle.EditMode;
				Rows.Add(tb);
				tb = new TextBoxRow("City",_("Locality:"));
				tb.EditStyle = FormTableRowStyle.EditMode;
				Rows.Add(tb);
				tb = new TextBoxRow("Company",_("Company:"));
				tb.EditStyle = FormTableRowStyle.EditMode;
				Rows.Add(tb);
				tb = new TextBoxRow("Organization",_("Organization:"));
				tb.EditStyle = FormTableRowStyle.EditMode;
				Rows.Add(tb);
				tb = new TextBoxRow("CommonName",_("Domain Name"));
				tb.EditStyle = FormTableRowStyle.EditMode;
				Rows.Add(tb);
				tb = new TextBoxRow("Email",_("Email:"));
				tb.EditStyle = FormTableRowStyle.EditMode;
				Rows.Add(tb);
				tb = new TextBoxRow("Issuer",_("Issuer"));
				tb.EditStyle = FormTableRowStyle.EditMode;
				Rows.Add(tb);
				tb = new TextBoxRow("ValidFrom",_("Valid From"));
				tb.EditStyle = FormTableRowStyle.EditMode;
				Rows.Add(tb);
				tb = new TextBoxRow("ValidTill",_("Valid Till"));
				tb.EditStyle = FormTableRowStyle.EditMode;
				Rows.Add(tb);
				
				// In Display mode the form has no buttons at all.
				if(this.Mode == FormTableMode.Display)
					this.HasButtons = false;

				// Remove is offered only when Company is not "Default Web Site" and the form is
				// not in Display mode.
				if(CertProps.Company !="Default Web Site" && this.Mode != FormTableMode.Display) 
				{
					Button btn = AddButton("remove", _("Remove"),false);
					// Carriage returns are dropped and each newline becomes the two characters \n
					// so the text fits inside one JavaScript string; when the user declines the
					// prompt the handler returns false and the click stops.
					btn.Attributes.Add("onclick","if(confirm('"+_("Warning : Deleting this SSL Certificate will cause all sites using this certificate to break.\n You will not be able to view pages from these sites using SSL.\n Please be sure about what you are doing.").Replace("\r","").Replace("\n","\\n")+"')){}else{return false}");
				}
			}
			else 
			{
				Rows.Add(new SubtitleRow(_("Certificate Not Available")) );	
				HasButtons = false;
			}

			if(Mode != FormTableMode.Display) 
			{
				// Cancel is added whenever the mode is not Display, even when CertProps is null.
				AddButton("cancel", _("Cancel"), false);					
			}
		}		

		//------------------------------------------------------------------------------		
		public void LoadForm()
		{
			// Does nothing when CertProps is null, which matches OnInit having built no detail
			// rows in that case.
			if(CertProps!=null) 
			{
				SortedList props = new SortedList();
				props.Add("Country",CertProps.CountryCode);
				props.Add("State",CertProps.State);
				props.Add("City",CertProps.City);
				props.Add("Email",CertProps.Email);
				props.Add("Company",CertProps.Company);
				props.Add("Organization",CertProps.Organization);
				props.Add("CommonName",CertProps.CommonName);
				props.Add("Issuer",CertProps.Issuer);
				// ValidFrom and ValidTill are passed to SetFormProperties as they are, with no
				// formatting here.
				props.Add("ValidFrom",CertProps.ValidFrom);
				props.Add("ValidTill",CertProps.ValidTill);
				SetFormProperties(props);
			}					
		}
		//------------------------------------------------------------------------------						
	}

	//------------------------------------------------------------------------------
	public class ISPSaveSSLForm : FormTable
	{
		//------------------------------------------------------------------------------
		protected override void OnInit(EventArgs e) 
		{
			Rows.Add( new SubtitleRow(_("Source")) );						
			// The row name "CertificateText" is the key that mapFromSaveSSLCertificate and
			// mapToSaveSSLCertificate use.
			TextAreaRow txtrow = new TextAreaRow("CertificateText", _("Enter the Certificate Text:"));
			txtrow.Rows = 20;
			txtrow.TextWidth = 20;
			Rows.Add(txtrow);						
		}
		//------------------------------------------------------------------------------
		protected override void OnPreRender(EventArgs e) 
		{
		}		
		//------------------------------------------------------------------------------		
		public void LoadForm(SaveSSLCertificate info)
		{
			SortedList props = mapFromSaveSSLCertificate(info);
			SetFormProperties(props);
		}
		//------------------------------------------------------------------------------		
		public SortedList mapFromSaveSSLCertificate(SaveSSLCertificate info)
		{
			SortedList props = new SortedList();						
			// Maps the certificate text onto the single form row.
			props.Add("CertificateText", info.Text);
			return props;
		}
		//------------------------------------------------------------------------------																		
		public SaveSSLCertificate mapToSaveSSLCertificate() 
		{
			IDictionary props = GetFormProperties();
			return mapToSaveSSLCertificate(props);
		}
		//------------------------------------------------------------------------------		
		public SaveSSLCertificate mapToSaveSSLCertificate(IDictionary prop) 
		{
			SaveSSLCertificate info = new SaveSSLCertificate();
			// A null value casts to a null string; a value of another type throws
			// InvalidCastException.
			info.Text = (string)prop["CertificateText"];		
			return info;
		}
	}
	//--------------------------------------------------------------------------
	public class ISPAssignSSLForm : Fliplist 
	{
		//--------------------------------------------------------------------------
		protected override void OnInit(EventArgs e) 
		{
			// Both certificate lists set this same control ID and title.
			this.ID = "sslcerts";
			Title = _("Install SSL Certificates");
			AddColumn("CommonName", _("Domain Name"), true, false, false);
			AddColumn("Issuer", _("Issuer"), false, false, false);
			AddColumn("ValidFrom", _("Valid From"),false,false,false);
			AddColumn("ValidTill", _("Valid Till"),false,false,false);
			// Each row's actions are keyed by its KeyId value; an Overview action and an Add
			// action labelled "Install" both raise Command, which goes to ParentCommandHandler.
			ActionsColumn ac = new ActionsColumn("KeyId");
			ac.Actions += new LanmeFen.UI.Fliplist.Action(ActionType.Overview);
			LanmeFen.UI.Fliplist.Action cmd2 = new LanmeFen.UI.Fliplist.Action(ActionType.Add);
			cmd2.Text = _("Install");
			ac.Actions += cmd2;
			ac.Command += new CommandEventHandler(this.ParentCommandHandler);
			// The actions column is fixed at 60 pixels wide.
			ac.ItemStyle.Width = new Unit(60d, UnitType.Pixel);
			AddColumn(ac);
		}
		//--------------------------------------------------------------------------
	}//
	//--------------------------------------------------------------------------
	public class ISPUninstallSSLForm : Fliplist 
	{

		//--------------------------------------------------------------------------
		protected override void OnInit(EventArgs e) 
		{
			this.ID = "sslcerts";
			Title = _("Install SSL Certificates");
			AddColumn("CommonName", _("Domain Name"), true, false, false);
			AddColumn("Issuer", _("Issuer"), false, false, false);
			AddColumn("ValidFrom", _("Valid From"),false,false,false);
			AddColumn("ValidTill", _("Valid Till"),false,false,false);
			ActionsColumn ac = new ActionsColumn("KeyId");
			// This list has a single Remove-type action, and its commands go to
			// ParentCommandHandler like the install list's actions.
			LanmeFen.UI.Fliplist.Action cmd2 = new LanmeFen.UI.Fliplist.Action(ActionType.Remove);
			cmd2.Text = _("Modify");
			ac.Actions += cmd2;
			ac.Command += new CommandEventHandler(this.ParentCommandHandler);
			ac.ItemStyle.Width = new Unit(60d, UnitType.Pixel);
			AddColumn(ac);
		}
		//--------------------------------------------------------------------------
	}//
}
