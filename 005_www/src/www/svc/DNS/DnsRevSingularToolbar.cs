/*
 * Toolbar shown inside one reverse zone. OnInit adds links to the zone list, to the record list of
 * the zone held in session under SelectedZone, and to the add-PTR page.
 */
using System;

using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.I18N;
using Minonex.CP.Session;
using Minonex.Ssl.WVH;

namespace Minonex.Services.DNS
{
	public class DnsRevSingularToolbar : IEToolbar
	{
		public DnsRevSingularToolbar(string singularobject) : base()
		{
		}

		protected override void OnInit(EventArgs e)
		{
			this.AddItem ( _("MSGID_DNS_28A26851"),"ListZones.aspx","ListZones");
			this.AddItem (_("MSGID_DNS_33B7AE85"),"revlist.aspx?RevZoneName="+((string)Context.Session["SelectedZone"]),"list");
			this.AddItem (_("MSGID_DNS_12379908"),"AddRecord.aspx?type=PTR","AddARecord");
		} // end of OnInit
	} // end of DnsRevSingularToolbar

} // namespace Minonex.Services.DNS
