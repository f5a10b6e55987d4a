/*
 * Portal links module that lists shortcut links for a single virtual service. It holds only the
 * service's own links and those of its enabled components. CreateChildControls builds the links
 * and records whether any were added. IsEmpty forces that build to run, and OnPreRender uses the
 * result to hide the module when nothing was added.
 */
using System;
using System.Diagnostics;
using System.Web;
using System.Web.UI.WebControls;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen.UI.Controls;
using LanmeFen.UI.Portal;
using Minonex.CP.services;

namespace Minonex.CP.siteadmin {
	internal class ServiceShortcutsModule : PortalLinksModule {
		private VirtualServiceInfo _vsinfo;
		/// <summary>
		/// Starts true and turns false once a link is added. Callers should read it through
		/// IsEmpty.
		/// </summary>
		private bool _isEmpty = true;

		public ServiceShortcutsModule(VirtualServiceInfo vsinfo) {
			_vsinfo = vsinfo;
		}

		/// <summary>
		/// The module hides itself when it ended up with no links.
		/// </summary>
		protected override void OnPreRender(EventArgs e) {
			if (IsEmpty)
				this.Visible = false;
			base.OnPreRender(e);
		}

		protected EncLabel AddHeader(string text) {
			EncLabel label = new EncLabel(text);
			label.CssClass = "subhead";
			this.Controls.Add(label);
			return label;
		}

		/// <summary>
		/// A disabled service produces nothing, and disabled or unresolved components are skipped
		/// rather than shown greyed. Any exception is only traced, so the links added before it
		/// stay and _isEmpty reflects them.
		/// </summary>
		protected override void CreateChildControls() {
			try {
				_isEmpty = true;
				if (_vsinfo.VirtualServiceComponents.Length == 0)
					return;
				if (!_vsinfo.VirtualService.CurrentStatus)
					return;

				Uri requestUrl = HttpContext.Current.Request.Url;
				string title = _vsinfo.VirtualService.ServiceDisplayName;
				// Names longer than 13 characters are cut to 11 characters plus "..". For example,
				// "Mail Services Pro" (17 characters) becomes "Mail Servic..", which is 13.
				if (title.Length > 13)
					title = title.Substring(0, 11) + "..";
				this.Title = title;

				new ServiceComponentID(_vsinfo.VirtualService.ServiceName, _vsinfo.VirtualService.ServiceVersion);
				IVirtualService service = ServiceManager.GetVirtualService(_vsinfo);
				if (service != null) {
					ShortcutLink[] links = service.ShortcutURLs;
					if (links != null) {
						ServiceKey sid = _vsinfo.ServiceID;
						VirtualServiceKey vsid = _vsinfo.VirtualService.VirtualServiceID;
						foreach (ShortcutLink link in links) {
							Uri linkUri = new Uri(requestUrl, link.Url);
							// Adds "?" when the link has no query string, otherwise "&", before
							// appending sid and vsid.
							string separator = linkUri.Query == "" ? "?" : "&";
							string url = string.Format("{0}{1}sid={2}&vsid={3}",
								link.Url, separator, sid.ID, vsid.ID);
							HyperLink hyperLink = base.AddLink(link.Text, url);
							hyperLink.Target = link.Target;
							_isEmpty = false;
						}
					}
				}

				foreach (VirtualServiceComponentData componentData in _vsinfo.VirtualServiceComponents) {
					new ServiceComponentID(componentData.Name, componentData.Version);
					IVirtualServiceComponent component = ServiceManager.GetVirtualServiceComponent(componentData);
					if (component == null || !component.VirtualServiceComponentData.CurrentStatus)
						continue;
					ShortcutLink[] links = component.ShortcutURLs;
					if (links == null)
						continue;
					ServiceKey sid = componentData.ServiceID;
					VirtualServiceKey vsid = componentData.VirtualServiceID;
					ServiceComponentKey scid = componentData.ServiceComponentID;
					VirtualServiceComponentKey vscid = componentData.VirtualServiceComponentID;
					// The header is added whenever links is non-null, so an empty array leaves a
					// header with no links under it.
					AddHeader(componentData.DisplayName);
					foreach (ShortcutLink link in links) {
						Uri linkUri = new Uri(requestUrl, link.Url);
						string separator = linkUri.Query == "" ? "?" : "&";
						string url = string.Format("{0}{1}scid={2}&vscid={3}&sid={4}&vsid={5}",
							link.Url, separator, scid.ID, vscid.ID, sid.ID, vsid.ID);
						HyperLink hyperLink = base.AddLink(link.Text, url);
						hyperLink.Target = link.Target;
						_isEmpty = false;
					}
				}
			} catch (Exception ex) {
				Trace.WriteLine("Error building Services Menu: " + ex.Message);
			}
		}

		public bool IsEmpty {
			get {
				// EnsureChildControls makes CreateChildControls run first. Without it, the initial
				// true would be returned before any links were built.
				this.EnsureChildControls();
				return _isEmpty;
			}
		}
	}
}
