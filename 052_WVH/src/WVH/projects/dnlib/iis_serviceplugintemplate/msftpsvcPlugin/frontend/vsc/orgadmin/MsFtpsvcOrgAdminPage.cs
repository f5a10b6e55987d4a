/*
 * Base page for organisation admin FTP pages. It creates an MsFtpSvcVSCBackend on first access,
 * reuses it afterwards, and refuses to return it while its Config is unset.
 */
using System;
using Minonex.CP;
using Minonex.CP.siteadmin;

namespace Minonex.Services.msftpsvc
{
	/// <summary>
	/// Summary description for MsFtpsvcOrgAdminPage.
	/// </summary>
	public class MsFtpsvcOrgAdminPage : VirtualServiceComponentOrgAdminPage
	{
        private MsFtpSvcVSCBackend _VSCBackend;

        protected virtual MsFtpSvcVSCBackend VSCBackend
        {
            get
            {
                if (_VSCBackend == null)
                {
                    _VSCBackend = new MsFtpSvcVSCBackend();
                }
                // Throwing here stops callers from dereferencing a null configuration later.
                if (_VSCBackend.Config == null)
                {
                    throw new Exception( _("MSGID_WVH_1A2B00D6"));
                }
                return _VSCBackend;
            }
        }
	}
}
