/*
 * Base class for the site-admin FrontPage pages; VSCBackend creates its backend once per page
 * object and throws a localized exception whenever that backend's Config is null.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.CP.siteadmin;
using LanmeFen.UI.I18N;

namespace Minonex.Services.FrontPage
{
	public class FrontPageOrgAdminPage : VirtualServiceComponentOrgAdminPage
	{
		private FrontPageVSCBackend _VSCBackend;
		protected virtual FrontPageVSCBackend VSCBackend
		{
			get
			{
				if (_VSCBackend == null)
				{
					_VSCBackend = new FrontPageVSCBackend();
				}
				if (_VSCBackend.Config == null)
				{
					throw new Exception(_("MSGID_WVH_128EAD2C"));
				}
				return _VSCBackend;
			}
		}
	}
}
