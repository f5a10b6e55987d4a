/*
 * Adds the zone-list and add-zone links on init, only when Globals.IsNotAppliance is true;
 * otherwise the toolbar has no items.
 */
using LanmeFen.UI;
using System;

namespace Minonex.Services.DNS
{
	/// <summary>
	/// Toolbar for the zone creation page.
	/// </summary>
    public class DnsZoneSingularToolbar : IEToolbar
	{
 	    /// <summary>
 	    /// The argument is ignored.
 	    /// </summary>
 	    public DnsZoneSingularToolbar(string singularobject)
	    {	
	    }
  	    protected override void OnInit(EventArgs e)
    	    {	
            if (Minonex.CP.Lib.Globals.IsNotAppliance)
            {
   		    AddItem(
				    _("MSGID_DNS_3E92BF8"),
				    "list_zones.aspx", "list");

   		    AddItem(
				    _("MSGID_DNS_7B41357"),
				    "AddZone.aspx", "AddZone");	
            }
	    }
	}

}
