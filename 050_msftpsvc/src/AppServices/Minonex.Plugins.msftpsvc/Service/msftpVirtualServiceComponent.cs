using System;
using System.Runtime.Remoting;
using System.Collections;
using Minonex.WVH;
using Minonex.WVH.ServicePlugin;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.Services.msftpsvc;
using LanmeFen.Backend;
using LanmeFen.WVH;
using LanmeFen;
using SyteFen;
using System.IO;
using LanmeFen.DataBase;

namespace Minonex.Services.msftpsvc.Backend
{
    /// <summary>
    /// backend virtualservicecomponent plugin.
    /// </summary>

   public class msftpVirtualServiceComponent : VirtualServiceComponent
   {
      /// <summary>
      /// delegate definition to add hostrecord.
      /// </summary>

      public delegate int AddHostRecordDelegate(string zone,
         string host,
         string ipaddress,
         bool updatereverse);

      /// <summary>
      /// delegate definition to delete host record.
      /// </summary>

      public delegate int DeleteHostRecordDelegate(string zone,
         string host,
         string ipaddress);

      /// <summary>
      /// Property representing the ftp index.
      /// </summary>

      [Export]
      public int FtpIndex
      {
         get
         {
           return config.Index;
         }
      }

      /// <summary>
      /// Domain FST Path.
      /// </summary>

      private string m_domainfstpath
      {
         get
         {
            return HomeDirectory();
         }
      }

      /// <summary>
      /// IP Address associated with the site.
      /// </summary>

      private string m_siteip
      {
         get
         {
            return IPAddress();
         }
      }

      /// <summary>
      /// Whether the domain is ip based or not.
      /// </summary>

      private bool m_isIpbased
      {
         get
         {
            return IPbasedType();
         }
      }

      /// <summary>
      /// Used to check the changeip settings
      /// </summary>

      private bool GlobalChangeIPNotification
      {
         get
         {
            return ChangeIPNotification();
         }
      }

      internal MSFTPVSCConfig config = null;
      private const string c_vd_xml  = "vdlist.xml";
      private const string c_ls_xml = "logsettings.xml";
      private const string c_fs = "ftproot";
      private const string c_fs_public = "Public";

      private SiteData m_site;
      private string m_SiteName;
      private msftpRemotingInterface m_RemoteObject;
      private MinonexServiceBackend m_eblib_RemoteObject;

      private ArrayList m_vdarraylist;
      private ArrayList m_vdexclusionlist;

      #region Import declarations     

      /// <summary>
      /// Import declaration for domain fst path.
      /// </summary>
      [Import("homedir",
         PluginType.Service)]
      StringProperty HomeDirectory = null;

      /// <summary>
      /// Import declaration for is ip based or not.
      /// </summary>
      [Import("IsIpbased",
         PluginType.Service)]
      BoolProperty IPbasedType = null;

      /// <summary>
      /// Import declaration for ip address associated with the domain.
      /// </summary>
      [Import("ip",
         PluginType.Service)]
      StringProperty IPAddress = null;

      /// <summary>
      /// Import delcaration for GlobalChangeIPNotification     
      /// </summary>
      [Import("GlobalChangeIPNotification",
	      PluginType.Service)]
      BoolProperty ChangeIPNotification = null;

      /// <summary>
      /// Import delegate for add host record.
      /// </summary>
      [Import("AddHostRecord", PluginType.Backend, "msdns", optional=true)]
      AddHostRecordDelegate AddHostRecord = null;

      /// <summary>
      /// Import delegate for delete host record.
      /// </summary>
      [Import("DeleteHostRecord", PluginType.Backend, "msdns", optional=true)]
      DeleteHostRecordDelegate DeleteHostRecord = null;

      #region Get Ftp dir level VSC parameters

      /// <summary>
      /// Import list function to get the list of config objects from given search
      /// object.
      /// </summary>
      [Import("ListGlobalVirtualServiceComponentUserData", PluginType.Function, "ConfigManager")]
      ConfigListGlobalVirtualServiceComponentUserData ListGlobalVirtualServiceComponentUserData = null;

      #endregion

      #endregion

      #region svcmethods

      /// <summary>
      /// Exported delegate returning the url for a given key.
      /// </summary>
      [Export]
      StringString GetFMMSFTPSVCURL = null;
     #endregion svcmethods

