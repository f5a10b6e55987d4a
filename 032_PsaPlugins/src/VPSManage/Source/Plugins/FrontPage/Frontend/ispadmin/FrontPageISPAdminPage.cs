/*
 * Base class for the ISP-admin FrontPage pages; SCIBackend creates its backend once per page
 * object and throws a localized exception whenever that backend's Config is still null.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.CP.ispadmin;
using LanmeFen.UI.I18N;

namespace Minonex.Services.FrontPage
{	
	public class FrontPageISPAdminPage : ServiceComponentInstancePage
	{
		private FrontPageSCIBackend _SCIBackend;
		protected virtual FrontPageSCIBackend SCIBackend
		{
			get
			{
				if (_SCIBackend == null)
				{
					_SCIBackend = new FrontPageSCIBackend();
				}
				if (_SCIBackend.Config == null)	// no FrontPageConfig 
					throw new Exception(_("MSGID_WVH_128EAD2C"));
				return _SCIBackend;
			}
		}
	}	
}
