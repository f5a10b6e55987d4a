using System;
using Minonex.CP.ispadmin;

namespace Minonex.Services.w3svc
{
	//! ISP Administrative Menus under Add/Edit Service Configuration > IIS 
	/*!
		This page will manage IIS configuration at the Service Component Instance (SVC_INSTANCE) level in the
		Resource Tree.
	*/
 	public class W3SvcISPAdminPage : ServiceComponentInstancePage
	{
		private W3SvcSCIBackend _SCIBackend;
		private W3SvcSCBackend _SCBackend;
		protected virtual W3SvcSCIBackend SCIBackend
		{
			get
			{
				if (_SCIBackend == null)
				{
					_SCIBackend = new W3SvcSCIBackend();
				}
				if (_SCIBackend.Config == null)
				{
					throw new Exception(_("MSGID_WVH_128EAD2C"));
				}
				return _SCIBackend;
			}
		}

		protected virtual W3SvcSCBackend SCBackend
		{
			get
			{
				if (_SCBackend == null)
				{
					_SCBackend = new W3SvcSCBackend();
				}
				return _SCBackend;
			}
		}
	}
}