      #region constructor
      /// <summary>
      /// VirtualServiceComponent constructor.
      /// </summary>
      /// <param name="vscData">The service data of the VirtualServiceComponent.</param>
      /// <param name="vs">The Virtual Service under the VirtualServiceComponent.</param>
      /// <param name="site">The site under which the Virtual Service is.</param>
      public msftpVirtualServiceComponent(VirtualServiceComponentData vscData,
                                           IVirtualService vs,
                                           SiteData site)
          : base(vscData, vs, site)
      {
         string scomname = vscData.ServerName;
         m_site = site;
         m_SiteName = site.Name;

         if (Constants.APPLIANCE_MODE == true)
         {
            m_RemoteObject = new msftpBackendServer();
            m_eblib_RemoteObject = new MinonexServiceBackend();
         }
         else
         {
            m_RemoteObject = (msftpRemotingInterface)Activator.GetObject(
               typeof (msftpRemotingInterface),
               "tcp://" + scomname + ":19638/msftpBackendServer");
            m_eblib_RemoteObject = (MinonexServiceBackend)Activator.GetObject(
               typeof(ServiceBackendInterface),
               "tcp://" + scomname + ":19638/MinonexServiceBackend");
         }
      }
      #endregion constructor

      #region vsc methods

      /// <summary>
      /// Performs the actual provision on the file system.  
      /// This sets up ftp root for this site
      /// </summary>
      /// <returns> void </returns>
      [ExecutionTimeoutAttribute(ExecutionTimeoutType.UnlimitedTimeout)]
      public override void Provision()
      {
         ActionLog.Info(
            "Provisioning FTP for Organization {0}", m_SiteName);
         Hashtable ht = new Hashtable();
         Config2Hashtable(ref ht);
         ht.Add("AnonymousUserName", "F#" + m_site.OUID.ID);

         config.UploaderGrpName = "uploaders#" + m_site.OUID.ID;
         ht.Add("UploaderGrpName", config.UploaderGrpName);
         ht.Add("IPBased", m_isIpbased);
         ht.Add("IPAddress", m_siteip);
         ht.Add("SiteName", m_site.Name);
         ht.Add("ShortSiteName", m_site.ShortName);
         ht.Add("DefaultLogonDomain", "\\");
         ht.Add ("DomainFSTPath", m_domainfstpath);
         ht.Add ("HomeDir", m_domainfstpath + "\\" +
                 FTPConstants.FTPROOT);
         ht.Add ("LogFileDirectory", m_domainfstpath + "\\" +
                 FTPConstants.LOGFILESDIR);
         ht.Add("AdminUserName", m_site.AdminUserName);
         var port = Convert.ToInt32(ht["Port"].ToString ());

         //If the organization is name-based and create org request has
         //specifically asked to create FTP Service on port 21(that is 
         //default site) throw an error.
         if (false == m_isIpbased && port == (int) FtpPort.DefaultFtpPort)
         {
            throw new FTPOrgProvisionInvalidPortException(m_site.Name, port.ToString ());
         }

         try
         {
            m_RemoteObject.Provision(ref ht);
         }
         catch (Exception ioe)
         {
            ActionLog.Err(ioe.Message);
            throw new FTPOrgProvisionException(ioe.Message);
         }

         config.Index = (int)ht["Index"];
         config.URL = (string)ht["URL"];
         config.FtpPort = (int)ht["Port"];
         config.CurrentUsersCount = 0;
         if (Convert.ToInt64(ht["MaxConnections"]) > 0xFFFFFFFFL)
         {
            config.MaxConnections = (int)MaxConnections.Maxconnections;
         }

         try
         {
            if (AddHostRecord != null)
            {
               AddHostRecord (m_SiteName, "ftp", m_siteip, false);
            }
         }
         catch
         {
            ActionLog.Warn ("Unable to update DNS records");
         }

      }

