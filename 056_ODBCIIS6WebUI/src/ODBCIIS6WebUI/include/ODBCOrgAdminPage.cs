/*
 * A base page for the ODBC pages. It creates one backend wrapper lazily, on first use of
 * `VSCBackend`, and reuses it for the rest of that page instance.
 */
using System.Web.UI.WebControls;

using LanmeFen.UI;
using LanmeFen.UI.I18N;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;
using LanmeFen;
using Minonex.CP.Lib.Pages;
using Minonex.CP.Lib;
using Minonex.CP.siteadmin;

namespace Minonex.Services.ODBC
{
	public class ODBCOrgAdminPage : VirtualServiceComponentOrgAdminPage
	{
		private ODBCVSCBackend _VSCBackend = null;
		protected virtual ODBCVSCBackend VSCBackend {get{
			if (_VSCBackend == null)
			_VSCBackend = new ODBCVSCBackend();
			return _VSCBackend;
		}}
	}
}
