/*
 * User-admin page base with two lazily created web hosting backends, VSCBackend and VSCUBackend.
 * Each holds its own instance, created on first read and kept for the page object.
 */
using System.Web.UI;

using Minonex.CP;
using Minonex.CP.siteadmin;

namespace Minonex.Services.WebHosting
{
	public class WebHostingUserAdminPage : VirtualServicePage
	{
		WebHostingVSCBackend _VSCBackend;
		private WebHostingVSCBackend _VSCUBackend;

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

		protected virtual WebHostingVSCBackend VSCUBackend
		{
			get
			{
				if (_VSCUBackend == null)
				{
					_VSCUBackend = new WebHostingVSCBackend();
				}
				return _VSCUBackend;
			}
		}
	}
}