      /// <summary>
      ///   Implementation of virtualservicecomponent.updateItems.
      /// </summary>
      /// <param name="items">
      ///   The items to update
      /// </param>
      /// <param name="oldConfig">
      ///   The old config.
      /// </param>
/// <returns>
      ///   void
      /// </returns>
      [ExecutionTimeoutAttribute(ExecutionTimeoutType.UnlimitedTimeout)]
      protected override void UpdateItems(string[] items, IPluginConfig oldConfig)
      {
         MSFTPVSCConfig oldConfigLocal = (MSFTPVSCConfig)oldConfig;

         if (false == m_isIpbased && config.FtpPort == (int) FtpPort.DefaultFtpPort)
         {
            throw new FTPOrgProvisionInvalidPortException(m_site.Name, config.FtpPort.ToString ());
         }

         ActionLog.Info ("msftpVirtualServiceComponent::UpdateItems begin");

         var ht = new Hashtable();
         foreach (string item in items)
         {
            switch (item)
            {
            case "MaxConnections":
               if (Convert.ToInt64(config.MaxConnections) > 0xFFFFFFFFL)
               {
                  config.MaxConnections = (int)MaxConnections.Maxconnections;
               }
               ht.Add ("MaxConnections", config.MaxConnections);
               break;
            case "SiteLogs":
               ht.Add("SiteLogs", config.SiteLogs);
               break;
            case "LogType":
               ht.Add("LogType", config.LogType);
               break;
            case "Timeout":
               ht.Add("ConnectionTimeout", config.Timeout);
               break;
            case "MessageWelcome":
               ht.Add("GreetingMessage", config.MessageWelcome);
               break;
            case "MessageExit":
               ht.Add("ExitMessage", config.MessageExit);
               break;
            case "MessageMaxClients":
               ht.Add("MaxClientsMessage", config.MessageMaxClients);
               break;
            case "AnonymousConnections":
               ht.Add("AllowAnonymous", config.AnonymousConnections);
               break;
            case "FtpPort":
               if (config.FtpPort == (int) FtpPort.InvalidFtpPort)
               {
                  config.FtpPort = oldConfigLocal.FtpPort;
                  break;
               }
               ht.Add("Port", config.FtpPort);
               break;
            case "IISPermRead":
               ht.Add("AccessRead", config.IISPermRead);
               break;
            case "IISPermWrite":
               ht.Add("AccessWrite", config.IISPermWrite);
               break;
            case "UserIsolationMode":
               ht.Add("UserIsolationMode", config.UserIsolationMode);
               break;
            }
         }
		 ht.Add("Index", config.Index);
		 ht.Add("IPBased", m_isIpbased);
         ht.Add("IPAddress", m_siteip);
         ht.Add("SiteName", m_site.Name);
         ht.Add("AdminUserName", m_site.AdminUserName);
         try
         {
            m_RemoteObject.UpdateItems(ref ht);
         }
         catch (Exception ioe)
         {
            ActionLog.Err(ioe.Message);
            throw new FTPOrgUpdateException(ioe.Message);
         }
         if (ht.ContainsKey("URL"))
         {
            config.URL = (string)ht["URL"];
         }
      }

      /// <summary>
      ///   Implementation of virtualservicecomponent.destroy.
      /// </summary>
      /// <returns>
      ///   void
      /// </returns>
      [ExecutionTimeoutAttribute(ExecutionTimeoutType.UnlimitedTimeout)]
      public override void Destroy()
      {
         ActionLog.Info("msftpVirtualServiceComponent::Destroy called");

         try
         {
            CleanupUploaders();
            var ht = new Hashtable();
            ht.Add("Index", config.Index);
            ht.Add("AdminUserName", m_site.AdminUserName);
            ht.Add("AnonymousUserName", "F#" + m_site.OUID.ID);
            ht.Add("UploaderGrpName", "uploaders#" + m_site.OUID.ID);
            ht.Add ("HomeDir", m_domainfstpath + "\\" +
                    FTPConstants.FTPROOT);
            ht.Add("DomainFSTPath", m_domainfstpath);
            ht.Add("IPBased", m_isIpbased);
            m_RemoteObject.Destroy(ht);
         }
         catch (Exception e)
         {
            ActionLog.Warn("Failed to remove FTP. Error : {0}", e.Message);
         }

         try
         {
            if (DeleteHostRecord != null)
            {
               DeleteHostRecord (m_SiteName, "ftp", m_siteip);
            }
         }
         catch
         {
            ActionLog.Warn ("Unable to update DNS records");
         }

         try
         {
            CleanupUserVDirs (false);
         }
         catch (Exception e)
         {
            ActionLog.Warn ("Failed to remove User Virtual Dirs. Error : {0}", e.Message);
         }
      }

      /// <summary>
      /// Implementation of virtualservicecomponent.start.
      /// </summary>
      /// <returns>
      /// void
      /// </returns>
      [ExecutionTimeoutAttribute((ExecutionTimeoutType)60000)]
      public override void Start()
      {
         ActionLog.Info("msftpVirtualServiceComponent::Start called");

         var ht = new Hashtable();
         ht.Add("Index", config.Index);
         ht.Add("AllusersGroup", "Allusers@" + m_site.ShortName);
         ht.Add("IPBased", m_isIpbased);
         m_RemoteObject.Start(ht);
      }

      /// <summary>
      /// Implementation of virtualservicecomponent.stop.
      /// </summary>
      /// <returns>
      /// void
      /// </returns>
      [ExecutionTimeoutAttribute((ExecutionTimeoutType)60000)]
      public override void Stop()
      {
         ActionLog.Info("msftpVirtualServiceComponent::Stop called");

         var ht = new Hashtable();
         ht.Add("Index", config.Index);
         ht.Add("AllusersGroup", "Allusers@" + m_site.ShortName);
         ht.Add("IPBased", m_isIpbased);
         m_RemoteObject.Stop(ht);
      }

