using System;

using LanmeFen.UI;
using LanmeFen.WVH;

namespace Minonex.Services.DNS // DO NOT CHANGE OR DELETE.  Required to link into associated aspx.
{
    /// <summary>
    /// This is the class definition for forms that allow org admin allow
    /// to edit SOA.
    /// </summary>
    public class msdns_edit_soa : DNSOrgAdminPage
    {
	private SOAForm m_SOAForm;
		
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
	    throw new Exception(_("MSGID_DNS_13A866CA"));
	}

		
	/// <summary>
	/// Handle's event when the page loads.
	/// </summary>
	private void Page_Load(object sender, System.EventArgs e)
	{
	    if (!Page.IsPostBack)
	    {
		EnsureChildControls();
		SOARecord SOARecord = new SOARecord();
		try
		{
		    EDictionary.EDictionary2Class(VSCBackend.GetSOARecord(GetSelectedZone()), SOARecord);
		}
		catch (Exception currentException)
		{			    
		    // handle no records
		    String  Message = String.Format(_("MSGID_DNS_97CE3A"),
						    currentException.Message);
		    ErrorHandler errorHandler = new ErrorHandler(Severity.Error, Message,
							 currentException);
		    
		    // set a visible error message
		    SetErrorMessage(String.Format(_("MSGID_DNS_97CE3A"),
						  LanmeFen.UI.I18N.Helper.GetLocalizedMessage(currentException)));
		}
				
		m_SOAForm.LoadForm(SOARecord);
	    }
	}
		
	/// <summary>
	/// Handles's form actions
	/// </summary>
	///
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

		// Edit the soa record
		// ------------------------------------
		try
		{
		    EditSOA();
		    Context.Response.Redirect("overview_soa.aspx");

		}
		catch (Exception currentException)
		{		    
		    // an error caused the dns zone save to fail
		    // we will print out the message to the user
		    SetErrorMessage(String.Format(_("MSGID_DNS_D4C731D"),
						  LanmeFen.UI.I18N.Helper.GetLocalizedMessage(currentException)));
		}
		break;
	    }    
	}
		
	/// <summary>
	// Purpose:
	// This function will build a SOA struct and send it to
	// the XML interface to set the record.
	/// </summary>
	private void EditSOA()
	{
	    // Save the form fields into the SOA structure.
	    // ------------------------------------
	    SOARecord SOARecord = m_SOAForm.mapToSOARecord();
	    VSCBackend.SetSOARecord(GetSelectedZone(), LanmeFen.WVH.EDictionary.Class2EDictionary(SOARecord));
	}

		
	/// <summary>
	/// Creates the form for editing the SOA record.
	/// </summary>
	public override void RenderForm()
	{
		
	    // Set out transparency (next/previous) toolbar.
	    SetDiveInToolbar(new DnsSingularToolbar(GetSelectedZone()));
	    LanmeFen.UI.Html html = new LanmeFen.UI.Html();
		
	    // Create our SOA edit form.
	    // ------------------------------------
	    m_SOAForm = new SOAForm();
	    m_SOAForm.Title = String.Format(_("MSGID_DNS_11572628"),
					    GetSelectedZone());
	    // set the help ID
	    this.HelpId = "edit_soa";
	    // Set this DNSEditForm to edit mode.
	    m_SOAForm.Mode = LanmeFen.UI.FormTable.FormTableMode.Edit;

	    m_SOAForm.Command += new System.Web.UI.WebControls.CommandEventHandler(Form_Action_Handler);
	    html += m_SOAForm;
		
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
	    this.ID = "msdns_overview_soa";
	    this.Load += new System.EventHandler(this.Page_Load);
	}
	#endregion
	

    } ;  // End of form class.
	
}
