/*
 * Page that adds an A, CNAME, MX or NS record to the forward zone held in the SelectedZone session
 * value. The record type comes from the type query-string parameter. RenderForm uses it to choose
 * the title and help id and to set the form's RecordType, and AddDNSRecord uses that RecordType to
 * decide which form fields make up the record. On add, the record goes to the virtual-service
 * backend and the page returns to the zone's list. An exception instead keeps the user here with a
 * localized error.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Minonex.CP;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.Collections.ServiceFrontend;
using ErrorHandler = LanmeFen.UI.ErrorHandler;
using LanmeFen.UI.I18N;

namespace Minonex.Services.DNS
{
	public class msdns_add_record : DNSOrgAdminPage
	{
		private DNSRecordForm m_DNSRecordForm;
		/// <summary>
		/// Throws with a localized message when the session holds no zone, or holds a null or empty
		/// one.
		/// </summary>
		private string GetSelectedZone()
		{
			string zone = null;
			try
			{
				zone = (string)Context.Session["SelectedZone"];
			}
			catch (Exception)
			{
				zone=null;
			}
			if (null!=zone && ""!=zone)
				return zone;
			else
				throw new Exception(_("MSGID_DNS_13A866CA"));
		}
		private string dnsType;
		
		/////////////////////////////////////////////////////////////////////////////////
		// AspNet form boilerplate methods
		//

		private void Page_Load(object sender, System.EventArgs e)
		{
			dnsType = Context.Request.QueryString["type"];
			if (!this.Page.IsPostBack)
			{
				this.EnsureChildControls();
				m_DNSRecordForm.LoadForm();
			}
		}
		
		private void Form_Action_Handler(object sender, System.Web.UI.WebControls.CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "cancel":
						Response.Redirect("list.aspx?ZoneName="+GetSelectedZone());
						return;

				case "add":
					if(Page.IsValid)
					{
						try
						{
							AddDNSRecord();
						}
						catch (Exception ex)
						{
							SetErrorMessage(String.Format(_("MSGID_DNS_218C30ED"), LanmeFen.UI.I18N.Helper.GetLocalizedMessage(ex)));
							// Returning here skips the redirect below, so the error stays on
							// screen.
							return;
						}
						Response.Redirect("list.aspx?ZoneName="+GetSelectedZone());
					} // end if
					return;
			} // end switch
		}

		private void AddDNSRecord()
		{
			m_DNSRecordForm.mapToDNSRecord();
			IDictionary FormProps = m_DNSRecordForm.GetFormProperties();
			EDictionary InputRecord = new EDictionary();
			String OwnerName = ((String)FormProps["Host"]).Trim();
			// The host is trimmed, and if it is not empty it must pass RecordNameValidate; the
			// validator's reason text becomes the thrown error.
			if (""!=OwnerName)
			{
				String reason = null;
				if (!DNSGeneraicValidator.RecordNameValidate(OwnerName, out reason))
					throw new DNSGenericException(reason);
			}

			if(m_DNSRecordForm.RecordType.Equals("A"))
			{
				if (OwnerName == "")
					InputRecord.Add("OwnerName", GetSelectedZone());
				else
					InputRecord.Add("OwnerName", OwnerName + "." + GetSelectedZone());
				// Only these two exact strings are refused here.
				if(((string) FormProps["IPAddr"]) == "0.0.0.0" || ((string) FormProps["IPAddr"]) == "255.255.255.255")
					throw new Exception("IPs 0.0.0.0 and 255.255.255.255 are reserved.");
				InputRecord.Add("Data", (string)FormProps["IPAddr"]);
				// UpdateReverse is passed on only when the form supplied it.
				if(FormProps.Contains("UpdateReverse")) 
				{
					InputRecord.Add("UpdateReverse", (bool) FormProps["UpdateReverse"]);
				}
				
			}
			else if(m_DNSRecordForm.RecordType.Equals("CNAME"))
			{
				if (OwnerName == "")
					InputRecord.Add("OwnerName", GetSelectedZone());
				else
					InputRecord.Add("OwnerName", OwnerName + "." + GetSelectedZone());
				InputRecord.Add("Data", ((string) FormProps["Alias"]));
			}
			else if(m_DNSRecordForm.RecordType.Equals("MX"))
			{
				if (OwnerName == "")
					InputRecord.Add("OwnerName", GetSelectedZone());
				else
					InputRecord.Add("OwnerName", OwnerName + "." + GetSelectedZone());
				InputRecord.Add("Data", ((string) FormProps["MailDomain"]));
				// A non-numeric value makes Convert throw, and the handler shows that as the
				// error. Values above 65535 are cut to 65535, so 70000 is stored as 65535.
				int DeliveryPrecedence = Convert.ToInt32(FormProps["DeliveryPrecedence"]);
				if(DeliveryPrecedence > 65535)
					InputRecord.Add("Preference", 65535);
				else
					InputRecord.Add("Preference", DeliveryPrecedence);
			}
			else if(m_DNSRecordForm.RecordType.Equals("NS"))
			{
				if (OwnerName == "")
					InputRecord.Add("OwnerName", GetSelectedZone());
				else
					InputRecord.Add("OwnerName", OwnerName + "." + GetSelectedZone());
				InputRecord.Add("Data", ((string) FormProps["NameServerZone"]));
			}
      
			InputRecord["OwnerName"] = ((String)InputRecord["OwnerName"]).ToLower();
			InputRecord.Add("ContainerName", GetSelectedZone());
			InputRecord.Add("Type", m_DNSRecordForm.RecordType);
			VSCBackend.AddDNSRecord(GetSelectedZone(), InputRecord);
		}
	
		public override void RenderForm()
		{
			SetDiveInToolbar(new DnsSingularToolbar(GetSelectedZone()));
			// Create an instance of the form class, set up session variables, 
			// etc
			Html PageHtml = new Html();
			m_DNSRecordForm = new DNSRecordForm();
			String formTitle = null;
			// A type outside these four leaves the title null and HelpId unchanged.
			switch (Context.Request.QueryString["type"])
			{
				case "A":
					formTitle = String.Format(_("MSGID_DNS_171F0547"), GetSelectedZone());
					HelpId="add_A_record";
					break;
				case "NS":
					formTitle = String.Format(_("MSGID_DNS_3842E753"), GetSelectedZone());
					HelpId="add_NS_record";
					break;
				case "MX":
					formTitle = String.Format(_("MSGID_DNS_104987FA"), GetSelectedZone());
					HelpId="add_MX_record";
					break;
				case "CNAME":
					formTitle = String.Format(_("MSGID_DNS_16AECBD7"), GetSelectedZone());
					HelpId="add_CNAME_record";
					break;
			} // end switch
				
			m_DNSRecordForm.Title = formTitle;
			// This value decides which branch AddDNSRecord takes.
			m_DNSRecordForm.RecordType = Context.Request.QueryString["type"];
			m_DNSRecordForm.ZoneName = GetSelectedZone();
			m_DNSRecordForm.Mode = FormTableMode.ADD;
			// The form's allowReverse flag follows Config.AllowReverseZone, read through
			// VSCBackend.
			m_DNSRecordForm.allowReverse = VSCBackend.Config.AllowReverseZone;
			m_DNSRecordForm.Command += new System.Web.UI.WebControls.CommandEventHandler(this.Form_Action_Handler);
			PageHtml += m_DNSRecordForm;
			// Set the contents of the body tag (minus the <body></body> tags)
			// to the HTML output buffer of PageHtml;
			SetHtml(PageHtml);
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.ID="msdns_edit_record";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}	
} // namespace Minonex.Services.DNS