      /// <summary>
      ///   Implementation of virtualservicecomponent.refresh.
      /// </summary>
      /// <returns>
      ///   void
      /// </returns>
      [ExecutionTimeoutAttribute(ExecutionTimeoutType.UnlimitedTimeout)]
      public override void Refresh()
      {
         ActionLog.Info ("msftpVirtualServiceComponent::Refresh called");
      }

      /// <summary>
      /// Export the configuration, users folder path, anonymous folder
      /// and virtual directories.
      /// </summary>
      /// <param name='datafolderpath'>Temporary folder to export in</param>
/// <returns> void </returns>
      [ExecutionTimeoutAttribute(ExecutionTimeoutType.UnlimitedTimeout)]
      public override void Export
        (string datafolderpath)
      {
         ActionLog.Info ("msftpVirtualServiceComponent :: Export called");
         ActionLog.Info ("data folder path : {0}", datafolderpath);

         //Export the virtual directory hastable
         try
         {
            string vdfilepath = string.Format ("{0}\\{1}",datafolderpath, c_vd_xml);
            ExportVirtualDirectories (vdfilepath);
         }
         catch (Exception e)
         {
            ActionLog.Warn ("Unable to export virtual directories. Error: {0}", e.Message);
         }


         //Export the log settings and other values
         if (config.SiteLogs == true)
         {
            try
            {
               string logscfilepath = string.Format ("{0}\\{1}", datafolderpath, c_ls_xml);
               ExportLogScheduleSettings (logscfilepath);
            }
            catch (Exception e)
            {
               ActionLog.Warn ("Unable to export log schedule settings. Error: {0}", e.Message);
            }
         }


         //Export the file system from ftproot and Public
         try
         {
            string srcpath = string.Format ("{0}\\{1}",m_domainfstpath, FTPConstants.FTPROOT);
            string destpath = string.Format ("{0}\\{1}",datafolderpath, c_fs);
            m_eblib_RemoteObject.RecursiveDirectoryCopy (srcpath, destpath, null);

            srcpath = string.Format ("{0}\\{1}",m_domainfstpath, FTPConstants.PUBLICDIR);
            destpath = string.Format ("{0}\\{1}",datafolderpath, c_fs_public);
            m_eblib_RemoteObject.RecursiveDirectoryCopy (srcpath, destpath, null);
         }
         catch (Exception e)
         {
            ActionLog.Warn ("Unable to export file system data. Error: {0}", e.Message);
         }

      }

      /// <summary>
      /// Import the configuration, users folder path, anonymous folder
      /// and virtual directories.
      /// </summary>
      /// <param name='datafolderpath'>Temporary folder to import from</param>
/// <returns> void </returns>
      [ExecutionTimeoutAttribute(ExecutionTimeoutType.UnlimitedTimeout)]
      public override void Import
        (string datafolderpath)
      {
         ActionLog.Info ("msftpVirtualServiceComponent :: Import called");
         ActionLog.Info ("data folder path : {0}", datafolderpath);

         //Import the file system from ftproot and Public
         try
         {
            string srcpath = string.Format ("{0}\\{1}",datafolderpath, c_fs);
            string destpath = string.Format ("{0}\\{1}",m_domainfstpath, FTPConstants.FTPROOT);
            m_eblib_RemoteObject.RecursiveDirectoryCopy (srcpath, destpath, null);

            srcpath = string.Format ("{0}\\{1}",datafolderpath, c_fs_public);
            destpath = string.Format ("{0}\\{1}",m_domainfstpath, FTPConstants.PUBLICDIR);
            m_eblib_RemoteObject.RecursiveDirectoryCopy (srcpath, destpath, null);
         }
         catch (Exception e)
         {
            ActionLog.Warn ("Unable to import file system data. Error: {0}", e.Message);
         }

         //Import the virtual directory hastable
         try
         {
            string vdfilepath = string.Format ("{0}\\{1}",datafolderpath, c_vd_xml);
            ImportVirtualDirectories (vdfilepath);
         }
         catch (Exception e)
         {
            ActionLog.Warn ("Unable to import virtual directories. Error: {0}", e.Message);
         }

         //Import the log settings and other values
         if (config.SiteLogs == true)
         {
            try
            {
               string logscfilepath = string.Format ("{0}\\{1}", datafolderpath, c_ls_xml);
               ImportLogScheduleSettings (logscfilepath);
            }
            catch (Exception e)
            {
               ActionLog.Warn ("Unable to import log schedule settings. Error: {0}", e.Message);
            }
         }

      }

      #endregion vsc methods

      #region svc methods

