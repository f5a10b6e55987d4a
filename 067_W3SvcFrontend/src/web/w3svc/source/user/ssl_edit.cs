/*
 * Holds two certificate forms. SSLViewForm shows the certificate's subject, issuer and validity
 * from CertProps, plus a RequiresSSL checkbox. In Show mode it is read-only with no buttons;
 * otherwise the checkbox is editable and revoke, save and cancel buttons are added. Without
 * CertProps it shows only a subtitle. LoadForm copies the values into the form, and mapToCertProps
 * reads the checkbox back. SaveSSLForm offers a text area for certificate text and maps it to and
 * from SaveSSLCertificate.
 */
namespace Minonex.Services.w3svc
{
	using System;
	using System.Collections;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.Resources;

	using Microsoft.Win32;
	using System.Net.Sockets;
	using System.DirectoryServices;
	using Minonex.WVH;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using LanmeFen;
	using Minonex.CP.Lib;
	using LanmeFen.ApplicationObject;
	
	public class SSLViewForm: LanmeFen.UI.FormTable.FormTable
	{
		/// <summary>
		/// CertProps and RequiresSSL must be set before OnInit and LoadForm run, because both read
		/// them. If CertProps is null, the form shows only a subtitle.
		/// </summary>
		public W3SVCSSLCertificate CertProps = null;
        public bool RequiresSSL = false;

		public W3SVCSSLCertificate mapToCertProps()
		{
			// Only RequiresSSL is read back, so the returned object's other fields keep their
			// defaults.
			IDictionary prop = GetFormProperties();
			
			W3SVCSSLCertificate Cp = new W3SVCSSLCertificate();

			if (Cp != null)
			{
				// The unboxing cast throws if the RequiresSSL entry is missing or is not a bool.
				Cp.RequiresSSL = (bool) prop["RequiresSSL"];
				return Cp;
			}
			return null;
		}

		protected override void OnInit(System.EventArgs e)
        	{
			// The row names used here are the same keys that LoadForm fills.
			if (CertProps != null)
			{
				TextBoxRow TR1 = new TextBoxRow("Country", @_("MSGID_WVH_31C406F3")); //Country Name (two letter code)
		                TR1.EditStyle = FormTableRowStyle.Show;
                	Rows.Add(TR1);

                TextBoxRow TR2 = new TextBoxRow("State", @_("MSGID_WVH_22B27D32")); //State or Province Name (full name)
		                TR2.EditStyle = FormTableRowStyle.Show;
                	Rows.Add(TR2);
		                TextBoxRow TR3 = new TextBoxRow("City", @_("MSGID_WVH_155F8526"));    //Locality Name (eg, city)
		                TR3.EditStyle = FormTableRowStyle.Show;
                	Rows.Add(TR3);
		                TextBoxRow TR4 = new TextBoxRow("Company", @_("MSGID_WVH_296761D9"));     //Org Name (eg, company)
		                TR4.EditStyle = FormTableRowStyle.Show;
                	Rows.Add(TR4);
		                TextBoxRow TR5 = new TextBoxRow("Organization", @_("MSGID_WVH_8D9E867"));     //Org Unit (eg, company)
		                TR5.EditStyle = FormTableRowStyle.Show;
                	Rows.Add(TR5);
		                TextBoxRow TR6 = new TextBoxRow("CommonName", @_("MSGID_WVH_27CCAB41"));    //FQDN
		                TR6.EditStyle = FormTableRowStyle.Show;
                	Rows.Add(TR6);
		                TextBoxRow TR7 = new TextBoxRow("Email", @_("MSGID_WVH_123ADB7F"));
		                TR7.EditStyle = FormTableRowStyle.Show;
                	Rows.Add(TR7);
		                TextBoxRow TR8 = new TextBoxRow("Issuer", @_("MSGID_WVH_25984998"));
		                TR8.EditStyle = FormTableRowStyle.Show;
                	Rows.Add(TR8);
		                TextBoxRow TR9 = new TextBoxRow("ValidFrom", @_("MSGID_WVH_20CEAABF"));
		                TR9.EditStyle = FormTableRowStyle.Show;
                	Rows.Add(TR9);
		                TextBoxRow TR10 = new TextBoxRow("ValidTill", @_("MSGID_WVH_11148F3A"));
		                TR10.EditStyle = FormTableRowStyle.Show;
                	Rows.Add(TR10);
		               
				// The same RequiresSSL row is added in both branches; only its edit style and the
				// buttons differ.
				if ( Mode == FormTableMode.Show )
				{
					CheckBoxRow CBR = new CheckBoxRow("RequiresSSL", @_("MSGID_WVH_1393E995"));
                    	CBR.EditStyle = FormTableRowStyle.Show;
                    	Rows.Add(CBR);			
					HasButtons = false;
				}
				else
				{
					CheckBoxRow CBR = new CheckBoxRow("RequiresSSL", @_("MSGID_WVH_1393E995"));
                    	CBR.EditStyle = FormTableRowStyle.Default;
                    	Rows.Add(CBR);			

					System.Web.UI.WebControls.Button button = AddButton("remove", @_("MSGID_WVH_1D7EB2A1"), false); // Revoke
					// The browser confirm dialog returns false from onclick when the user
					// declines, which stops the revoke postback.
					button.Attributes.Add("onclick", "if(confirm('You are about to revoke SSL certificate. Do you want to continue?')){}else{return false}");
					AddButton("save", @_("MSGID_WVH_3488C37D"), false); // Save
				}
			}
			else
			{
				Rows.Add(new SubtitleRow(@_("MSGID_WVH_148FD5CF")));
				HasButtons = false;
			}
			// Cancel is added in every mode except Show, including the case with no CertProps.
			if ( Mode != FormTableMode.Show )
			{
				AddButton("cancel", @_("MSGID_WVH_32BFF32D"), false); // Cancel
			}
		}

