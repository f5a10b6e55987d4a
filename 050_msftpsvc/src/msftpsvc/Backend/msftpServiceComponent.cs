/*
 * Connects the service-component plugin to the FTP backend. The instance constructor chooses the
 * backend objects: in-process ones in appliance mode, otherwise TCP remoting proxies on port 19638
 * of the instance's server. VerifyAccessible, Start, Stop and Monitor call the service-control
 * methods of the MinonexServiceBackend object with the FTP service name. The first three wrap
 * failures in new exceptions, while Monitor reports them as zeros. GetOrgStatistics builds one map
 * per organization, taking values either from a file-based simulator switched on in the registry
 * or from the backend's per-organization FTP statistic.
 */
using System;
using System.Security.Principal;
using Microsoft.Win32;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using LanmeFen.Backend;
using LanmeFen.WVH;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

using SyteFen;
using LanmeFen;
using RegistryManager = LanmeFen.Backend.RegistryManager;

using System.IO;

namespace Minonex.Services.msftpsvc.Backend
{
    /// <summary>
    /// msftpServiceComponent.
    /// </summary>
    public class msftpServiceComponent : Minonex.WVH.ServiceBackendPlugin.ServiceComponent
    {
        public msftpServiceComponent(Minonex.WVH.ServiceComponentData sciData, IService service)
            : base(sciData)
        {
        }
    }

    /// <summary>
    /// msftpServiceComponentInstance.
    /// </summary>
    public class msftpServiceComponentInstance : Minonex.WVH.ServiceBackendPlugin.ServiceComponentInstance
    {

        /// <summary>
        /// Typed by the remoting interface. In appliance mode this is an msftpBackendServer created
        /// in process; otherwise it is a proxy to the object published as msftpBackendServer.
        /// </summary>
        private Minonex.Services.msftpsvc.msftpRemotingInterface m_RemoteObject;
        /// <summary>
        /// Every service-control and statistics call in this class goes through this object rather
        /// than m_RemoteObject.
        /// </summary>
        private SyteFen.MinonexServiceBackend m_eblib_RemoteObject;

        /// <summary>
        /// Stays null until something outside assigns it. GetBWTimeInterval and
        /// UpdateBWTimeInterval dereference it, so calling either one before that throws
        /// NullReferenceException.
        /// </summary>
        public MsftpSvcSCIConfig config = null;


        public msftpServiceComponentInstance(ServiceComponentInstanceData sciData)
            : base(sciData)
        {
            
            string hostServer = Data.ServerName;

            if (Constants.APPLIANCE_MODE)
            {
                m_RemoteObject = new msftpBackendServer();
                m_eblib_RemoteObject = new SyteFen.MinonexServiceBackend();                
            }
            else
            {
                // Activator.GetObject only builds a proxy and does not contact the server. An
                // unreachable host therefore shows up at the first remote call, such as the one in
                // VerifyAccessible.
                m_RemoteObject = (Minonex.Services.msftpsvc.msftpRemotingInterface)Activator.GetObject(
                typeof(Minonex.Services.msftpsvc.msftpRemotingInterface),
                "tcp://" + hostServer + ":19638/msftpBackendServer");
                
                m_eblib_RemoteObject = (SyteFen.MinonexServiceBackend)Activator.GetObject(
                typeof(SyteFen.ServiceBackendInterface),
                "tcp://" + hostServer + ":19638/MinonexServiceBackend");
            }
            


        }

        public override void VerifyAccessible()
        {
            ActionLog.Info("msftpServiceComponentInstance::VerifyAccessible called");

            try
            {
                // Only whether the call succeeds matters here. The returned status is ignored, so
                // a reachable server whose service is stopped still passes.
                m_eblib_RemoteObject.GetSCMServiceStatus(FTPConstants.SERVICENAME, 1);
            }
            catch (Exception e)
            {
                // The caught exception becomes the inner exception, so the remoting or service
                // error stays available to callers.
                Exception exception = new Exception("FTP is not responding", e);
                throw exception;
            }
        }
        protected override void UpdateItems(string[] items)
        {
        }

        public override void Stop()
        {
            ActionLog.Info("msftpServiceComponentInstance::Stop called");

            try
            {
                m_eblib_RemoteObject.StopSCMService(FTPConstants.SERVICENAME, 1);
            }
            catch (Exception e)
            {
                Exception exception = new Exception("Unable to stop FTP service", e);
                throw exception;
            }
        }