      /// <summary>
      /// create virtual directory on ftproot
      /// </summary>
      /// <param name="ed">
      /// The edictionary from which virtual directory name, path and rights to
      /// be created is retrieved.
      /// </param>
      /// <returns>
      /// void
      /// </returns>
      [SvcMethod(UpdateMode.Recursive)]
      public void CreateVirtualDirectory(LanmeFen.WVH.EDictionary ed)
      {
         VirtualDirectoryInfo vdvi = new VirtualDirectoryInfo(ed);
         var ht = new Hashtable();
         ht.Add("Name", vdvi.Name);
         ht.Add("ParentPath", vdvi.ParentPath);
         string siteroot = FormatPath(vdvi.HomeDir);
         EnsureInsideSiteFolder(siteroot);
         ht.Add("Path", siteroot);
         ht.Add("Index", config.Index);
         ht.Add("DomainFSTPath", m_domainfstpath);
         ht.Add("AccessRead", vdvi.IISPermRead);
         ht.Add("AccessWrite", vdvi.IISPermWrite);
         ActionLog.Info ("Creating ftp virtual directory {0}", vdvi.Name);
         m_RemoteObject.CreateVirtualDirectory(ht);
      }

      /// <summary>
      /// remove virtual directory from ftpsvc
      /// </summary>
      /// <param name="parentpath">
      /// The parent path of the virtual directory.
      /// </param>
      /// <param name="name">
      /// The name of the virtual directory
      /// </param>
      /// <returns>
      /// void
      /// </returns>
      [SvcMethod(UpdateMode.Recursive)]
      public void RemoveVirtualDirectory(string parentpath, string name)
      {
         ActionLog.Info ("Deleting ftp virtual directory {0}", name);
         m_RemoteObject.RemoveVirtualDirectory(config.Index, parentpath, name);
      }

      /// <summary>
      /// list virtual directory files and directories
      /// this methods returns hashtable withvirtual direcotry and
      /// files name
      /// </summary>
      /// <param name="curdir">
      /// The current directory whose subdirs/files are to be listed.
      /// </param>
      /// <returns>
      /// EDictionary
      /// </returns>
      [SvcMethod(UpdateMode.Recursive)]
      public EDictionary ListVirtualDirectory(string curdir)
      {
         Hashtable ht = m_RemoteObject.ListVirtualDirectory(config.Index,
                                                            curdir, m_domainfstpath);
         return (EDictionary)ht;
      }

      /// <summary>
      /// get the path and rights of virtual directory.
      /// </summary>
      /// <param name="parentpath"> The parent path of the virtual directory </param>
      /// <param name="name"> The name of the virtual directory whose
      /// attributes are to be retreived</param>
      /// <returns>
      /// VirtualDirectoryInfo
      /// </returns>
      [SvcMethod(UpdateMode.Recursive)]
      public VirtualDirectoryInfo GetVirtualDirectoryPath(string parentpath, string name)
      {
         Hashtable ht = m_RemoteObject.GetVirtualDirectoryPath(config.Index,
            parentpath, name);
         string fst = (string)ht["Path"];
         if (!(fst.ToUpper ().StartsWith(m_domainfstpath.ToUpper ())))
         {
         	throw new Exception();
         }
         fst = fst.Remove(0, m_domainfstpath.Length);
         if (fst == "")
         {
            fst = "\\";
         }
		 VirtualDirectoryInfo vdvi = new VirtualDirectoryInfo();
         vdvi.Name = name;
         vdvi.HomeDir = fst;
         //if parentpath and name are null then this refers to the root
         //directory itself.
         if (parentpath == null && name == null)
         {
            vdvi.ParentPath = "/";
         }
         else
         {
            vdvi.ParentPath = parentpath;
         }
         vdvi.IISPermRead = (bool)ht["AccessRead"];
         vdvi.IISPermWrite = (bool)ht["AccessWrite"];
         return vdvi;
      }

      /// <summary>
      /// set the path and rights of virtual directory
      /// </summary>
      /// <param name="ed">
      /// The edictionary from which virtual directory name, path and rights to
      /// be set is retrieved.
      /// </param>
      /// <returns>
      /// void
      /// </returns>
      [SvcMethod(UpdateMode.Recursive)]
      public void SetVirtualDirectoryPath(LanmeFen.WVH.EDictionary ed)
      {
         VirtualDirectoryInfo vdvi = new VirtualDirectoryInfo(ed);
         var ht = new Hashtable();
         ht.Add("Name", vdvi.Name);
         string siteroot = FormatPath(vdvi.HomeDir);
         EnsureInsideSiteFolder(siteroot);
         ht.Add("Path", siteroot);
         ht.Add("Index", config.Index);
         ht.Add("DomainFSTPath", m_domainfstpath);
         ht.Add("AccessRead", vdvi.IISPermRead);
         ht.Add("AccessWrite", vdvi.IISPermWrite);
         ActionLog.Info ("Setting properties for virtual directory {0}", vdvi.Name);
         m_RemoteObject.SetVirtualDirectoryPath(ht);
      }

