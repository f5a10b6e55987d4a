/*
 * Base page for the DNS ISP-admin screens. Subclasses reach the DNS service backend through
 * SCIBackend. It creates one DNSSCIBackend on its first read and returns that same instance for
 * the rest of the page object's life.
 */
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Minonex.CP;
using Minonex.CP.ispadmin;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using ErrorHandler = LanmeFen.UI.ErrorHandler;
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen.WVH;

namespace Minonex.Services.DNS
{
	public class DNSISPAdminPage : ServiceComponentPage
	{
		private DNSSCIBackend _SCIBackend = null;

		protected virtual DNSSCIBackend SCIBackend
		{
			get
			{
				if (null == _SCIBackend)
				{
					_SCIBackend = new DNSSCIBackend();
				} // end if
				return _SCIBackend;
			}// end getter
		} // end SCIBackend property
	} // end DNSISPAdminPage class
} // end namespace Minonex.Services.DNS