        public override void Start()
        {
            ActionLog.Info("msftpServiceComponentInstance::Start called");
            try
            {
                m_eblib_RemoteObject.StartSCMService(FTPConstants.SERVICENAME, 1);
            }
            catch (Exception e)
            {
                Exception exception = new Exception("Unable to start FTP service", e);
                throw exception;
            }
        }

        public override void Refresh()
        {
            ActionLog.Info("msftpServiceComponentInstance::Refresh called");
        }

        /// <summary>
        /// How often, in hours, the FTP bandwidth of the server's sites is sampled.
        /// </summary>
        [SvcMethod(UpdateMode.ReadOnly)]
        public int GetBWTimeInterval()
        {
            return config.ServerSamplingInterval;
        }

        /// <summary>
        /// Sets the FTP bandwidth sampling interval (hours).
        /// </summary>
        [SvcMethod(UpdateMode.Immed)]
        public void UpdateBWTimeInterval(int interval)
        {
            // Any int is stored exactly as given, including zero or a negative value.
            config.ServerSamplingInterval = interval;
        }


        public override EDictionary Monitor(string[] checknames)
        {
            ActionLog.Info("msftpServiceComponentInstance::Monitor called");

            EDictionary result = new EDictionary();
           
            // Starts false so that, if the status call fails, every check reports 0 instead of
            // Monitor throwing.
            bool serviceStatus = false;

            try
            {
                serviceStatus = m_eblib_RemoteObject.GetSCMServiceStatus(FTPConstants.SERVICENAME, 1);
            }
            catch
            {
                ActionLog.Err(
                    "Failed to get FTP Service status from server {0}", Data.ServerName);
            }

            // Every check name gets the same value: 1 when the service is running and 0 otherwise.
            // An empty checknames array yields an empty dictionary.
            for (int i = 0; i < checknames.Length; i++)
            {
                result.Add(checknames[i], (serviceStatus == true) ? (object)1 : (object)0);
            }

            return result;
        }

        /// <summary>
        /// GetStatsValue - A method to ensure increasing value 
        /// </summary>
        /// <returns>The value to be returned</returns>
        private long GetStatsValue()
        {
            string filename = @"c:\msftpsvc.dat";
            // The first call creates the file holding 0 and returns 0. Each later call adds a
            // random 0 to 999 and saves the sum, so the value never goes down; for example, a
            // stored 5000 plus 250 gives 5250.
            if(File.Exists(filename))
            {
                StreamReader reader = new StreamReader(filename);
                string value = reader.ReadLine();
                reader.Close();
                
                // An empty file makes ReadLine return null, which Convert.ToInt64 turns into 0.
                // Non-numeric text throws FormatException.
                long retval = Convert.ToInt64(value);
                Random random = new Random(DateTime.Now.Millisecond);
                retval = retval + random.Next(1000);
                StreamWriter writer = new StreamWriter(filename);
                writer.WriteLine(retval.ToString());
                writer.Close();
                return retval;
            }
            else
            {
                StreamWriter writer = new StreamWriter(filename);
                writer.WriteLine("0");
                writer.Close();
                return 0;
            }
        }
        
        private bool UseStatSimulator()
        {
            try
            {
                // Only the exact string 1 turns simulation on. A missing value or any registry
                // error counts as off.
                string value = RegistryManager.GetValue(Microsoft.Win32.Registry.LocalMachine, Constants.SDPKEY, "SimulateStats");
                if (value == "1")
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        public override OrgStatisticMap GetOrgStatistics(string[] orgNames, params string[] statisticNames)
        {
            OrgStatisticMap result = new OrgStatisticMap();
            // The registry switch is read again for each statistic of each organization. When the
            // simulator is on, each statistic receives the next increasing value from the file.
            foreach (string orgName in orgNames)
            {
                StatisticMap statisticsForSingleOrgInMap = new StatisticMap();
                foreach (string statisticName in statisticNames)
                {

                    if(UseStatSimulator())
                    {
                        LocalLog.Info("msftpsvc: Using simulator for collecting stat data");
                        statisticsForSingleOrgInMap.Add(
                            statisticName,
                            GetStatsValue());

                    }
                    else
                    {
                        LocalLog.Info("msftpsvc: Getting stat data from FTP service");
                        // GetFTPStat receives only the organization name, so the statistic name
                        // serves only as the map key.
                        statisticsForSingleOrgInMap.Add(
                            statisticName,
                            m_eblib_RemoteObject.GetFTPStat(orgName));

                    }
                }
                result.Add(orgName, statisticsForSingleOrgInMap);
            }

            return result;
        }
    }
}
