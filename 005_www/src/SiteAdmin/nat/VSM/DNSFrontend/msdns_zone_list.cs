using System;

using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Fliplist;

namespace Minonex.Services.DNS // DO NOT CHANGE OR DELETE.  Required to link into associated aspx.
{
    /// <summary>
    /// This is the class definition for forms that allow org admin allow
    /// you to see the list of zones.
    /// </summary>
    public class msdns_zone_list : DNSOrgAdminPage
    {

	/// <summary>
	/// Creates the list of zones.
	/// </summary>
	public override void RenderForm()
	{
		
	    // Create our list of dns zones.
	    // ------------------------------------
	    LanmeFen.UI.Html html = new LanmeFen.UI.Html();			
	    DNSZoneList DNSZoneList = new DNSZoneList();		
	    DNSZoneList.GlobalActions.Add(new ToolbarLink(_("MSGID_DNS_7B41357"),
							      "AddZone.aspx"));
	    DNSZoneList.DataSource = new DNSZoneListData(VSCBackend);

	    DNSZoneList.Command += new System.Web.UI.WebControls.CommandEventHandler(OnDNSZoneListCommand);
		
	    // set the help ID
	    HelpId = "dns_view_zones_list";
	    html += DNSZoneList;
	    // Render form in the page.
	    // ------------------------------------
	    SetHtml(html);
	}
		
	/// <summary>
	/// Hanldes's form actions
	/// </summary>
	private void OnDNSZoneListCommand(object sender, System.Web.UI.WebControls.CommandEventArgs e)
	{
	    if (e.CommandName != "remove")
	    {
		return;
	    }

			
	    try
	    {
		VSCBackend.DeleteZone((string)e.CommandArgument);
		
	    }
	    catch (Exception currentException)
	    {		
		// an error caused the function not to be graceful
		// we will print out the message to the user
		string thetext = _("MSGID_DNS_20D08795");
		
		SetErrorMessage(thetext + LanmeFen.UI.I18N.Helper.GetLocalizedMessage(currentException));
	    }
		
	    Response.Redirect("list_zones.aspx");
			
	}

    } ;  // End of form class.

    /// <summary>
    /// Subclass of <see cref="LanmeFen.UI.Fliplist.Fliplist"/> for listing DNS zone.
    /// </summary>
    class DNSZoneList : LanmeFen.UI.Fliplist.Fliplist
    {
	protected override void OnInit(EventArgs e)
	{
	    base.OnInit(e);
	    
	    ID = "dnszones";
	    Title = _("MSGID_DNS_2D68C4B4");
	    ShowAlwaysAllItems = true;
			
	    // Zone ActionColumns
	    ActionsColumn actionTextColumn = new ActionsColumn("Zone");
	    actionTextColumn.Actions +=
					 new ActionLink("listRecord", _("MSGID_DNS_334D0B97"), "list.aspx?ZoneName={0}");
	    actionTextColumn.Actions += new LanmeFen.UI.Fliplist.Action(ActionType.Remove);
	    actionTextColumn.Command += 
		new System.Web.UI.WebControls.CommandEventHandler(ParentCommandHandler);			
 
	    AddColumn(actionTextColumn);
			
	    // Zone HLinkColumn
	    HLinkColumn hyperlinkColumn = new HLinkColumn("Zone", _("MSGID_DNS_D8DA46A"));
	    hyperlinkColumn.DataNavigateUrlField = "Zone";
	    hyperlinkColumn.DataNavigateUrlFormatString = "list.aspx?ZoneName={0}";			
			
	    AddColumn(hyperlinkColumn, true, false, false);
	}
    }

    /// <summary>
    /// Subclass of <see cref="LanmeFen.DataSource"/>.
    /// This subclass is used to set the DataSource of the flip list.
    /// </summary>
    class DNSZoneListData : DataSource
    {

	private DNSVSCBackend _backend;

	/// <summary>
	/// Constructor.
	/// </summary>
	public DNSZoneListData(DNSVSCBackend backend)
	{
	    _backend = backend;
	}

	protected override System.Data.DataView GetData()
	{	   
	    string[] zones = null;
	    zones = _backend.GetZones(GetOrganizationName());

	    if (zones == null)
	    {
		zones = new string[0];	    
	    }
			
	    System.Data.DataTable dataTable = 
		new System.Data.DataTable("Fliplist Data Table");

	    dataTable.Columns.Add(new 
				  System.Data.DataColumn("Zone", typeof(string)));
	    foreach (string zone in zones)
	    {
		System.Data.DataRow dataRow =
		    dataTable.NewRow();
				
		dataRow["Zone"] = zone;
		dataTable.Rows.Add(dataRow);
	    }
	    return dataTable.DefaultView;
	}
	
	private string GetOrganizationName()
	{
	    string parentdomain = null;
	    try
	    {
		parentdomain = _backend.Config.ParentDomain;
	    }
	    catch (Exception)
	    {
		parentdomain = null;
	    }
			
	    if ((null != parentdomain) && ("" != parentdomain))
	    {
		return parentdomain;
	    }
	    
	    throw new Exception(_("MSGID_DNS_27A9BE8F"));
	}
    }
}