      /// <summary>
      /// Service method for getting viewlogurl.
      /// </summary>

      [SvcMethod(UpdateMode.Recursive)]
      public string GetViewLogURL()
      {
         if (GetFMMSFTPSVCURL == null)
         {
            return "";
         }
         return GetFMMSFTPSVCURL("FTPLOGFOLDER");
      }

      /// <summary>
      /// Service method for the disk usage of each FTP user's home directory.
      /// </summary>
      [SvcMethod(UpdateMode.Recursive)]
      public EDictionary GetUserDiskUsage()
      {
         EDictionary usage = new EDictionary();
         foreach (VirtualServiceComponentUserData user in GetUserList())
         {
            MSFTPVSCUserConfig userConf = (MSFTPVSCUserConfig)user.config.GetMapper(typeof(MSFTPVSCUserConfig));
            usage.Add(user.UserName, m_eblib_RemoteObject.GetDirectoryDiskUsage(userConf.homedir));
         }
         return usage;
      }

      /// <summary>
      /// Service method to set log schedule details.
      /// </summary>
      /// <param name="index">
      /// The index of the ftpsvc to which this log settings apply.
      /// </param>
      /// <param name="fileperiod">
      /// The log file period (hourly/daily/weekly/monthly/ maxsize)
      /// </param>
      /// <param name="filesize">
      /// The log file size after which a new log file is started.
      /// </param>
      /// <returns>
      /// void
      /// </returns>
      [SvcMethod(UpdateMode.Recursive)]
      public void SetLogSchedule(int index, int fileperiod,
                                 int filesize)
      {
         var logsettings = new Hashtable();
         logsettings.Add("LogFilePeriod", fileperiod);
         logsettings.Add("LogFileTruncateSize",
                            filesize * FTPConstants.BYTESINMB);
         m_RemoteObject.SetLogSchedule(index, logsettings);
      }

      /// <summary>
      /// Service method to get the log file period.
      /// </summary>
      /// <param name="index">
      /// The index of the ftpsvc to which this log settings apply.
      /// </param>
      /// <returns>
      /// int
      /// </returns>
      [SvcMethod(UpdateMode.Recursive)]
      public int GetLogSchedule(int index)
      {
         return m_RemoteObject.GetLogScheduleProperty(index, "LogFilePeriod");
      }

      /// <summary>
      /// Service method to get the log file size.
      /// </summary>
      /// <param name="index">
      /// The index of the ftpsvc to which this log settings apply.
      /// </param>
      /// <returns>
      /// int
      /// </returns>
      [SvcMethod(UpdateMode.Recursive)]
      public int GetLogFileSize(int index)
      {
         int size =  m_RemoteObject.GetLogScheduleProperty(index,
                                                       "LogFileTruncateSize");
         return size/FTPConstants.BYTESINMB;

      }

      #endregion svc methods

      #region private methods

      /// <summary>
      /// Method is called whenever IP address of the site is changed.
      /// Target is to remove the IP based site and convert it to a name
      /// based Site.
      /// </summary>
      /// <param name="oldip"> Old IP address for the site</param>
      /// <param name="newip"> The new IP Address for the site</param>
      /// <returns></returns>
      [Import("changeip", PluginType.Service, "WebHosting")]
      private void changeip(string oldip, string newip)
      {
         if (!GlobalChangeIPNotification && config.Index != 0)
         {
            ActionLog.Info("Changing IP for msftp");
            var ht = new Hashtable();
            ht.Add("IPBased", true);
            ht.Add("IPAddress", newip);
            ht.Add("SiteName", m_site.Name);
            ht.Add("Port", "21");
            ht.Add("Index", config.Index);
            if (m_isIpbased == false)
            {
               ht.Add("ConvertToIPBased", "1");
               ht.Add("AdminUserName", m_site.AdminUserName);
            }
            try
            {
               m_RemoteObject.UpdateItems(ref ht);
               CleanupUserVDirs(true);
            }
            catch (Exception ioe)
            {
               ActionLog.Err(ioe.Message);
            }
            config.FtpPort = 21;
            config.URL = (string)ht["URL"];
         }
      }

