using System;
using System.Collections;

using LanmeFen.UI;
using LanmeFen.WVH;

namespace Minonex.Services.DNS // DO NOT CHANGE OR DELETE.  Required to link into associated aspx.
{
    /// <summary>
    /// This is the class definition for forms that allow org admin allows
    /// you to edit a record in our zone.
    /// </summary>
    public class msdns_edit_record : DNSOrgAdminPage
    {
	private DNSRecordForm m_DNSRecordForm;
		
	private string dnsHost;
	private string dnsType;
	private string dnsData;

	private string GetSelectedZone()
	{
	    string zonename = null;
	    try
	    {
		zonename = (string)Context.Session["SelectedZone"];
	    }
	    catch (Exception)
	    {
		zonename = null;
	    }
			
	    if ((null != zonename) && ("" != zonename))
	    {
		return zonename;
	    }
			
	    throw new Exception("Unknown Zone Name");
	}
		
		
	/// <summary>
	/// Handle's event when the page loads.
	/// </summary>
	private void Page_Load(object sender, System.EventArgs e)
	{
	    // Check and see if we have any session values that need to
	    // use to populate the form.
	    // ------------------------------------
	    EDictionary DNSRecord = null;
	    dnsHost  = (string)Session["DNSHost"];
	    dnsType  = (string)Session["DNSRecordType"];
	    dnsData  = (string)Session["DNSData"];
		
	    if (!Page.IsPostBack)
	    {
		EnsureChildControls();
				
		DNS_Type_Record dnstyperecord = null;
		try
		{
		    switch (dnsType)
		    {
		    case "A" :
			dnstyperecord = new DNS_A_Record();
			break;
					
		    case "NS": 
			dnstyperecord =  new DNS_NS_Record();
			break;
					
		    case "CNAME":
			dnstyperecord = new DNS_CNAME_Record();
			break;
					
		    case "MX":
			string[] sep = dnsData.Split('[', ']', ' ');
			dnsData = " " + sep[1] + " " + sep[3];
			dnstyperecord = new DNS_MX_Record();
			break;
					
		    default :
			dnstyperecord = new DNS_Type_Record();
			break;
		    }
		    DNSRecord = VSCBackend.GetDNSRecord(dnsHost, dnsType, dnsData, GetSelectedZone());
		    if (DNSRecord != null)
		    {
			EDictionary.EDictionary2Class(DNSRecord, dnstyperecord);
		    }
		}
		catch (Exception currentException)
		{		    
		    // Handle no records.
		    String  Message = String.Format(_("MSGID_DNS_9ECA5E"),
						    currentException.Message);
		    ErrorHandler errorHandler = new ErrorHandler(Severity.Error, Message,
							 currentException);
		    
		    // Set a visible error message.
		    SetErrorMessage(String.Format(_("MSGID_DNS_9ECA5E"),
						   LanmeFen.UI.I18N.Helper.GetLocalizedMessage(currentException)));

		    // Redirect back to the record list.
		    Response.Redirect("list.aspx?ZoneName=" + GetSelectedZone());
				
		}

		m_DNSRecordForm.LoadForm(dnstyperecord);
	    }
	}
		
	/// <summary>
	/// Hanldes's form actions
	/// </summary>
	private void Form_Action_Handler(object sender, System.Web.UI.WebControls.CommandEventArgs e)
	{
	    switch (e.CommandName)
	    {
	    case "cancel":
		Response.Redirect("list.aspx?ZoneName=" + GetSelectedZone());
		break;
	    case "save":
		if ( ! Page.IsValid ) 
		{
		    break;
		}

		// Edit the dns record.
		// ------------------------------------
		try
		{
		    SetDNSRecord();
		}
		catch (Exception currentException)
		{
		    String message = _("MSGID_DNS_CEFC877");
		    ErrorHandler errorHandler = new ErrorHandler(Severity.Error,
								 message, currentException);
		    // an error caused the record not to be modified
		    // we will print out the message to the user
		    SetErrorMessage(String.Format(_("MSGID_DNS_7613016"),
						  LanmeFen.UI.I18N.Helper.GetLocalizedMessage(currentException)));
					
		    break;
		}
				
		// Go back to the zone list.
		// ------------------------------------
		Context.Response.Redirect("list.aspx?ZoneName=" + GetSelectedZone());
		break;
	    }
	}
		
