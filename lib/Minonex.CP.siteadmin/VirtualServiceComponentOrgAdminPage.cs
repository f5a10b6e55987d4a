using System;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.CP.siteadmin
{
	/// <summary>
	/// The base of a service component's pages for a site's administrator (the
	/// per-service base pages, e.g. DNSOrgAdminPage, derive from it). When a page
	/// starts it keeps the objects its address names (vscid, scid, sid, vsid) as the
	/// ones worked on, which its backend wrapper then works on; pages that read
	/// more of their address override ReadQueryString.
	/// </summary>
	public class VirtualServiceComponentOrgAdminPage : SiteAdminPage
	{
		protected override void OnInit(EventArgs e)
		{
			ReadQueryString();
			base.OnInit(e);
		}

		protected virtual void ReadQueryString()
		{
			ControlPanelContext.ReadQueryString(Request);
		}
	}
}
