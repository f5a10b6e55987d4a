/*
 * Portal module that shows a fixed-size grey panel containing a fixed HTML block of disk usage
 * figures. No input of any kind feeds the figures.
 */
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI.Portal;

namespace Minonex.CP.siteadmin {
	public class MySiteModule : PortalModule {
		public MySiteModule() {
		}

		public MySiteModule(string title) : base(title) {
		}

		/// <summary>
		/// The panel is 100% wide and 120 pixels high. Its background of RGB 238,238,238 equals the
		/// #eeeeee bgColor used inside the markup, so the table blends into the panel. The panel is
		/// added to this module's Controls before the markup is added to the panel.
		/// </summary>
		protected override void CreateChildControls() {
			Panel panel = new Panel();
			panel.CssClass = "wide";
			panel.Width = Unit.Percentage(100d);
			panel.Height = Unit.Pixel(120);
			panel.BackColor = Color.FromArgb(238, 238, 238);
			this.Controls.Add(panel);
			panel.Controls.Add(new LiteralControl(DiskSpace()));
		}

		/// <summary>
		/// Returns a constant string, so every call yields identical markup. The bar image has
		/// width 0, and the labels read 0% to 100%, Total 100.0, Used 0.0, Extra 0.0 and Available
		/// 100.0. A "Buy More Disk Space" link sits beneath them. Nothing here reads real usage.
		/// </summary>
		protected static string DiskSpace() {
			return "<TABLE cellSpacing=3 cellPadding=2 width=\"100%\" bgColor=#eeeeee \r\n        border=0><TBODY>\r\n        <TR>\r\n        <TD>\r\n        <TABLE cellSpacing=0 cellPadding=3 width=100 border=0>\r\n        <TBODY>\r\n        <TR>\r\n        <TD><FONT face=verdana size=-2>0%</FONT></TD>\r\n        <TD width=\"100%\">\r\n             <TABLE cellSpacing=0 cellPadding=1 width=100 bgColor=#999999 \r\n        border=0>\r\n        <TBODY>\r\n        <TR>\r\n        <TD>\r\n        <TABLE cellSpacing=0 cellPadding=0 width=\"100%\" \r\n        bgColor=#ffffff border=0>\r\n        <TBODY>\r\n        <TR>\r\n        <TD><IMG height=4 \r\n                 alt=\"You are using 0 percent of your disk space\" \r\n        src=\"portal_files/lgrn1.gif\" width=0 \r\n        border=0></TD></TR></TBODY></TABLE></TD></TR></TBODY></TABLE></TD>\r\n        <TD><FONT face=verdana size=-2>100%</FONT></TD></TR></TBODY></TABLE>\r\n        <TABLE cellSpacing=0 cellPadding=0 width=\"100%\" border=0>\r\n        <TBODY>\r\n        <TR>\r\n        <TD><FONT face=verdana size=-2>&nbsp;Total:</FONT></TD>\r\n        <TD align=right><FONT face=verdana size=-2>100.0</FONT></TD></TR>\r\n        <TR>\r\n        <TD><FONT face=verdana size=-2>&nbsp;Used:</FONT></TD>\r\n        <TD align=right><FONT face=verdana size=-2>0.0</FONT></TD></TR>\r\n        <TR>\r\n        <TD><FONT face=verdana size=-2>&nbsp;Extra:</FONT></TD>\r\n        <TD align=right><FONT face=verdana size=-2>0.0</FONT></TD></TR>\r\n        <TR>\r\n        <TD><FONT face=verdana \r\n                 size=-2>&nbsp;<B>Available:</B></FONT></TD>\r\n        <TD align=right><FONT face=verdana \r\n                             size=-2><B>100.0</B></FONT></TD></TR></TBODY></TABLE></TD></TR>\r\n        <TR>\r\n             <TD align=middle><FONT face=arial size=-2><A href=\"http://billing.mail.yahoo.com/ps/addextras?d=sample-domain.example&amp;.src=sbs&amp;ot=domain\">Buy More Disk Space</A></FONT></TD></TR></TBODY></TABLE>";
		}
	}
}
