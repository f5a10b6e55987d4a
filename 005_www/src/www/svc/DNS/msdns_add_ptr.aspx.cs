/*
 * Page that adds a PTR record to the reverse zone named by the SelectedZone session value.
 * RenderForm builds the DNSPtrForm and wires its Command event to Form_Action_Handler, and
 * Page_Load fills the form only on the first request. On add, AddDNSPtr checks the form input,
 * builds an EDictionary record and hands it to the backend, and the page then returns to that
 * zone's revlist. Any exception instead becomes a localized error shown on this page.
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
	public class msdns_add_ptr : DNSISPAdminPage
	{
		private DNSPtrForm m_DNSPtrForm;
		/// <summary>
		/// Reads the zone from session. A failed read, a null value or an empty value each ends in
		/// an exception with a localized message, so no step below runs without a chosen zone.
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
			dnsType = "PTR";
			if (!this.Page.IsPostBack)
			{
				this.EnsureChildControls();
				m_DNSPtrForm.LoadForm();
			}
		}
		
		private void Form_Action_Handler(object sender, System.Web.UI.WebControls.CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "cancel":
						Response.Redirect("revlist.aspx?RevZoneName=" + GetSelectedZone());
						return;

				case "add":
					if(Page.IsValid)
					{
						try
						{
							AddDNSPtr();
							Response.Redirect("revlist.aspx?RevZoneName=" + GetSelectedZone());
							return;
						}
						catch (Exception ex)
						{
							string error_msg = _("MSGID_DNS_3480D8E");
							ErrorHandler MyError = new ErrorHandler(LanmeFen.UI.Severity.INTERNAL_ERROR,
										error_msg, ex);
							SetErrorMessage(string.Format(_("MSGID_DNS_7FB525C"), LanmeFen.UI.I18N.Helper.GetLocalizedMessage(ex)));
						}
					} // end if
					return;
			} // end switch
		}

		private void AddDNSPtr()
		{
			m_DNSPtrForm.mapToDNSRecord();
			IDictionary FormProps = m_DNSPtrForm.GetFormProperties();
			EDictionary InputRecord = new EDictionary();

			String name = ((String)FormProps["Host"]).Trim();
			// Only a non-empty host is checked; an empty one is still stored as the record's owner
			// name.
			if (""!=name)
			{
				String reason = null;
				if (!DNSGeneraicValidator.ZoneNameValidate(name, out reason))
					throw new DNSGenericException(
						String.Format(_("MSGID_651"), 
						reason));
			}

			if(!isValidIPAddress(((String)FormProps["IPAddr"])))
			{
				throw new DNSGenericException("Invalid IP Address");
			}
			// The record data is the entered address part placed in front of the zone without its
			// suffix. Zone 1.168.192.in-addr.arpa becomes 1.168.192 once the space left by Replace
			// is trimmed, so IPAddr 5 gives 5.1.168.192.
			string name1=GetSelectedZone();
			name1=name1.Replace(".in-addr.arpa", " ");
			name1=name1.Trim();
			string OwnerName=( (String)FormProps["IPAddr"]) + "." + name1;
			if(!OwnerName.EndsWith(name1))
			{
				throw new DNSGenericException(_("MSGID_DNS_14E0DC39"));
			}
      
			InputRecord.Add("OwnerName", name);
			InputRecord.Add("Data", OwnerName);
			InputRecord["OwnerName"] = ((String)InputRecord["OwnerName"]).ToLower();
			InputRecord.Add("ContainerName", GetSelectedZone());
			InputRecord.Add("Type", "PTR");
			// The selected zone goes into the record as ContainerName and is also passed as the
			// backend call's site argument.
			SCIBackend.AddDNSPtr(GetSelectedZone(), InputRecord);
		}
	
		/// <summary>
		/// m_DNSPtrForm is assigned only here, and both Page_Load and AddDNSPtr use it.
		/// </summary>
		public override void RenderForm()
		{
			SetDiveInToolbar(new DnsRevSingularToolbar(GetSelectedZone()));
			// Create an instance of the form class, set up session variables, 
			// etc
			Html PageHtml = new Html();
			m_DNSPtrForm = new DNSPtrForm();
			String formTitle = null;
			formTitle = String.Format(_("MSGID_DNS_3A0C2ED9"), GetSelectedZone());
			HelpId="wvh_dns_add_reverse_pointer";
				
			m_DNSPtrForm.Title = formTitle;
			m_DNSPtrForm.RecordType = "PTR";
			m_DNSPtrForm.ZoneName = GetSelectedZone();
			m_DNSPtrForm.Mode = FormTableMode.ADD;
			m_DNSPtrForm.Command += new System.Web.UI.WebControls.CommandEventHandler(this.Form_Action_Handler);
			PageHtml += m_DNSPtrForm;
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
			this.ID="msdns_edit_ptr";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Splits on dots and returns false as soon as a part does not parse as an int or lies
		/// outside 0 to 255. An empty part, as in 1..2, also fails to parse. For example, 10.300
		/// fails, while the single part 5 passes.
		/// </summary>
		public bool isValidIPAddress(string ipaddress)
		{
			string[] strParts = ipaddress.Split(new char[] {'.'});
			short sStatus=0;
			int num;
			foreach (string element in strParts) 
			{
				try
				{
					num=Convert.ToInt32(element);
				}
				catch(Exception)
				{
					sStatus=-1;
					break;
				}
				if(num>255 || num <0)
				{
					sStatus=1;
					break;
				}
			}
			if(sStatus==0)
			{
				return true;
			}
			return false;
		}
	}	
} // namespace Minonex.Services.DNS
