/*
 * Form that asks for the network part of a new reverse zone. OnInit adds a subtitle and one
 * required text box under the key Zone, which the page later reads back from the form properties.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using LanmeFen;
using LanmeFen.UI.FormTable;

namespace Minonex.Services.DNS
{
	public class DNSISPRevZoneForm : FormTable
	{
		public DNSISPRevZoneForm()
		{
		}
		
		protected override void OnInit(EventArgs e)
		{
			Rows.Add(new SubtitleRow(_("MSGID_DNS_121E73BB")));
			TextBoxRow ZoneName = new TextBoxRow("Zone", _("MSGID_DNS_29BC9926"), FormTableFlags.REQUIRED);
			ZoneName.ExtraRightColumnText = "&nbsp;<B>[.in-addr.arpa]</B>";
			// Encoding is off so the tags in the suffix text render as markup.
			ZoneName.EncodeHtml = false;
			Rows.Add(ZoneName);
		} // end OnInit
 
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!this.Page.IsPostBack)
			{
				this.EnsureChildControls();
			}
		}
	} // end of DNSISPRevZoneForm class
} // namespace Minonex.Services.DNS
