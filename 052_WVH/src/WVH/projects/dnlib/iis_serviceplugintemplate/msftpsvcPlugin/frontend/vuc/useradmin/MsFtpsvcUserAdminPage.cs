/*
 * Base page for user admin FTP pages, giving two lazily built wrappers: the virtual service
 * component backend and the per-user backend. Each getter creates its wrapper once per page
 * instance and throws a localized exception while that wrapper's Config is still null. Both
 * getters use the same message id.
 */
using System;

using Minonex.WVH.ServiceComponentInstance;
using LanmeFen;
using Minonex.CP;
using Minonex.CP.siteadmin.security.allow;
using Minonex.CP.useradmin;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using LanmeFen.WVH;

using Minonex.WVH.Interfaces.BasicServices.file;

namespace Minonex.Services.msftpsvc
{
	/// <summary>
	/// Summary description for MsFtpsvcUserAdminPage.
	/// </summary>
	public class MsFtpsvcUserAdminPage : VirtualServiceComponentUserPage
	{
		
        private MsFtpSvcVSCBackend _VSCBackend;

        protected  virtual MsFtpSvcVSCBackend VSCBackend
        {
            get
            {
                if (_VSCBackend == null)
                {
                    _VSCBackend = new MsFtpSvcVSCBackend();
                }
                if (_VSCBackend.Config == null)
                {
                    throw new Exception( _("MSGID_WVH_1A2B00D6"));
                }
                return _VSCBackend;
            }
        }

		private MSFTPUserBackendWrapper _VSCUBackend;

		protected virtual MSFTPUserBackendWrapper VSCUBackend
		{
			get
			{
				if (_VSCUBackend == null)
				{
					_VSCUBackend = new MSFTPUserBackendWrapper();
				}
				// This repeats the service-level check for the user wrapper, so a user page fails
				// early rather than working with an empty user configuration.
				if (_VSCUBackend.Config == null)
				{
					throw new Exception( _("MSGID_WVH_1A2B00D6"));
				}
				return _VSCUBackend;
			}
		}
	}
}
