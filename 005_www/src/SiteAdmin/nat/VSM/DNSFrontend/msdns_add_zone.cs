using System;

namespace Minonex.Services.DNS // DO NOT CHANGE OR DELETE.  Required to link into associated aspx.
{
    /// <summary>
    /// This is the class definition for forms that allow org admin allow
    /// to add a zone.
    /// </summary>
    public class msdns_add_zone : DNSOrgAdminPage
    {
		
	private DNSZoneForm m_DNSZoneForm;
		
	/// <summary>
	/// Handle's event when the page loads.
	/// </summary>
	private void Page_Load(object sender, System.EventArgs e)
	{
	    if (!Page.IsPostBack)
	    {
		EnsureChildControls();
		m_DNSZoneForm.LoadForm();
	    }
	}
		
	/// <summary>
	/// Hanldes's form actions
	/// </summary>
	///
	private void Form_Action_Handler(object sender, 
					 System.Web.UI.WebControls.CommandEventArgs e)
	{
	    switch (e.CommandName)
	    {
	    case "cancel":
		Response.Redirect("list_zones.aspx");
		break;
				
	    case "add":
		if ( ! Page.IsValid )
		{
		    break;
		}
				
		// Add the dns zone.
		// ------------------------------------
		try
		{
		    AddDNSZone();
		}
		catch (Exception currentException)
		{
		    // Set the user visible error message.
		    // ------------------------------------
		    
		    // An error caused the zone not to be created
		    // We will print out the message to the user.
		    SetErrorMessage(String.Format(_("MSGID_DNS_26158CE5"),
 						  LanmeFen.UI.I18N.Helper.GetLocalizedMessage(currentException)));
					
		    break;
		}
				
		// Go back to the zone list.
		// ------------------------------------
		Response.Redirect("list_zones.aspx");
				
		break;
		
	    }
	}
		
	/// <summary>
	/// Purpose:
	/// This function will build a DNS Zone Dictionary and send it to
	/// the XML interface to add the zone.
	/// </summary>
	private void AddDNSZone()
	{
	    LanmeFen.WVH.EDictionary DNSZoneDict = m_DNSZoneForm.mapToZoneDict();
	    string errormessage = null;

	    if ((DNSGeneraicValidator.ZoneNameValidate((string)DNSZoneDict["ZoneName"], out errormessage)) == false)
	    {
		throw new Minonex.WVH.DNSGenericException(string.Format(_("MSGID_651"), errormessage));
	    }
	    VSCBackend.AddZone(DNSZoneDict, false);
	}
		
	/// <summary>
	/// Creates the form for adding a zone.
	/// </summary>
	public override void RenderForm()
	{
		
	    // Set out transparency (next/previous) toolbar.
	    SetDiveInToolbar(new DnsZoneSingularToolbar(null));
	    LanmeFen.UI.Html html = new LanmeFen.UI.Html();
		
	    // Create our new zone edit form.
	    // ------------------------------------
	    m_DNSZoneForm = new DNSZoneForm(VSCBackend.Config.AllowSubdomainsOnly);

	    int numberOfzones_exist = VSCBackend.Config.UsedNumDNSZones;
	    int numberOfzones_total = VSCBackend.Config.NumDNSZones;
	    if (numberOfzones_exist >= numberOfzones_total)
	    {
		m_DNSZoneForm.Title = String.Format(_("MSGID_DNS_DEC2BE6"), numberOfzones_exist.ToString());
	    }
	    else
	    {
		m_DNSZoneForm.Title = String.Format(_("MSGID_DNS_8F4EA8A"),
						    numberOfzones_exist.ToString(),
						    numberOfzones_total.ToString());
	    }
	    m_DNSZoneForm.ZoneName = VSCBackend.Config.ParentDomain;	   

	    // Set the help ID
	    this.HelpId = "add_zone";
		
	    // Set this DNSEditForm to create mode.
	    m_DNSZoneForm.Mode = LanmeFen.UI.FormTable.FormTableMode.AddMode;
	    m_DNSZoneForm.Command += new System.Web.UI.WebControls.CommandEventHandler(Form_Action_Handler);
		
	    html += m_DNSZoneForm;
		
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
	    this.ID = "msdns_edit_zone";
	    this.Load += new System.EventHandler(this.Page_Load);
	}
	#endregion
	

    } ;  // End of form class.
	
}
