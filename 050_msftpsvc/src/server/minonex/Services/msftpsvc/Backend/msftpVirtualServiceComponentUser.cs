/*
 * Represents one user's FTP account on a site and carries out its lifecycle steps on a backend
 * object. The constructor gathers names, the site index and the uploader group from the site's
 * component configuration. It then obtains the backend either in-process or through .NET remoting.
 * Provision, Destroy, Start, Stop and UpdateItems each build a Hashtable of string keys and pass
 * it to the matching backend call. Provision and Destroy also raise or lower the user count held
 * in the shared site configuration.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;

using LanmeFen;
using Minonex.WVH;
using Minonex.Ftp;
using Minonex.ApplicationFramework;
using LanmeFen.Backend;
using LanmeFen.Collections;
using Minonex.WVH.Backend;
using Minonex.WVH.ServicePlugin;
using Minonex.WVH.ResourceFactory;
using Minonex.WVH.ServerPlugin;
using Minonex.WVH.ResourcePlugin;
using Minonex.WVH.ServiceBackendPlugin;

using Minonex.Services.msftpsvc;

namespace Minonex.Services.msftpsvc.Backend
{
    class msftpVirtualServiceComponentUser : VirtualServiceComponentUser
    {
        private String m_username;
        private String m_sitename;
        private int m_index;
        private String m_uploadersgrpname;
        

        #region imported properties
        /// <summary>
        /// Imported user property holding the domain's file-system path, read through the
        /// m_domainfstpath getter.
        /// </summary>
        [Import("homedir", PluginType.User)]
        StringProperty HomeDirectory = null;

        /// <summary>
        /// Built once in the constructor as the domain path plus FTPConstants.FTPROOT, so it does
        /// not follow later changes to HomeDirectory.
        /// </summary>
        private String m_homedir;
        /// <summary>
        /// Calls the imported property on every access rather than caching it, so each parameter
        /// table gets the value current at that moment.
        /// </summary>
        private String m_domainfstpath
        {
            get { return HomeDirectory.Invoke(); }
        }

        [Import("IsIpbased", PluginType.User)]
        BoolProperty IPbasedType = null;

        private bool m_isIpbased
        {
            get { return IPbasedType.Invoke(); }
        }

        #endregion

        //
        // The remote object.
        // It is created differently depending on the mode.
        //
        private msftpRemotingInterface m_RemoteObject;

        //
        // The FTP configuration for the site.
        //
        private MSFTPVSCConfig vscConfig;

        /// <summary>
        /// Per-user settings read by Provision, Start and UpdateItems; it must be assigned before
        /// those calls, because it starts as null. Provision also writes port, URL and homedir back
        /// into it.
        /// </summary>
        public MSFTPVSCUserConfig config = null;
        
        /// <summary>
        /// The component argument is cast to msftpVirtualServiceComponent, so any other
        /// IVirtualServiceComponent makes the constructor throw InvalidCastException.
        /// </summary>
        public msftpVirtualServiceComponentUser(VirtualServiceComponentUserData vscData, IVirtualServiceComponent component,
            IVirtualService service, IVirtualServiceUser vsUser, UserData userData)
            : base(vscData, component, service, vsUser, userData)
        {
            
            String serverName = vscData.ServerName;
            vscConfig = ((msftpVirtualServiceComponent)component).config;

            m_username = userData.UserName;
            m_index = vscConfig.Index;
            m_sitename = vscData.SiteName;
            m_homedir = m_domainfstpath + "\\" + FTPConstants.FTPROOT;
            m_uploadersgrpname = vscConfig.UploaderGrpName;
           

            // In appliance mode the backend runs in the same process. Otherwise
            // Activator.GetObject returns a proxy for the TCP endpoint on the server named in
            // vscData, and no connection is tried until the first backend call.
            if (Minonex.WVH.Constants.APPLIANCE_MODE)
            {
                m_RemoteObject = new msftpBackendServer();
            }
            else
            {
                //
                // Try to activate the remote object
                //
                m_RemoteObject = (msftpRemotingInterface)Activator.GetObject(typeof(msftpRemotingInterface),
                    "tcp://" + serverName + ":19638/msftpBackendServer");
            }
        }

        /// <summary>
        /// On failure the backend error is logged and replaced by FtpUserProvisionException. The
        /// config updates and the count increment below then do not run.
        /// </summary>
        public override void Provision()
        {
            ActionLog.Info("msftpVirtualServiceComponentUser::Provision called");

            String m_userhomedir;
            Hashtable parameters = new Hashtable();

            // The user's own directory is the domain path plus Users and the user name, so user
            // bob under D:\dom gives D:\dom\Users\bob.
            m_userhomedir = m_domainfstpath + "\\Users\\" + m_username;
            parameters.Add("UserHomeDir", m_userhomedir);
            parameters.Add("UserName", m_username);
            parameters.Add("Index", m_index);
            // The UserLog setting is sent under the key SiteLogs here, while UpdateItems sends it
            // under UserLog.
            parameters.Add("AccessRead", config.IISPermRead);
            parameters.Add("AccessWrite", config.IISPermWrite);
            parameters.Add("SiteLogs", config.UserLog);
            parameters.Add("ContentUploader", config.ContentUploader);
            parameters.Add("UploaderGrpName", m_uploadersgrpname);
            parameters.Add("DomainFSTPath", m_domainfstpath);
            parameters.Add("Homedir", m_homedir);
            parameters.Add("IPBased", m_isIpbased);

            try
            {
                m_RemoteObject.UserProvision(parameters);
            }
            catch (Exception e)
            {
                ActionLog.Err(e.Message);
                throw new FtpUserProvisionException(m_sitename, m_username);
            }

            config.port = vscConfig.FtpPort;
            config.URL = vscConfig.URL;
            config.homedir = m_userhomedir;

            // Counted only after the backend accepted the user. For example, a count of 3 becomes
            // 4 on success and stays 3 if UserProvision throws.
            vscConfig.CurrentUsersCount = vscConfig.CurrentUsersCount + 1;

            return;
        }
        
        /// <summary>
        /// Backend failures are only logged as warnings, so removal always completes locally.
        /// </summary>
        public override void Destroy()
        {
            ActionLog.Info("msftpVirtualServiceComponentUser::Destroy called");

            Hashtable parameters = new Hashtable();
            parameters.Add("UserHomeDir", m_domainfstpath + "\\Users\\" + m_username);
            parameters.Add("UserName", m_username);
            parameters.Add("Index", m_index);
            parameters.Add("UploaderGrpName", m_uploadersgrpname);
            parameters.Add("IPBased", m_isIpbased);
            parameters.Add("Homedir", m_homedir);

            try
            {
                m_RemoteObject.UserDestroy(parameters);
            }
            catch (Exception e)
            {
                ActionLog.Warn(e.Message);
                //continue the execution
            }          
            // Runs even when UserDestroy failed, so 4 becomes 3 regardless of the backend outcome.
            vscConfig.CurrentUsersCount = vscConfig.CurrentUsersCount - 1;	

            return;
        }

        /// <summary>
        /// Sends the access flags along with the identity keys, and wraps any backend error in
        /// FtpUserResumeException.
        /// </summary>
        public override void Start()
        {
            ActionLog.Info("msftpVirtualServiceComponentUser::Start called");

            Hashtable parameters = new Hashtable();
            parameters.Add("UserName", m_username);
            parameters.Add("Homedir", m_homedir);
            parameters.Add("Index", m_index);
            parameters.Add("AccessRead", config.IISPermRead);
            parameters.Add("AccessWrite", config.IISPermWrite);

            try
            {
                m_RemoteObject.UserStart(parameters);
            }
            catch (Exception e)
            {
                ActionLog.Err(e.Message);
                throw new FtpUserResumeException(m_username, e);
            }
        }
        
        /// <summary>
        /// Sends only the identity keys, with no access flags, and wraps errors in
        /// FtpUserSuspendException.
        /// </summary>
        public override void Stop()
        {
            ActionLog.Info("msftpVirtualServiceComponentUser::Stop called");

            Hashtable parameters = new Hashtable();
            parameters.Add("UserName", m_username);
            parameters.Add("Homedir", m_homedir);
            parameters.Add("Index", m_index);

            try
            {
                m_RemoteObject.UserStop(parameters);
            }
            catch (Exception e)
            {
                ActionLog.Err(e.Message);
                throw new FtpUserSuspendException(m_username, e);
            }
        }

        /// <summary>
        /// Does nothing beyond logging, so no backend call is made.
        /// </summary>
        public override void Refresh()
        {
            ActionLog.Info("msftpVirtualServiceComponentUser::Refresh called");
            return ;
        }

        /// <summary>
        /// The table always starts with the four identity keys, and each recognised item name adds
        /// its own values. For example, items {"IISPermRead", "UserLog"} add AccessRead and
        /// UserLog. Unknown names are ignored.
        /// </summary>
        protected override void UpdateItems(String[] items)
        {
            ActionLog.Info("msftpVirtualServiceComponentUser::UpdateItems begin");           

            Hashtable parameters = new Hashtable();
            parameters.Add("UserHomeDir", m_domainfstpath + "\\Users\\" + m_username);
            parameters.Add("UserName", m_username);
            parameters.Add("Index", m_index);
            parameters.Add("UploaderGrpName", m_uploadersgrpname);

            // Hashtable.Add throws ArgumentException if a name repeats, such as ContentUploader
            // twice. That exception is raised outside the try block, so it is not wrapped in
            // FtpUserUpdateException.
            foreach (String item in items)
            {
                switch (item)
                {
                    case "UserLog":
                        {
                            parameters.Add("UserLog", config.UserLog);                            
                            break;
                        }
                    case "IISPermRead":
                        parameters.Add("AccessRead", config.IISPermRead);
                        break;

                    case "IISPermWrite":
                        parameters.Add("AccessWrite", config.IISPermWrite);
                        break;

                    // Changing the uploader setting also needs the domain path, so both values are
                    // sent together.
                    case "ContentUploader":
                        parameters.Add("DomainFSTPath", m_domainfstpath);
                        parameters.Add("ContentUploader", config.ContentUploader);
                        break;
                }
            }

            try
            {
                m_RemoteObject.UserUpdateItems(parameters);
            }
            catch (Exception e)
            {
                ActionLog.Err(e.Message);
                throw new FtpUserUpdateException(m_username, e);
            }

            ActionLog.Info("msftpVirtualServiceComponentUser::UpdateItems end");

            return;
        }
    }
}
