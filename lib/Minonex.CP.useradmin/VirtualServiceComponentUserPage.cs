using System;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.CP.useradmin
{
	/// <summary>
	/// The base of a service component's pages for a site's user. When a page
	/// starts it keeps the user's component its address names (vscuid, and the
	/// site's one: vscid or vcsid) as the one worked on, which its backend wrapper
	/// then works on.
	/// </summary>
	public class VirtualServiceComponentUserPage : UserAdminPage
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
