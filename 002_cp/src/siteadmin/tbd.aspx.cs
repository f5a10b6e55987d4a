/*
 * Page that shows only a single localized label.
 */
using System.Collections;
using System.Web.UI;
using LanmeFen.UI;
using LanmeFen.UI.Controls;

namespace Minonex.CP.siteadmin {
	public class tbd : SiteAdminPage {
		/// <summary>
		/// The content is turned into controls and added straight to the parent, with no
		/// second-level navigation built around it.
		/// </summary>
		protected override void PrepareSecondLevelNav(Control parent, Html content) {
			ICollection controls = content.RenderToControls();
			foreach (Control control in controls)
				parent.Controls.Add(control);
		}

		public override void RenderForm() {
			Html html = new Html();
			html += new EncLabel(_("MSGID_962"));
			this.SetHtml(html);
		}

		public tbd() {
		}
	}
}