      /// <summary>
      /// Removes the virtual directories of users, if any
      /// </summary>
      /// <returns> void </returns>
      private void CleanupUserVDirs (bool bremoveperm)
      {
         var vdlist = GetUserList ();

         ActionLog.Info("User list = " + vdlist.Length);

         foreach (var user in vdlist)
         {
            var mapper = (MSFTPVSCUserConfig)user.config.GetMapper(typeof(MSFTPVSCUserConfig));
            ActionLog.Info("Removing ftp virtual directory for user {0}", user.UserName);
            try
            {
               m_RemoteObject.DeleteVDUnderDefaultFTPSite(
                                       user.UserName, bremoveperm);
            }
            catch
            {
               ActionLog.Warn("{0} User Virtual Directory not getting deleted ",user.UserName);
            }
         }
      }

      /// <summary>
      /// Method removes uploaders permissions from user's
      /// homedir.
      /// </summary>
      /// <returns> void </returns>
      private void CleanupUploaders ()
      {
        var vdlist = GetUserList ();
        MSFTPVSCUserConfig msftpUserConf;
         foreach (var user in vdlist)
         {
            msftpUserConf = (MSFTPVSCUserConfig)user.config.GetMapper (typeof (MSFTPVSCUserConfig));
            if (msftpUserConf.ContentUploader)
            {
               m_RemoteObject.DisableUploader (user.UserName,
                                               config.UploaderGrpName,
                                               msftpUserConf.homedir);
            }
				}
      }

      /// <summary>
      /// Get the stat name
      /// This method would update the stat name
      /// for VSC plugin, such that it can appear
      /// on the domain usage graphs.
      /// </summary>
      /// <returns>
      /// Comma seperated string containing the stat name and the name to display
      /// on usage graph in panel.
      /// </returns>
      [Import("GetSvcCompStatName",PluginType.Service, "WebHosting")]
      private string GetSvcCompStatName ()
      {
         return "msftpbwusage,FTP traffic";
      }

      /// <summary>
      /// Method reset Panel/VSC permissions.
      /// </summary>
      /// <returns> void </returns>
      [Import("ResetVSCPermissions",
              PluginType.Service, "WebHosting")]
        private void ResetVSCPermissions ()
      {
         LocalLog.Info ("**msftpsvc: ResetVSCPermissions called");
         string anonymous = "F#" + m_site.OUID.ID;

         m_RemoteObject.SetSitePermissions(m_domainfstpath, anonymous, config.UploaderGrpName);

         VirtualServiceComponentUserData[] users = GetUserList ();

         foreach (VirtualServiceComponentUserData user in users)
         {
            if (user.Enabled)
            {
               m_RemoteObject.SetUserPermissions(m_domainfstpath + "\\" +
                  FTPConstants.FTPROOT, user.UserName, true);
            }
         }
      }



      /// <summary>
      /// Converts the config to hash table
      /// </summary>
      /// <param name="ht">
      ///the hashtable where configuration is to be stored.
      /// </param>
      /// <returns>
      /// void
      /// </returns>
      private void Config2Hashtable(ref Hashtable ht)
      {
         ht.Add("AllowAnonymous", config.AnonymousConnections);
         ht.Add("ConnectionTimeout", config.Timeout);
         ht.Add("ExitMessage", config.MessageExit);
         ht.Add("GreetingMessage", config.MessageWelcome);
         ht.Add("LogType", config.LogType);
         ht.Add("SiteLogs", config.SiteLogs);
         ht.Add("MaxClientsMessage", config.MessageMaxClients);
         ht.Add("MaxConnections", config.MaxConnections);
         ht.Add("UserIsolationMode", config.UserIsolationMode);
         ht.Add("AccessRead", config.IISPermRead);
         ht.Add("AccessWrite", config.IISPermWrite);
         ht.Add("Port", config.FtpPort);
      }

      /// <summary>
      /// Formats the string to remove "/" in path
      /// and replace it by "\" and removes extra "\"
      /// from the path at the beginning.
      /// </summary>
      /// <param name="path">path to be formatted.</param>
/// <returns>formatted path</returns>
      private string FormatPath(string path)
      {
         string newpath = path.Replace("/", "\\");
         newpath = newpath.TrimStart('\\');
         return newpath;
      }

      /// <summary>
      /// Makes sure a path relative to the domain folder resolves
      /// to a location within that folder.
      /// </summary>
      /// <param name="relpath">path relative to the domain folder.</param>
      private void EnsureInsideSiteFolder(string relpath)
      {
         string basefull = Path.GetFullPath(string.IsNullOrEmpty(m_domainfstpath) ? "." : m_domainfstpath);
         string basedir = basefull.TrimEnd('\\');
         string full = Path.GetFullPath(Path.Combine(basefull, relpath)).TrimEnd('\\');
         if (string.Compare(full, basedir, true) != 0 &&
             !full.StartsWith(basedir + "\\", StringComparison.OrdinalIgnoreCase))
         {
            throw new ArgumentException("Virtual directory path must be within the site folder");
         }
      }

