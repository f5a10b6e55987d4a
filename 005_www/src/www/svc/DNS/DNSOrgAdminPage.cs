/*
 * Base page for the DNS organisation-admin screens. Subclasses reach the virtual-service backend
 * through VSCBackend. It creates one DNSVSCBackend on first read and returns that same instance on
 * every later read by the page.
 */
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Minonex.CP;
using Minonex.CP.Lib;
using Minonex.CP.siteadmin;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;
using Minonex.WVH;
using ErrorHandler = LanmeFen.UI.ErrorHandler;

namespace Minonex.Services.DNS
{
	public class DNSOrgAdminPage : VirtualServiceComponentOrgAdminPage
	{
		private DNSVSCBackend _VSCBackend = null;

		protected virtual DNSVSCBackend VSCBackend
		{
			get
			{
				if (null == _VSCBackend)
				{
					_VSCBackend = new DNSVSCBackend();
				} // end if
				return _VSCBackend;
			}// end getter
		} // end VSCBackend property
	} // end DNSOrgAdminPage class
} // end namespace Minonex.Services.DNS
