/*
 * Base page that gives Webalizer admin pages a backend wrapper, created on the first read of
 * VSCBackend and reused by that page instance.
 */
using Minonex.CP.siteadmin;

namespace Minonex.Services.Webalizer
{
	public class WebalizerOrgAdminPage : VirtualServiceComponentOrgAdminPage
	{
		private WebalizerVSCBackend _VSCBackend;

		protected virtual WebalizerVSCBackend VSCBackend
		{
			get
			{
				if (_VSCBackend == null)
				{
					_VSCBackend = new WebalizerVSCBackend();
				}
				return _VSCBackend;
			}
		}

		public WebalizerOrgAdminPage()
		{
		}
	}
}
