using System;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.CP.siteadmin
{
	/// <summary>
	/// The base of a service's pages for a site's administrator (WebHosting's
	/// usage and details pages). When a page starts it keeps the objects its
	/// address names (sid, vsid) as the ones worked on, which its backend wrapper
	/// then works on; pages that read more of their address override
	/// ReadQueryString.
	/// </summary>
	public class VirtualServicePage : SiteAdminPage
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