	/// <summary>
	// Purpose:
	// This function will build a DNS Record struct and send it to
	// the XML interface to set the record.
	/// </summary>
	private void SetDNSRecord()
	{
	    EDictionary DNSNewRecordDict= new EDictionary();
	    EDictionary DNSOldRecordDict= new EDictionary();
	    IDictionary idictionary = null;

	    // Save the form fields into some variables.
	    // ------------------------------------
	    m_DNSRecordForm.mapToDNSRecord();
	    dnsData  = (string)Context.Session["DNSData"];
	    dnsHost = (string)Context.Session["DNSHost"];		
	    dnsType = (string)Context.Session["DNSRecordType"];		
	    if ("MX" == (string)Context.Session["DNSRecordType"])
	    {
		String[] sep = dnsData.Split('[', ']', ' ');
		dnsData = " "+sep[1]+" "+sep[3];
	    }
	    // This is a switch statement to fill the dnsrecord member
	    // variables based on the record tpye
	    // ------------------------------------
	    idictionary = m_DNSRecordForm.GetFormProperties();

	    DNSNewRecordDict = new EDictionary();
	    DNSOldRecordDict = new EDictionary();
			
	    string hostValue = ((string)idictionary["Host"]).Trim();

	    if ("" != hostValue)
	    {
		string errormessage = null;
		if ((DNSGeneraicValidator.RecordNameValidate(hostValue, out errormessage)) == false)
		{
		    throw new Minonex.WVH.DNSGenericException(string.Format(_("MSGID_651"), errormessage));
		}
	    }

	    if (m_DNSRecordForm.RecordType.Equals("A"))
	    {
		if (hostValue == "")
		    DNSNewRecordDict.Add("OwnerName", GetSelectedZone());
		else
		    DNSNewRecordDict.Add("OwnerName", hostValue + "." + GetSelectedZone());
					
		DNSNewRecordDict.Add("Data", ((string) idictionary["IPAddr"]).Trim());

		if (idictionary.Contains("UpdateReverse") == true)
		{		    
		    DNSNewRecordDict.Add("UpdateReverse",
					 (bool) idictionary["UpdateReverse"]);
		}
	    }
	    else if (m_DNSRecordForm.RecordType.Equals("CNAME"))
	    {
		if (hostValue == "")
		    DNSNewRecordDict.Add("OwnerName", GetSelectedZone());
		else
		    DNSNewRecordDict.Add("OwnerName", hostValue + "." + GetSelectedZone());

		DNSNewRecordDict.Add("Data", ((string) idictionary["Alias"]).Trim());
	    }
	    else if (m_DNSRecordForm.RecordType.Equals("MX"))
	    {
		if (hostValue == "")
		    DNSNewRecordDict.Add("OwnerName", GetSelectedZone());
		else
		    DNSNewRecordDict.Add("OwnerName", hostValue + "." + GetSelectedZone());
		DNSNewRecordDict.Add("Data", ((string) idictionary["MailDomain"]).Trim());
				
		int pre_val = Convert.ToInt32(idictionary["DeliveryPrecedence"]);
				
		if (pre_val > 65535)
		    DNSNewRecordDict.Add("Preference", 65535);
		else
		    DNSNewRecordDict.Add("Preference", pre_val);
	    }
	    else if (m_DNSRecordForm.RecordType.Equals("NS"))
	    {
		if (hostValue == "")
		    DNSNewRecordDict.Add("OwnerName", GetSelectedZone());
		else
		    DNSNewRecordDict.Add("OwnerName", hostValue + "." + GetSelectedZone());
		DNSNewRecordDict.Add("Data", ((string) idictionary["NameServerZone"]).Trim());
	    }

	    DNSNewRecordDict.Add("ContainerName", GetSelectedZone());
	    DNSNewRecordDict.Add("Type", m_DNSRecordForm.RecordType);
	    
	    DNSOldRecordDict.Add("OwnerName", dnsHost);
	    DNSOldRecordDict.Add("Type", dnsType);
	    DNSOldRecordDict.Add("Data", dnsData);
	    DNSOldRecordDict.Add("ContainerName", GetSelectedZone());
	    
	    VSCBackend.ModifyDNSRecord(GetSelectedZone(), DNSOldRecordDict, DNSNewRecordDict);
	}
		
	/// <summary>
	/// Creates the form for editing a DNS record.
	/// </summary>
	public override void RenderForm()
	{
	    // Set out transparency (next/previous) toolbar.
	    SetDiveInToolbar(new DnsSingularToolbar(GetSelectedZone()));
	    LanmeFen.UI.Html html = new LanmeFen.UI.Html();

	    // Create new DNSRecord Edit form.
	    // ------------------------------------
	    m_DNSRecordForm = new DNSRecordForm();

	    // Set the title.
	    string formTitle = null;
	    switch ( (string) Session["DNSRecordType"])
	    {
	    case "A":
		formTitle = String.Format(_("MSGID_DNS_31F1324"), GetSelectedZone());
		break;
	    case "NS" :
		formTitle = String.Format(_("MSGID_DNS_10375ED0"), GetSelectedZone());
		break;
	    case "MX" :
		formTitle = String.Format(_("MSGID_DNS_2716986C"), GetSelectedZone());
		break;
	    case "CNAME":
		formTitle = String.Format(_("MSGID_DNS_25FFAA0F"), GetSelectedZone());
		break;

	    }
		
	    // set the help ID
	    this.HelpId = "edit_record";
	    // Set the record type and edit mode.
	    m_DNSRecordForm.Title = formTitle;
	    m_DNSRecordForm.RecordType = (string) Session["DNSRecordType"];
	    m_DNSRecordForm.ZoneName = GetSelectedZone();
	    m_DNSRecordForm.Mode = LanmeFen.UI.FormTable.FormTableMode.Edit;
	    m_DNSRecordForm.allowReverse = VSCBackend.Config.AllowReverseZone;
	    m_DNSRecordForm.Command += new System.Web.UI.WebControls.CommandEventHandler(Form_Action_Handler);
		
	    html += m_DNSRecordForm;
		
	    // Render form in the page.
	    // ------------------------------------	    
	    SetHtml(html);
	}
	
	#region Web Form Designer generated code
	/// <summary>
	/// Raises the <see cref="Page.Init"/> event.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected override void OnInit(EventArgs e)
	{
	    // CODEGEN: This call is required by the ASP.NET Web Form Designer.
	    InitializeComponent();
	    base.OnInit(e);
	}
		
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{    
	    this.ID = "msdns_edit_record";
	    this.Load += new System.EventHandler(this.Page_Load);
	}
	#endregion
	

    } ;  // End of form class.
		
}
