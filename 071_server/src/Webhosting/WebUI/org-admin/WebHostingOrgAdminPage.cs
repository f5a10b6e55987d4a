/*
 * Org-admin page base that creates its web hosting backend on first access and reuses it for the
 * rest of the page object's life.
 */
using Minonex.CP;
using Minonex.CP.siteadmin;

namespace Minonex.Services.WebHosting
{
	public class WebHostingOrgAdminPage : SiteAdminPage
	{
		WebHostingVSCBackend _VSCBackend;
		protected virtual WebHostingVSCBackend VSCBackend
		{
			get
			{
				if ( _VSCBackend == null )
				{
					_VSCBackend = new WebHostingVSCBackend();
				}
				return _VSCBackend;
			}
		}
	}


}
