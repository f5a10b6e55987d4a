/*
 * Toolbar for the reverse-zone list. OnInit always adds the zone-list link, and adds the add-zone
 * link only when Globals.IsNotAppliance is true.
 */
using System;

using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.I18N;
using Minonex.CP.Lib;
using Minonex.Ssl.WVH;

namespace Minonex.Services.DNS
{
	public class DnsRevZoneSingularToolbar : IEToolbar
	{
		public DnsRevZoneSingularToolbar() : base()
		{
		}

		protected override void OnInit(EventArgs e)
		{
			this.AddItem ( _("MSGID_DNS_28A26851"),"ListZones.aspx","ListZones");
			if(Globals.IsNotAppliance)
				this.AddItem (_("MSGID_DNS_D44888E"),"AddZone.aspx","AddZone");
		} // end of OnInit
	} // end of DnsRevZoneSingularToolbar
} // namespace Minonex.Services.DNS