      /// <summary>
      /// Returns the user list for this site
      /// </summary>
      /// <returns>User lists</returns>
      private VirtualServiceComponentUserData[] GetUserList()
      {

         var vscuDataSearch = new SearchObject();
         vscuDataSearch.AddComparison("OUID", Data.OUID.ID);
         return ListGlobalVirtualServiceComponentUserData(vscuDataSearch,
                                                          Data.ServiceComponentID);
      }

      /// <summary>
      /// This method gets the virtual directory list of the path
      /// subsequently all the subdirectories which also includes
      /// into list.
      /// </summary>
      /// <param name="parentpath">name of the parent directory</param>
/// <returns>void</returns>
      private void RecursiveVirtualDirectoryList(string parentpath)
      {
         var ArrayProps = (Hashtable)ListVirtualDirectory(parentpath);
         foreach (string key in ArrayProps.Keys)

         {
            string fullkey = string.Format("{0}/{1}", parentpath, key);

            if (IncludeInList (fullkey))
            {
               m_vdarraylist.Add(fullkey);
               RecursiveVirtualDirectoryList(fullkey);
            }
         }
         ArrayProps = null;
      }

      /// <summary>
      /// This method returns whether the virtual directory should
      /// be included in the list or not.
      /// The check is mainly to make sure that vd's pointing to
      /// user's home dir on anonymous homedir are not exported.
      /// </summary>
      /// <param name="vdpath">name of the parent virtual directory</param>
/// <returns>true if virtual directory is to be included in the list.</returns>
      ///
      private bool IncludeInList (string vdpath)
      {
         foreach (string listitem in m_vdexclusionlist)
         {
            if (string.Compare (listitem, vdpath, true) == 0)
            {
	            return false;
            }
         }
         return true;
      }

      /// <summary>
      /// This method is used to export all the virtual direcotyr
      /// on the file system.
      /// </summary>
      /// <param name="vdfilepath">name of the file where data about
      /// virtual directories are to be stored.</param>
/// <returns>void</returns>
      private void ExportVirtualDirectories (string vdfilepath)
      {
         m_vdarraylist = new ArrayList();
         m_vdexclusionlist = new ArrayList();

         //Add anonymous to exlusion list.
         m_vdexclusionlist.Add ("/anonymous"); //In ftpdefault site's root directory the anonymous directory will appear.
         VirtualServiceComponentUserData[] users = GetUserList ();
         foreach (VirtualServiceComponentUserData user in users)
         {
            m_vdexclusionlist.Add ( string.Format ("/{0}",user.UserName)); //In ftpdefault site's root directory the user directories will appear because of '\' links.
         }
         RecursiveVirtualDirectoryList("");

         var vdarraylistclone = new ArrayList();
         foreach (string vdpath in m_vdarraylist)
         {
            string vdname = System.IO.Path.GetFileName (vdpath);
            string vdparentpath = System.IO.Path.GetDirectoryName(vdpath);
            if (vdparentpath == "\\")
            {
               vdparentpath = "";
            }
            else
            {
               vdparentpath = vdparentpath.Replace ("\\","/");
            }
            VirtualDirectoryInfo vd = GetVirtualDirectoryPath (vdparentpath, vdname);
            vdarraylistclone.Add (vd.ToHashtable());
         }
         m_eblib_RemoteObject.SerializeToFile (vdfilepath, vdarraylistclone);
      }

      private void ImportVirtualDirectories (string vdfilepath)
      {
         var  vdlist = (ArrayList) m_eblib_RemoteObject.DeserializeFromFile (vdfilepath);
         foreach (Hashtable vdhtclone in vdlist)
         {
            CreateVirtualDirectory((EDictionary) vdhtclone);
         }
      }

      private void ExportLogScheduleSettings (string logscfilepath)
      {
         int logperiod = GetLogSchedule (config.Index);
         int logsize = GetLogFileSize (config.Index);
         var logschedulght = new Hashtable (2);
         logschedulght.Add ("LogFilePeriod", logperiod);
         logschedulght.Add ("LogFileTruncateSize", logsize);
         m_eblib_RemoteObject.SerializeToFile (logscfilepath, logschedulght);
      }

      private void ImportLogScheduleSettings (string logscfilepath)
      {
         var logschedulght = (Hashtable) m_eblib_RemoteObject.DeserializeFromFile (logscfilepath);
         int logperiod = (int) logschedulght["LogFilePeriod"];
         int logsize = (int) logschedulght["LogFileTruncateSize"];
         SetLogSchedule(config.Index, logperiod, logsize);
      }

      #endregion private methods
   }
}
