using System;
using LanmeFen.UI;

namespace Minonex.Services.DNS
{
	/// <summary>
	/// Toolbar for the pages of a single DNS zone.
	/// </summary>
    public class DnsSingularToolbar : IEToolbar
	{
 	    public DnsSingularToolbar(string singularobject)
	    {	
	    }

  	    protected override void OnInit(EventArgs e)
    	    {
   		AddItem(_("MSGID_DNS_3E92BF8"),
			    "list_zones.aspx", "list_zones");
   		AddItem(_("MSGID_DNS_334D0B97"),
			    "list.aspx?ZoneName="+ (string)Context.Session["SelectedZone"], "list");
	    }

	}
}