		public void LoadForm()
		{
			if (CertProps != null)
			{
				SortedList Props = new SortedList();

            	// SortedList.Add throws on a duplicate key, so each field name must appear only
            	// once in this list.
            	Props.Add("Country", CertProps.CountryCode);
				Props.Add("State", CertProps.State);
            	Props.Add("City", CertProps.City);
            	Props.Add("Email", CertProps.Email);
				Props.Add("Company", CertProps.Company);
				Props.Add("Organization", CertProps.Organization);
				Props.Add("CommonName", CertProps.CommonName);
            	Props.Add("Issuer", CertProps.Issuer);
				Props.Add("ValidFrom", CertProps.ValidFrom);
				Props.Add("ValidTill", CertProps.ValidTill);
				// RequiresSSL comes from this form's own field, not from CertProps.
				Props.Add("RequiresSSL", RequiresSSL);

				SetFormProperties(Props);
			}
		}
	}

	//SaveSSLForm
	public class SaveSSLForm: LanmeFen.UI.FormTable.FormTable
	{
		/// <summary>
		/// Builds a subtitle and a text area named CertificateText, the key that
		/// mapToSaveSSLCertificate reads back.
		/// </summary>
		protected override void OnInit(System.EventArgs e)
        {
            Rows.Add(new SubtitleRow(@_("MSGID_WVH_18727CDA")));
            TextAreaRow TR = new TextAreaRow("CertificateText",  @_("MSGID_WVH_1ACD84E1"));
            TR.Rows = 20;
            TR.TextWidth = 20;
            Rows.Add(TR);

		}

		public void LoadForm(SaveSSLCertificate info)
		{
		     SortedList S_List = mapFromSaveSSLCertificate(info);
            SetFormProperties(S_List);
		}

		/// <summary>
		/// Puts info.Text under the key "Text". A null info throws NullReferenceException.
		/// </summary>
		public SortedList mapFromSaveSSLCertificate(SaveSSLCertificate info)
		{
		    SortedList S_List = new SortedList();
		    S_List.Add("Text", info.Text);
		    return S_List;
		}

		/// <summary>
		/// Reads the current form values and converts them with the overload below.
		/// </summary>
		public SaveSSLCertificate mapToSaveSSLCertificate()
		{
		     IDictionary S_Dict = GetFormProperties();
		return mapToSaveSSLCertificate(S_Dict);
		}

		public SaveSSLCertificate mapToSaveSSLCertificate(IDictionary prop)
		{
				SaveSSLCertificate SSSSLC = new SaveSSLCertificate();

		        	// The text comes from the CertificateText entry. A null entry leaves Text
		        	// null, and a non-string value makes the cast throw.
		        	SSSSLC.Text =  (string) prop["CertificateText"];

					return SSSSLC ;
        }
	}
	//SaveSSLForm Ends
}
