/*
 * Builds the site administrator home page from the organisation admin command bars, with a panel
 * of shortcut icons for each service of the working site placed just before the "reports" bar.
 * RenderForm drives the page and calls PrepareServices. PrepareServices asks ServiceManager for
 * each service and component and turns their ShortcutURLs into icons whose links carry the
 * matching key IDs. Disabled services and components still appear, but greyed out and with a
 * reworded title.
 */
using System;
using System.Web.UI;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using Minonex.CP.Lib;
using Minonex.CP.Lib.Commands;
using Minonex.CP.services;

namespace Minonex.CP.siteadmin {
	using ControlPanel = LanmeFen.UI.ControlPanel;
	public class HomePage : SiteAdminPage {
		private void Page_Load(object sender, EventArgs e) {
		}

		/// <summary>
		/// Services are rendered only when a bar has the ID "reports", and they go just before that
		/// bar. If no bar has that ID, no service panels appear at all.
		/// </summary>
		public override void RenderForm() {
			Html html = new Html();
			CommandBar controlPanel = CommandGlobals.OrgAdminControlPanel;
			foreach (CommandBar bar in controlPanel.CommandBars) {
				if (bar.ID == "reports")
					html += PrepareServices();
				html += new CommandControlPanel(bar);
			}

			// A null result means no customized HTML is appended; otherwise it goes after a line
			// break below the bars.
			string customHtml = BrandingHelper.GetISPCustomizedHtml("siteadmin");
			if (customHtml != null)
				html += new LiteralControl("<br>" + customHtml);
			this.SetHtml(html);
		}

		/// <summary>
		/// Makes one ControlPanel per service. The first row holds the service's own shortcuts,
		/// followed by one titled row per component. A panel is emitted, followed by a spacer, only
		/// if at least one icon was added to it.
		/// </summary>
		private Html PrepareServices() {
			Html html = new Html();
			SiteInfo siteInfo = Globals.WorkingSiteInfo();
			string defaultImage = Globals.ImagePath + "/icons/Service-default.gif";

			foreach (VirtualServiceInfo serviceInfo in siteInfo.Services) {
				// A service with no components is skipped even if it has shortcuts of its own.
				if (serviceInfo.VirtualServiceComponents.Length == 0)
					continue;

				bool serviceEnabled = serviceInfo.VirtualService.CurrentStatus;
				string serviceName = _(serviceInfo.VirtualService.ServiceDisplayName);
				// On an appliance, every panel gets the same fixed localized title instead of the
				// service's display name.
				if (Globals._IsAppliance())
					serviceName = _("MSGID_23");

				ControlPanel panel = new ControlPanel();
				if (serviceEnabled)
					panel.Title = serviceName;
				else
					panel.Title = string.Format(_("MSGID_260CB3EB"), serviceName);

				bool isEmpty = true;
				new ServiceComponentID(serviceInfo.VirtualService.ServiceName, serviceInfo.VirtualService.ServiceVersion);
				IVirtualService service = ServiceManager.GetVirtualService(serviceInfo);
				if (service != null) {
					ShortcutLink[] links = service.ShortcutURLs;
					if (links != null && links.Length > 0) {
						ServiceKey sid = serviceInfo.ServiceID;
						VirtualServiceKey vsid = serviceInfo.VirtualService.VirtualServiceID;
						ControlPanelRow row = panel.AddItemRow();
						row.Enabled = serviceEnabled;
						foreach (ShortcutLink link in links) {
							// The link is resolved against the request URL only to test for an
							// existing query string. The unresolved link.Url is used to build the
							// result. For example, "edit.aspx" with sid 5 and vsid 9 gives
							// "edit.aspx?sid=5&vsid=9", and "edit.aspx?x=1" gives
							// "edit.aspx?x=1&sid=5&vsid=9".
							Uri linkUri = new Uri(Request.Url, link.Url);
							string separator = linkUri.Query == "" ? "?" : "&";
							string url = string.Format("{0}{1}sid={2}&vsid={3}",
								link.Url, separator, sid.ID, vsid.ID);
							ControlPanelIcon icon = new ControlPanelIcon();
							icon.Text = link.Text;
							icon.NavigationUrl = url;
							// A null or empty image falls back to the default service icon.
							if (link.Image != null && link.Image != string.Empty)
								icon.Image = link.Image;
							else
								icon.Image = defaultImage;
							icon.Enabled = serviceEnabled;
							icon.Target = link.Target;
							row.AddItem(icon);
							isEmpty = false;
						}
					}
				}

				foreach (VirtualServiceComponentData componentData in serviceInfo.VirtualServiceComponents) {
					new ServiceComponentID(componentData.Name, componentData.Version);
					IVirtualServiceComponent component = ServiceManager.GetVirtualServiceComponent(componentData);
					if (component == null)
						continue;
					// A component counts as enabled only when both it and its service are enabled.
					bool componentEnabled = component.VirtualServiceComponentData.CurrentStatus && serviceEnabled;
					ShortcutLink[] links = component.ShortcutURLs;
					// Only a null array skips the component. An empty array still adds a titled
					// row with no icons, which leaves isEmpty unchanged.
					if (links == null)
						continue;
					ServiceKey sid = componentData.ServiceID;
					VirtualServiceKey vsid = componentData.VirtualServiceID;
					ServiceComponentKey scid = componentData.ServiceComponentID;
					VirtualServiceComponentKey vscid = componentData.VirtualServiceComponentID;
					ControlPanelRow row = panel.AddItemRow();
					if (componentEnabled)
						row.Title = _(componentData.DisplayName);
					else
						row.Title = string.Format(_("MSGID_260CB3EB"), _(componentData.DisplayName));
					row.Enabled = componentEnabled;
					foreach (ShortcutLink link in links) {
						Uri linkUri = new Uri(Request.Url, link.Url);
						string separator = linkUri.Query == "" ? "?" : "&";
						// Component links carry all four keys, the component keys first, then the
						// service keys.
						string url = string.Format("{0}{1}scid={2}&vscid={3}&sid={4}&vsid={5}",
							link.Url, separator, scid.ID, vscid.ID, sid.ID, vsid.ID);
						ControlPanelIcon icon = new ControlPanelIcon();
						icon.Text = link.Text;
						icon.NavigationUrl = url;
						if (link.Image != null && link.Image != string.Empty)
							icon.Image = link.Image;
						else
							icon.Image = defaultImage;
						icon.Enabled = componentEnabled;
						icon.Target = link.Target;
						row.AddItem(icon);
						isEmpty = false;
					}
				}

				if (!isEmpty) {
					html += panel;
					html += new SpacerVertical();
				}
			}
			return html;
		}

		/// <summary>
		/// Page_Load is attached before base.OnInit runs.
		/// </summary>
		protected override void OnInit(EventArgs e) {
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent() {
			this.Load += new EventHandler(Page_Load);
		}

		public HomePage() {
		}
	}
}
