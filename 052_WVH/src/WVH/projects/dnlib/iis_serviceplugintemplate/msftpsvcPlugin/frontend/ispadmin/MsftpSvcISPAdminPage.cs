/*
 * Provides a backend wrapper for the service component instance that carries an MsftpSvcSCIConfig,
 * and a base page for ISP admin pages. The page creates the wrapper on first use, keeps it for the
 * rest of the request, and exposes it only once Config holds a value.
 */
using System;

using Minonex.CP;
using Minonex.CP.ispadmin;
using LanmeFen.UI;
using LanmeFen.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace  Minonex.Services.msftpsvc
{

	public class MsftpSvcSCIBackend : ServiceComponentInstanceBackendWrapper
	{
		public MsftpSvcSCIConfig Config = null;

	}


	/// <summary>
	/// Base page class for all msftp svc pages (ispadmin)
	/// </summary>
	public class MsftpSvcISPAdminPage : ServiceComponentInstancePage
	{
        /// <summary>
        /// Returns an initialized MsftpSvcSCIBackend wrapper object.
        /// </summary>
        private MsftpSvcSCIBackend _SCIBackend;
        protected virtual MsftpSvcSCIBackend SCIBackend
        {
            get
            {
                if (_SCIBackend == null)
                {
                    _SCIBackend = new MsftpSvcSCIBackend();
                }
                // The wrapper is handed out only with a configuration, so subclasses can read
                // SCIBackend.Config without checking for null.
                if (_SCIBackend.Config == null)
                {
                    throw new Exception( _("MSGID_WVH_128EAD2C"));
                }
                return _SCIBackend;
            }
        }
	}
}
