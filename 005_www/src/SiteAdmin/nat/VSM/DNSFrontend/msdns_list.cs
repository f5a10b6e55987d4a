using System;

using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;

namespace Minonex.Services.DNS // DO NOT CHANGE OR DELETE.  Required to link into associated aspx.
{
    /// <summary>
    /// This is the class definition for forms that allow org admin allow
    /// you to see the list of records in the current zone.
    /// </summary>
    public class msdns_list : DNSOrgAdminPage
    {
		
		
	/// <summary>
	/// Creates the list of records for the selected zone.
	/// </summary>
	public override void RenderForm()
	{		
	    // Set out transparency (next/previous) toolbar.
	    SetDiveInToolbar(new DnsSingularToolbar(GetSelectedZone()));
	    LanmeFen.UI.Html html = new LanmeFen.UI.Html();

	    // Create our list of dns records for the zone.
	    // ------------------------------------
	    DNSRecordList DNSRecordList = new DNSRecordList();
		
	    DNSRecordList.zonename = GetSelectedZone();
		
	    DNSRecordList.DataSource = new DNSRecordListData(VSCBackend,
							     GetSelectedZone());
	    DNSRecordList.Command += new System.Web.UI.WebControls.CommandEventHandler(OnDNSRecordListCommand);
		
	    // Set the help ID
	    this.HelpId = "list_records";
		
	    DNSRecordList.GlobalActions.Add(new ToolbarLink(_("MSGID_DNS_39B6805"),
							    "add_record.aspx?type=A"));
	    DNSRecordList.GlobalActions.Add(new ToolbarLink(_("MSGID_DNS_2388B178"),
							    "add_record.aspx?type=CNAME"));
	    DNSRecordList.GlobalActions.Add(new ToolbarLink(_("MSGID_DNS_390B9A87"),
							    "add_record.aspx?type=MX"));
	    DNSRecordList.GlobalActions.Add(new ToolbarLink(_("MSGID_DNS_3A4144B5"),
							    "add_record.aspx?type=NS"));
	    DNSRecordList.GlobalActions.Add(new ToolbarLink(_("MSGID_DNS_3EE4B46"),
							    "overview_soa.aspx"));
		
	    html += DNSRecordList;
		
	    // Render form in the page.
	    try
	    {
		SetHtml(html);
	    }
	    catch (Exception currentException)
	    {
		SetSessionErrorMessage(currentException.Message, 
				       currentException);
		Response.Redirect("list_zones.aspx");
	    }
	}
		
	/// <summary>
	/// Hanldes's form actions
	/// </summary>
	///
	private void OnDNSRecordListCommand(object sender, 
					    System.Web.UI.WebControls.CommandEventArgs e)
	{
	    DNSRecord dnsrecord = (DNSRecord) e.CommandArgument;
	    Session["DNSHost"]=dnsrecord.Host;
	    Session["DNSRecordType"]=dnsrecord.Type;
	    Session["DNSData"]=dnsrecord.Data;
	    switch (e.CommandName)
	    {
	    case "remove":
		try
		{		    
		    if ("MX" == (string)Context.Session["DNSRecordType"])
		    {
			// Let change the format of the MX RECd to match...
			String[] sep = ((string)this.Session["DNSData"]).Split('[', ']', ' ');
			String temp = " " + sep[1] + " " + sep[3];
			VSCBackend.DeleteDNSRecord((string)Session["DNSHost"],
						   (string)Session["DNSRecordType"],
						   temp,
						   GetSelectedZone());
		    }
		    else
		    { 
			VSCBackend.DeleteDNSRecord((string)Session["DNSHost"],
						   (string)Session["DNSRecordType"],
						   (string)Session["DNSData"],
						   GetSelectedZone());
		    }
		    Response.Redirect("list.aspx?ZoneName=" + GetSelectedZone());
		}
		catch (Exception currentException)
		{
		    String message = _("MSGID_DNS_EE2819D");
		    ErrorHandler errorHandler = new ErrorHandler(Severity.Error,
								 message, currentException);
		    SetErrorMessage(errorHandler.getMessage());
		}

		break;

	    case "edit":

		Response.Redirect("edit_record.aspx");
		break;
	    }	
	}
		
	private string GetSelectedZone()
	{
	    string zonename = null;
	    
	    if (Request.QueryString["ZoneName"] != null && Request.QueryString["ZoneName"] != "")
	    {
		zonename = Request.QueryString["ZoneName"];
	    }
	    else
	    {
		try
		{
		    zonename = (string)Context.Session["SelectedZone"];
		}
		catch (Exception)
		{
		    zonename = null;
		}
	    }
	    
	    if ((null != zonename) && ("" != zonename))
	    {
		Context.Session["SelectedZone"] =  zonename;
		return zonename;

	    }
	    
	    throw new Exception(_("MSGID_DNS_13A866CA"));
	}
	

    } ;  // End of form class.
		
}
