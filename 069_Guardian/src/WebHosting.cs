/*
 * Backend of the web-hosting service for one organization site. It provisions, updates, destroys,
 * exports and imports the site's hosting by building Hashtable requests and sending them to a
 * WebHostingInterface object. That object is an in-process WebHostingRemoteService in appliance
 * mode and a .NET Remoting proxy to the hosting server otherwise, chosen in the constructor from
 * the first service component's server name. Site settings are read and written through the config
 * field (ip, currentIP, netmask, homedir, quotas, bandwidth flags); Provision fills the homedir
 * and IP fields that UpdateItems, Destroy, Export, Import and the usage queries read later. IP
 * addresses come from the user or from the IPManager plugin via GetAutomaticIP, and auto-allocated
 * ones are released on failure, on IP change and on destroy. Other plugins connect through
 * [Import] delegates and [Export] events that service components subscribe to, for example to cap
 * bandwidth or add their own disk usage and statistics.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;

using LanmeFen;
using LanmeFen.Backend;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.Remoting.WebHosting;

using Minonex.ResourceManager;
using Minonex.WVH;
using Minonex.WVH.ServicePlugin;
using Minonex.WVH.ServiceBackendPlugin;

namespace Minonex.Services.WebHosting.Backend {
	/// Virtual Service class for the WebHosting service front end. This class is an implementation of
	/// VirtualService class which is defined in the WVH 2.0 Service Backend plugin architecture. Any service shall
	/// inherit from this class.
	/// 
	/// The purpose of this VirtualService is to provide WebHosting to the user.
	/// 
	/// All inheriting class must override the following abstract methods to do any service specific provisioning.
	/// 
	///   public override void Provision() { }
    ///   public override void GetUsageAndAllocations(QuotaData[] quotas) { }
    ///   public override void Destroy() { }
    ///   public override Hashtable GetBandwidthUsage(DateTime start, DateTime end) { }

    public class WebHostingVirtualService : VirtualService {

		#region Private attributes
		// Member Variables
		private const string c_fs = "fsdata";
        /// <summary>
        /// Site this service instance belongs to; its Name, ShortName and AdminUserName are sent to
        /// the hosting server and written to the logs.
        /// </summary>
        private SiteData m_site;
		/// <summary>
		/// Hosting server name read from the first service component in the constructor; it forms
		/// the remoting URL and is copied to config.Server during Provision.
		/// </summary>
		private string m_server;
        /// <summary>
        /// Every hosting operation goes through this object; it is chosen once in the constructor
        /// and used by all verbs and usage queries.
        /// </summary>
        private Minonex.Remoting.WebHosting.WebHostingInterface m_RemoteObject;
        #endregion

		#region Public attributes

		//quick write access to the 'members' object
        private WebHostingConfig config = null;

		/// <summary>
		/// Backing value for the exported ConfigDir property; starts as an empty string and changes
		/// only through its setter.
		/// </summary>
		private string m_exportConfigDir = "";
		[Export]
		public string ConfigDir 
		{ 
			get 
			{ 
				return m_exportConfigDir; 
			}
			set
			{
			    m_exportConfigDir = value;
			}
		}

        /// <summary>
        /// Instantiator passed to the constructor; GetUserDiskUsage asks it for the site's users,
        /// and other plugins reach it through WVSCInstantiator.
        /// </summary>
        public VSCInstantiator m_wvsci = null;
        [Export] public VSCInstantiator WVSCInstantiator { get { return m_wvsci; } }
        #endregion
		////
		// Constructor

        public WebHostingVirtualService(VirtualServiceInfo info, SiteData site, VSCInstantiator i) : base(info, site, i) {

            m_site = site;
            m_wvsci = i;

            // extract the remote server name from the components
            // I am assuming that the components will not be assigned to
            // OU who are not using the service, therefore I am not
            // checking for enabled-ness

            try {
                // Only the first component supplies the server name; with an empty list m_server
                // stays unset. Any failure while reading it is logged and replaced by a generic
                // unknown-server exception, so the original message reaches only the action log.
                IComponent[] components = ComponentList(true);
                if (components.Length != 0) {
                    m_server = ((IVirtualServiceComponent) ComponentList(true)[0]).Data.ServerName;
                }
            } catch ( Exception e ) {
                ActionLog.Err(e.Message);
                throw new Exception("Unknown hosting server specified");
            }

            // In appliance mode the hosting code runs in this process, so a local
            // WebHostingRemoteService is created; otherwise a proxy to the WebHosting endpoint on
            // m_server at the port in the URL is obtained. Activator.GetObject only builds the
            // proxy, so an unreachable server shows up on the first call, not here.
            if (Minonex.WVH.Constants.APPLIANCE_MODE) {
                m_RemoteObject = new WebHostingRemoteService();
            } else {
                m_RemoteObject = (Minonex.Remoting.WebHosting.WebHostingInterface) Activator.GetObject(typeof(Minonex.Remoting.WebHosting.WebHostingInterface), "tcp://" + m_server + ":19638/WebHosting");
            }
        }

		#region Service 'verbs'

		// Provision the service at the remote hosting server

        [ExecutionTimeout(600000)]
        public override void Provision() {
            // Creates the site on the hosting server: checks the bandwidth quota, chooses the IP
            // and netmask, sends one ProvisionWebHosting request, then registers the name-based IP
            // or DNS record as the mode requires. The site tree is the server's data path with
            // outer backslashes trimmed plus \Domains\ and the site name; a data path of D:\Data\
            // and a site named example give D:\Data\Domains\example, with the web root in ROOT,
            // configuration in Config and user folders in ROOT\Users.
            String oudatamountpath;
            bool allocated = false;
            config.Server = m_server;  // find this out later if and when we need it
            ActionLog.Info("Provisioning organization : " + m_site.Name);

            string wvhdatapath = m_RemoteObject.GetWvhDataPath();
            String netmask;
            String ip;
            oudatamountpath = wvhdatapath.Trim(new char[]{'\\'}) + @"\Domains\" + m_site.Name;

			// A zero bandwidth quota is rejected before any IP is allocated or the site is
			// created, so nothing has to be undone.
			if ( config.BandwidthQuota == 0 )
			{
				throw new Exception("Error:Maximum bandwidth cannot be set to zero.");

			}

            // Allocate IP address
            if (config.IsIpbased) {
                // IPSelection true means the user picked the address in config.ip, which must not
                // be blank; the netmask is then the server's own subnet mask.
                if (config.IPSelection) {
                    ip = config.ip;
                    if (ip.Trim().Length == 0) {
                        throw new Exception("IP adress for theIP Based site not specified.");
                    }
                    netmask = m_RemoteObject.GetServerSubnet();
                } else {
                    // Automatic choice takes an address from the IP manager in the server's
                    // subnet; allocated records that this call owns it and must release it if
                    // provisioning fails.
                    Hashtable ipSubnetMask = GetAutomaticIP();
                    ip = (string) ipSubnetMask["ip"];
                    netmask = (string) ipSubnetMask["netmask"];
                    allocated = true;
                }
            } else {
                // Name-based sites share one address: the appliance's name-based IP or, outside
                // appliance mode, the server's own IP.
                if (Minonex.WVH.Constants.APPLIANCE_MODE) {
                    ip = m_RemoteObject.GetNameBasedIP();
                } else {
                    ip = m_RemoteObject.GetServerIPAddress();
                }
                netmask = m_RemoteObject.GetServerSubnet();
            }
            config.netmask = netmask;
            config.currentIP = config.ip = FormateIP(ip);

            // Setup the full path
            config.homedir = oudatamountpath + @"\ROOT";
            // Request sent to the hosting server; every path is under the site tree computed
            // above, and diskquota is passed on unchanged from config.
            Hashtable dict = new Hashtable();
            dict.Add("ip", config.ip);
            dict.Add("isipbased", config.IsIpbased);
            dict.Add("netmask", config.netmask);
            dict.Add("homedir", config.homedir);
            dict.Add("domainfstpath", oudatamountpath);
            dict.Add("siteshortname", m_site.ShortName);
            dict.Add("configdir", oudatamountpath + @"\Config");
            dict.Add("userdir", oudatamountpath + @"\ROOT\Users");
            dict.Add("adminname", m_site.AdminUserName);
            dict.Add("diskquota", config.DiskQuota);

            try{
                m_RemoteObject.ProvisionWebHosting(ref dict);
            }
            catch (Exception e){
                // On failure only an address this call took from the IP manager is released; a
                // user-chosen or shared name-based address is left alone. The rethrown exception
                // keeps the message but not the original type or stack.
                ActionLog.Err(e.Message);
                if (allocated) {
                    // Deallocate the IP, in case there was an exception
                    Release(config.ip);
                }
                throw new Exception(e.Message);
            }

            // In appliance mode a name-based site is registered against the shared name-based IP
            // with false; Destroy and UpdateItems make the same call with true when a site leaves
            // that IP. A failure here is rethrown with a fixed message after the site already
            // exists on the server.
            if (Minonex.WVH.Constants.APPLIANCE_MODE && !config.IsIpbased) {
                try {
                    m_RemoteObject.UpdateNameBasedIPList(config.ip, false);
                } catch (Exception e) {
                    ActionLog.Err(e.Message);
                    throw new Exception(string.Format("Error while updating namebased IP list"));
                }
            }

            // In unify mode, and only when the DNS trigger is bound, a host record for the site
            // name is added; the reverse record is updated only for IP-based sites. The returned
            // int is not checked.
            if (Minonex.WVH.Constants.UNIFY_MODE && (AddHostRecord != null)) {
                //add a host record to dns for this site here
				AddHostRecord(m_site.Name, "", config.ip, (config.IsIpbased) ? true : false);
            }

            // The user count restarts at zero for a new site; GetUsageAndAllocations reports it
            // for the user quota.
            config.CurrentUsersCount = 0;
        }


        /// <summary>
        /// Applies the changed configuration items named in items, with oldConfig holding the
        /// values from before the change. The loop only sets flags and collects requests; a disk
        /// quota change goes out after the loop in one UpdateItemsWebHosting call, and any IP
        /// change runs last. A zero BandwidthQuota throws mid-loop, after earlier items in the list
        /// have already changed config.
        /// </summary>
        [ExecutionTimeout(ExecutionTimeoutType.Long)]
        protected override void UpdateItems(string[] items, IPluginConfig oldConfig) {
            IPChangeReason reason = IPChangeReason.ReasonNone;
            bool autoAllocate = false;
            bool IPChange = false;
            bool DiskQuotaChanged = false;
            // Starts true, so ChangeMaxUserCount is raised after every update when it has
            // subscribers, whether or not MaxUsers is in items.
            bool updateMaxUser = true;

            bool changeIPNotification = false;
            bool changeIP = false;
            bool changeIPSelection = false;

            // Cast to PluginConfig so the old ip and IPSelection can be read from its map when
            // restoring or replacing them.
            PluginConfig oldConfigLocal = (PluginConfig) oldConfig;
            Hashtable dict = new Hashtable();

            foreach (string item in items) {
                switch (item)
                {
                    // An IP change is carried out only when the ChangeIPNotification flag is set;
                    // the flag is cleared at once so the change runs a single time. A global
                    // notification means the server IP changed; otherwise an IP-based site gets a
                    // new address or a name-based site moves to its own address.
                    case "ChangeIPNotification":

                        changeIPNotification = true;
                        if (config.ChangeIPNotification)
                        {
                            config.ChangeIPNotification = false;

                            if (config.GlobalChangeIPNotification)
                            {
                                reason = IPChangeReason.ReasonChangeServerIP;
                            }
                            else if (config.IsIpbased)
                            {
                                reason = IPChangeReason.ReasonChangeIPSite;
                            }
                            else
                            {
                                reason = IPChangeReason.ReasonNameBasedToIPBased;
                            }

                            IPChange = true;
                            // A new address is allocated automatically only when the user did not
                            // choose one.
                            autoAllocate = !config.IPSelection;
                        }
                        break;

                    // ip and IPSelection edits are only noted here; unless the same update also
                    // carries ChangeIPNotification they are rolled back to the old values after
                    // the loop.
                    case "ip":
                        changeIP = true;
                        break;
                    case "IPSelection":
                        changeIPSelection = true;
                        break;

                    // A real change adds homedir, adminname and diskquota to the single request
                    // sent after the loop; for -1 the case leaves without adding them, so no
                    // request goes out and OldDiskQuota is not advanced.
                    case "DiskQuota":
                        // Disk quota is different
                        if (config.DiskQuota != config.OldDiskQuota)
                        {
                            DiskQuotaChanged = true;
                            ActionLog.Info(System.Security.Principal.WindowsIdentity.GetCurrent().Name);
                            ActionLog.Info("Updating disk quota, new=" + config.DiskQuota.ToString() +
                                           ", old=" + config.OldDiskQuota);
                            if (config.DiskQuota == -1) //-1 percent means no more disk quota
                            {
                                break;
                            }

                            dict.Add("homedir", config.homedir);
                            dict.Add("adminname", m_site.AdminUserName);
                            dict.Add("diskquota", config.DiskQuota);
                        }
                        break;
                    // Zero is refused as in Provision; the exception leaves later items
                    // unprocessed and sends nothing to the server.
                    case "BandwidthQuota":

                        //is no more a no bandwidth cap
                        if (config.BandwidthQuota == 0)
                        {
                            throw new Exception("Error:Maximum bandwidth cannot be set to zero.");
                        }

                        break;
                    // The Cap or Uncap event fires only on a transition from OldBandwidthCapped;
                    // the old value is then synced so repeating the same update raises nothing.
                    // StopOrgOnExeedingBandwidth keeps both flags in step for the same reason.
                    case "BandwidthCapped":


                        if (config.BandwidthCapped != config.OldBandwidthCapped)
                        {
                            //if there is a change capped->uncapped and uncapped->capped

                            if (config.BandwidthCapped) //now capped
                            {
                                if (CapBandwidth != null)
                                {
                                    CapBandwidth();
                                }
                            }
                            else //now uncapped
                            {
                                if (UncapBandwidth != null)
                                {
                                    UncapBandwidth();
                                }
                            }
                        }
                        config.OldBandwidthCapped = config.BandwidthCapped;

                        break;

                    case "MaxUsers":
                        updateMaxUser = true;
                        break;
                }

            }

            // OldDiskQuota advances only after the hosting server accepted the request; if
            // UpdateItemsWebHosting throws, the next update still sees a difference and sends it
            // again.
            if (dict.Count != 0)
            {
                m_RemoteObject.UpdateItemsWebHosting(ref dict);
                if (DiskQuotaChanged) {
                    config.OldDiskQuota = config.DiskQuota;
                }
            }

            // Order matters: the new address is bound on the server, changeip subscribers move
            // from oldip to config.ip, and only then is the old address removed or released, so
            // the old one is dropped only after the new one is in place.
            if (IPChange) {
                string netmask;
                switch (reason) {
                    case IPChangeReason.ReasonNameBasedToIPBased:
                    case IPChangeReason.ReasonChangeIPSite:
                        // Automatic allocation overwrites config.ip with the IP manager's choice;
                        // otherwise config.ip already holds the user's address and the server
                        // subnet mask is used.
                        if (autoAllocate)
                        {
                            Hashtable ipSubnetMask = GetAutomaticIP();
                            config.ip = (string)ipSubnetMask["ip"];
                            netmask = (string)ipSubnetMask["netmask"];
                        }
                        else
                        {
                            netmask = m_RemoteObject.GetServerSubnet();
                        }
                        m_RemoteObject.AddIPAddress(config.ip, netmask);
                        break;
                    // A server IP change needs no new binding; subscribers are still told the old
                    // and new address below.
                    case IPChangeReason.ReasonChangeServerIP:
                        // no need for anything
                        break;
                }

                // Old values come from oldConfig because config already holds the new ones.
                string oldip = (string)oldConfigLocal.map["ip"];
                bool oldIPSelection = Convert.ToBoolean(oldConfigLocal.map["IPSelection"]);
                // we need to change to the new IP
                if (this.changeip != null) {
                    this.changeip(oldip, config.ip);
                }

                // and remove/deallocate the old IP
                switch (reason) {
                    // The site leaves the shared address, so it becomes IP-based and is removed
                    // from the name-based list with true.
                    case IPChangeReason.ReasonNameBasedToIPBased:
                        config.IsIpbased = true;
                        m_RemoteObject.UpdateNameBasedIPList(oldip, true);
                        break;
                    // The old dedicated address is unbound on the server and, if it had been
                    // auto-allocated (old IPSelection false), returned to the IP manager; a
                    // release failure is only logged so the change still completes.
                    case IPChangeReason.ReasonChangeIPSite:
                        m_RemoteObject.DeleteIPAddress(oldip);
                        if (!oldIPSelection) {
                            try {
                                Release(oldip);
                            } catch {
                                ActionLog.Err("Failed to release the IP address to IP manager: " + oldip);
                            }
                        }
                        break;
                    case IPChangeReason.ReasonChangeServerIP:
                        // no need for anything
                        break;
                }
                // then commit it
                config.currentIP = config.ip;
            }
            // Outside an IP change notification, edits to ip and IPSelection are discarded by
            // restoring the old map values, so the address in use changes only through the flow
            // above.
            if (changeIP && !changeIPNotification) {
                config.ip = (string)oldConfigLocal.map["ip"];
            }

            if (changeIPSelection && !changeIPNotification) {
                config.IPSelection = Convert.ToBoolean(oldConfigLocal.map["IPSelection"]);
            }
            if (updateMaxUser && this.ChangeMaxUserCount != null)
            {
                this.ChangeMaxUserCount();
            }

        }

		#region IP Management
        /////
        // IP address allocation

        [Import("AllocateIP", PluginType.Class, "IPManager")]
        private IPAddressAllocate ALLOCATE = null;

        /// <summary>
        /// Delegates bound by the plugin framework to the IPManager's allocate and release
        /// functions; the wrappers below do nothing when they are unbound.
        /// </summary>
        [Import("ReleaseIP", PluginType.Class, "IPManager")]
        private IPAddressRelease RELEASE = null;

        /// <summary>
        /// Returns the IP manager's allocation for the given mask and subnet, labelled with the
        /// description, or null when the allocate function is not bound.
        /// </summary>
        private IPAddressData Allocate(string subnetMask, string subnet, string description) {
            if (ALLOCATE != null) { 
                return ALLOCATE(subnetMask, subnet, description); 
            }
            return null;
        }

        /// <summary>
        /// Returns an address to the IP manager; a no-op when the release function is not bound,
        /// while any exception from the manager reaches the caller.
        /// </summary>
        private void Release(string ip)
        {
            if (RELEASE != null) {
                RELEASE(ip); 
            }
        }

        // Allocates a free IP address from the subnet of the hosting server
        private Hashtable GetAutomaticIP() {
            long serverSubnet = 0;
            long allocatedSubnet = -1;
            IPAddressData ipData = null;
            IPAddress serverIP = new IPAddress(0);
            IPAddress subnetMask = new IPAddress(0);
            IPAddress subnetAddress = new IPAddress(0);

            subnetMask = IPAddress.Parse(m_RemoteObject.GetServerSubnet());
            // The server address is the one a name-based site would use, matching the choice in
            // Provision.
            if (Minonex.WVH.Constants.APPLIANCE_MODE) {
                serverIP = IPAddress.Parse(m_RemoteObject.GetNameBasedIP());
            } else {
                serverIP = IPAddress.Parse(m_RemoteObject.GetServerIPAddress());
            }
            serverSubnet = serverIP.Address & subnetMask.Address;
            subnetAddress = new IPAddress(serverSubnet);

            // Any error from the IP manager is turned into an out-of-addresses error, whatever its
            // cause.
            try {
                ipData = Allocate(subnetMask.ToString(), subnetAddress.ToString(), this.Data.SiteName);
            } catch {
                ActionLog.Info("Failed to allocate IP address for the organization,No More free IP Addresses available in the Current subnet.");
                throw new Exception("Failed to allocate IP address for the organization,No More free IP Addresses available in the Current subnet.");
            }

            IPAddress allocatedIP = new IPAddress(ipData.IPAddress);
            IPAddress allocatedMask = new IPAddress(ipData.SubnetMask);
            allocatedSubnet = allocatedIP.Address & allocatedMask.Address;

            if (serverSubnet != allocatedSubnet) {
                // the allocated IP does not belong to the server subnet
                Release(ipData.IPAddress.ToString());
                string message = string.Format("Failed to edit {0} with IP address {1} on subnet {2}, please choose correct scope for subnet {2}", m_site.Name, allocatedIP.ToString(), subnetAddress.ToString());
                ActionLog.Err(message);
                throw new Exception(message);
            }
            ActionLog.Info(string.Format("IP address {0} for organization {1} is choosen from subnet {2}", allocatedIP.ToString(), m_site.Name, subnetAddress.ToString()));

            Hashtable ipSubnetMask = new Hashtable();
            ipSubnetMask.Add("ip", allocatedIP.ToString());
            ipSubnetMask.Add("netmask", allocatedMask.ToString());
            return ipSubnetMask;
        }

		#endregion

        /// <summary>
        /// Removes the site from the hosting server, then frees its address: an auto-allocated
        /// dedicated IP goes back to the IP manager, and in appliance mode a name-based site is
        /// taken off the shared IP's list. If the remote removal fails, the error is rethrown
        /// before either step, so the address is kept.
        /// </summary>
        [ExecutionTimeout(600000)]
        public override void Destroy() {
            ActionLog.Info("Destroying organization : " + m_site.Name);

            // Extract parent homedir
            string parenthomedir = config.homedir.Substring(0, config.homedir.LastIndexOf(@"\"));

            // homedir ends in \ROOT, so the request's homedir is its parent, the whole site tree:
            // ...\Domains\example\ROOT becomes ...\Domains\example. ip is sent only for IP-based
            // sites, since name-based ones share their address.
            Hashtable dict = new Hashtable();
            dict.Add("isipbased", config.IsIpbased);
            if ( config.IsIpbased )
            {
              dict.Add("ip", config.ip);
            }
            dict.Add("homedir", parenthomedir);
            dict.Add("adminname", m_site.AdminUserName);

            try {
                m_RemoteObject.DestroyWebHosting(ref dict);
            }
            catch (Exception e) {
                ActionLog.Warn(e.Message);
                throw new Exception( string.Format("Unable to destroy webhosting service for {0}", m_site.Name) );
            }

            // Deallocate the IP address
            if(config.IsIpbased && !config.IPSelection) {
                // Only addresses taken from the IP manager are released; a user-chosen address was
                // not allocated there by Provision.
                Release(config.ip);
            }

            if (Minonex.WVH.Constants.APPLIANCE_MODE && !config.IsIpbased) {
                m_RemoteObject.UpdateNameBasedIPList(config.ip, true);
            }
        }


        /// <summary>
        /// Fills the usage of each quota entry it recognises, matching quotaTypeId
        /// case-insensitively against three fixed type ids: the first gets the disk usage of
        /// homedir, the second the bandwidth used, the third the current user count. Entries with
        /// any other id keep their usage unchanged.
        /// </summary>
        [ExecutionTimeout(ExecutionTimeoutType.Long)]
        public override void GetUsageAndAllocations(QuotaData[] quotas) {
            for (int i = 0; i < quotas.Length; i++) {
                string quotaType = quotas[i].quotaTypeId.ToLower();
                if (quotaType == "F0758450-3059-459e-8549-999EFD94A8E9".ToLower()) {
                    double diskusage = m_RemoteObject.GetDiskUsage(config.homedir);
                    LocalLog.Info("**diskusage=" + diskusage);
                    quotas[i].usage = (double) diskusage;

                } else if (quotaType == "E365F62C-76A1-4167-B08A-75443F8D488C".ToLower()) {
                    // In appliance mode the bandwidth is the sum of all statistics for the current
                    // billing period, divided by 1024 three times and rounded to two decimals
                    // through a string: a sum of 1610612736 gives 1.5. Otherwise the hosting
                    // server's total for the site is used as it is.
                    if (Minonex.WVH.Constants.APPLIANCE_MODE) {
                        EDictionary res = GetOrganizationBandwidthUsage();
                        long usage = 0;
                        foreach (string key in (object[]) res.Keys) {
                            usage += (long) res[key];
                        }
                        LocalLog.Info("**bandwidthusage=" + usage);
                        double bandwidthUsage = Convert.ToDouble(((usage) / (1024.0 * 1024 * 1024)).ToString("F2"));
                        quotas[i].usage = bandwidthUsage;
                    } else {
                        BandWidth usage = m_RemoteObject.GetBandwidthUsage(m_site.Name);
                        quotas[i].usage = usage.totalUsage;
                    }
                } else if (quotaType == "B4317C72-E9F9-4954-8D26-BEBBC5F5D6F4".ToLower()) {
                    quotas[i].usage = config.CurrentUsersCount;
                }
            }
        }



        /// <summary>
        /// Returns HTTP and FTP in/out totals and the two log time intervals for the site between
        /// start and end. If the remote call fails, all six keys are filled with 0, so callers
        /// always get the same keys and the error is not reported.
        /// </summary>
        public override Hashtable GetBandwidthUsage(DateTime start, DateTime end) {
            Hashtable dict = new Hashtable();
            try {
                BandWidth bandwidth = m_RemoteObject.GetBandwidthUsage(start, end, m_site.Name);
                dict.Add("httpin", bandwidth.totalHttpIn);
                dict.Add("httpout", bandwidth.totalHttpOut);
				dict.Add("ftpin", bandwidth.totalFtpIn);
				dict.Add("ftpout", bandwidth.totalFtpOut);
			    dict.Add("timeintervalw3svc", bandwidth.timeIntervalW3SVC);
			    dict.Add("timeintervalmsftpsvc", bandwidth.timeIntervalMSFTPSVC);
            }
            catch (Exception) {
				dict.Add("httpin", 0);
				dict.Add("httpout", 0);
				dict.Add("ftpin", 0);
				dict.Add("ftpout", 0);
			    dict.Add("timeintervalw3svc", 0);
				dict.Add("timeintervalmsftpsvc", 0);
            }
            return dict;
        }

		#endregion

		#region Data Export/Import
		/// <summary>
		/// Copies seven folders under homedir (users, FTP and web roots, reports, webalizer, mssql
		/// and mail) into the fsdata folder below datafolderpath. Errors are logged as warnings and
		/// not rethrown, so an export can finish without this data.
		/// </summary>
		[ExecutionTimeout(ExecutionTimeoutType.Long)]
		public override void Export(string datafolderpath)
		{
			ActionLog.Info("WebHostingVirtualService :: Export called");
			ActionLog.Info("data folder path : {0}", datafolderpath);

			string oudatamountpath = config.homedir;
            string[] exportDirs = 
            { 
                string.Format(@"{0}\Users", oudatamountpath),
                string.Format(@"{0}\Inetpub\ftproot", oudatamountpath),
                string.Format(@"{0}\Inetpub\wwwroot", oudatamountpath),
                string.Format(@"{0}\reports", oudatamountpath),
                string.Format(@"{0}\webalizer", oudatamountpath), 
                string.Format(@"{0}\mssql", oudatamountpath),
                string.Format(@"{0}\mail", oudatamountpath)
            };
							
			try 
			{
				// hook up for ignite where it's going to export the stuff
				string exportdir = string.Format(@"{0}\{1}", datafolderpath, c_fs);
				m_RemoteObject.ExportWebHosting(oudatamountpath, exportdir, exportDirs);
			}
			catch (Exception e)
			{
				ActionLog.Warn("Unable to export file system data. Error: ", e.Message);
			}
		}

		/// <summary>
		/// Backend function that does actual import of WebHosting service.
		/// </summary>
		[ExecutionTimeout(ExecutionTimeoutType.Long)]
		public override void Import(string datafolderpath)
		{			
			// Mirror of Export: restores the fsdata folder below datafolderpath into homedir,
			// which must already be set, as Provision does. Failures are only logged as warnings.
			ActionLog.Info("WebHostingVirtualService :: Import called");
			ActionLog.Info("data folder path : {0}", datafolderpath);			
			
			try
			{
				// hook up for ignite where it's going to import the stuff
				string importdir = string.Format(@"{0}\{1}", datafolderpath, c_fs);
				m_RemoteObject.ImportWebHosting(importdir, config.homedir);
			}
			catch (Exception e)
			{
				ActionLog.Warn("Unable to import file system data. Error: ", e.Message);
			}
		}

		#endregion

		#region Export Method
		#region StopOrgOnExeedingBandwidth
		/// <summary>
		/// Run periodically: caps an uncapped site through the CapBandwidth subscribers and sets
		/// both BandwidthCapped and OldBandwidthCapped, so a later UpdateItems sees no transition
		/// and does not cap again. An already capped site is left untouched.
		/// </summary>
		[SvcMethod(UpdateMode.Periodic)]
        public void StopOrgOnExeedingBandwidth() {

			//it's already capped so no need to do anything
			if (this.config.BandwidthCapped)
			{				
				return;
			}

			if (CapBandwidth != null)
			{
				CapBandwidth();
			}
			
			this.config.BandwidthCapped=true;
			this.config.OldBandwidthCapped=true;	
        }

		#endregion
		#region GetOrganizationDiskUsage

		/// <summary>
		/// Adds the hosting server's disk usage for homedir to what every subscribed service
		/// component reports for this site. Handlers are called one by one through
		/// GetInvocationList because invoking a multicast delegate directly returns only the last
		/// handler's value. The quota is returned as a double next to the usage.
		/// </summary>
		[SvcMethod(UpdateMode.IfChanged)]
        public EDictionary GetOrganizationDiskUsage() { 

            double dUsedDiskSpace = m_RemoteObject.GetDiskUsage(config.homedir);

            //Get the Service Component DiskUsage for the Services and add that to the service disk usage
            if (GetSvcCompOrgDiskUsage != null)
            {
                Delegate[] listeners = GetSvcCompOrgDiskUsage.GetInvocationList();
                foreach (Delegate handler in listeners)
                {
                    GetSvcCompOrgDiskUsageEvent evt = (GetSvcCompOrgDiskUsageEvent)handler;
                    dUsedDiskSpace += evt( this.Data.SiteName );
                }
            }

            EDictionary dict = new EDictionary();
            dict.Add("diskusage", dUsedDiskSpace);
            dict.Add("diskquota", (double) config.DiskQuota);
            return dict;		        
        }

		/// <summary>
		/// Collects one statistic string from each GetSvcCompStatName subscriber, again calling
		/// handlers one by one to keep every return value; the list is empty when there are none.
		/// Each string is read as name,display name by the two helpers below.
		/// </summary>
		public ArrayList GetStatList() {
			ArrayList statlist = new ArrayList();
            if (GetSvcCompStatName != null)
            {
                Delegate[] listeners = GetSvcCompStatName.GetInvocationList();
                foreach (Delegate handler in listeners)
                {
                    GetSvcCompStatNameEvent evt = (GetSvcCompStatNameEvent)handler;
                    string statName = evt();
                    statlist.Add(statName);
                }
            }
            return statlist;
		}

		/// <summary>
		/// If no commas , return the same string
		/// </summary>
		private string GetStatName(string stat)
		{
			// Returns the text before the first comma, the statistic name; for bytes,Bandwidth
			// this is bytes.
			string temp = stat;
			string[] tempArray = temp.Split( new char[]{','} );
			return tempArray[0];
		}

		/// <summary>
		/// Returns the second comma-separated field, the display name; a string without a comma has
		/// no second field and makes the indexer throw.
		/// </summary>
		private string GetStatDisplayName(string stat)
		{							
			string temp = stat;
			string[] tempArray = temp.Split( new char[]{','} );
			return tempArray[1];
		}
		#endregion
		#endregion

		private string FormateIP( string ip )
		{
			string regex = "[1-9]+";
			char[] token = new char[]{'.'};
			string[] dottedparts = new string[4];
			dottedparts = ip.Split( token );
			string zero = "0";

			for( int i = 0; i < 4; i++ )
			{
				Match match = Regex.Match( dottedparts[i], regex );
				string val = match.ToString();
				if ( val == "" )
				{
					dottedparts[i] = "0";
				}
				else
				{
					dottedparts[i] = dottedparts[i].TrimStart( zero.ToCharArray() );
				}
			}
			string formatedip = dottedparts[0] + "." + dottedparts[1] + "." + dottedparts[2] + "." + dottedparts[3];
			return formatedip;

		}

        #region GetOrganizationBandwidthUsage
        /// <summary>
        /// Returns, keyed by display name, how much each service statistic grew from the start of
        /// the current billing cycle until now. With BillingCycleStartDay 15, on the 20th the
        /// period starts on the 15th of this month, and on the 10th it starts on the 15th of the
        /// previous month. A start day missing from that month makes the DateTime constructor
        /// throw, and two statistics sharing a display name make Add throw.
        /// </summary>
        [SvcMethod(UpdateMode.IfChanged)]
        public EDictionary GetOrganizationBandwidthUsage() 
		{ 
			EDictionary dict = new EDictionary();
			DateTime today = DateTime.Today;	// start of day
            DateTime periodstart;
            if (today.Day >= config.BillingCycleStartDay) {
                periodstart = new DateTime(today.Year, today.Month, config.BillingCycleStartDay);
            } else {
                DateTime lastmonth = today.AddMonths(-1);
                periodstart = new DateTime(lastmonth.Year, lastmonth.Month, config.BillingCycleStartDay);
            }
            DateTime periodend = DateTime.Now;
            ArrayList statlist = GetStatList(); //get list of statistics from services
			foreach(string stat in statlist) //for each statistics
			{	
				//parse the string
				string statname=GetStatName(stat);
				string displayname=GetStatDisplayName(stat);

				LocalLog.Info("**SiteShortName="+this.Data.SiteShortName);
				LocalLog.Info("**from date: "+periodstart.ToString());
				LocalLog.Info("**to date: "+periodend.ToString());
				LocalLog.Info("**statname: "+statname);

				long statvalue = GetOUStatisticDiff(new OUKey(this.Data.SiteShortName), new StatisticInstanceKey(statname), periodstart, periodend);	
				LocalLog.Info("**statvalue="+statvalue);
				//add to the collection if successfully return 				
				dict.Add(displayname,statvalue);
				  
				
			}
			return dict; 
		}


        /// <summary>
        /// Finds the entry in al whose from equals the given time exactly; item is null when none
        /// matches.
        /// </summary>
        private bool DoesStatRecordExists(ArrayList al, DateTime from, out Minonex.WVH.HistoricalStatisticItem item) {
            foreach (Minonex.WVH.HistoricalStatisticItem hsi in al) {
                if (hsi.from == from) {
                    item = hsi;
                    return true;
                }
            }
            item = null;
            return false;
        }

        /// <summary>
        /// Truncates a time to the start of its interval: day, hour, first of the month, or the
        /// preceding Sunday for weekly, since DayOfWeek counts Sunday as 0, so a Wednesday goes
        /// back three days. Other intervals return the time unchanged.
        /// </summary>
        private DateTime NormalizeDate(DateTime dt, StatisticInterval si) {
            switch (si) {
                case StatisticInterval.Daily:
                    return new DateTime(dt.Year, dt.Month, dt.Day);
                case StatisticInterval.Hourly:
                    return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, 0, 0);
                case StatisticInterval.Monthly:
                    return new DateTime(dt.Year, dt.Month, 1);
                case StatisticInterval.Weekly:
                    dt = dt.AddDays(-(int)dt.DayOfWeek);
                    return new DateTime(dt.Year, dt.Month, dt.Day);
                default:
                    return dt;
            }
        }

        /// <summary>
        /// Turns each statistic's cumulative samples into per-interval increases and adds all
        /// statistics together per normalized interval start. The first sample only seeds prev;
        /// later samples have their from normalized in place before lookup. An empty sample list
        /// makes list[0] throw.
        /// </summary>
        [SvcMethod(UpdateMode.IfChanged)]
        public HistoricalStatisticItem[] GetOrganizationHistoricalBandwidthUsage(DateTime datefrom, DateTime dateto, StatisticInterval si) {
            ArrayList statlist, result;
            result = new ArrayList();
            statlist = GetStatList();
            foreach (string stat in statlist) {
                string temp = stat;
                string[] tempArray = temp.Split(new char[] { ',' });
                HistoricalStatisticList hsl = GetOUHistoricalStatisticInfo(new OUKey(this.Data.SiteShortName), new StatisticInstanceKey(tempArray[0]), datefrom, dateto, si);
                HistoricalStatisticItem[] list = hsl.stats;
                long prev = list[0].StatisticValue;
                for (int i = 1; i < list.Length; i++) {
                    list[i].from = NormalizeDate(list[i].from, si);
                    HistoricalStatisticItem hsi;
                    if (!DoesStatRecordExists(result, list[i].from, out hsi)) {
                        HistoricalStatisticItem hh = new HistoricalStatisticItem();
                        hh.from = list[i].from;
                        // -1 marks a missing sample: an increase touching one is stored as -1, a
                        // later valid increase for that bucket replaces it, and prev moves only on
                        // valid values, so 100, 150, -1, 220 gives 50, -1, 70.
                        if ((prev == -1) || (list[i].StatisticValue == -1)) {
                            hh.StatisticValue = -1;
                        } else {
                            hh.StatisticValue = (list[i].StatisticValue - prev);
                        }
                        result.Add(hh);
                    } else if (hsi.StatisticValue == -1) {
                        if (prev != -1 && list[i].StatisticValue != -1) {
                            hsi.StatisticValue = (list[i].StatisticValue - prev);
                        }
                    } else if (prev != -1 && list[i].StatisticValue != -1) {
                        hsi.StatisticValue += (list[i].StatisticValue - prev);
                    }
                    if (list[i].StatisticValue != -1) {
                        prev = list[i].StatisticValue;
                    }
                }
            }
            return (HistoricalStatisticItem[]) result.ToArray(typeof(HistoricalStatisticItem));
        }

        #endregion

        #region Getting disk usage per user

        /// <summary>
        /// Maps each user name to the disk usage of that user's folder under Users in the homedir
        /// from Data.config, for entries whose value is a VirtualServiceUser. A user whose lookup
        /// fails is left out rather than reported as zero, and the result is empty when the
        /// instantiator returns no users.
        /// </summary>
        [SvcMethod(UpdateMode.IfChanged)]
        public EDictionary GetUserDiskUsage()
        {
            Hashtable htbl = new Hashtable();
            string userName;
            double diskUsage;

            IDictionary users = m_wvsci.GetUsers((IVirtualService) this);
				
            if (users != null)
            {
                IDictionaryEnumerator iDictEnum = users.GetEnumerator();
                while (iDictEnum.MoveNext())
                {

                    if (iDictEnum.Entry.Value is VirtualServiceUser)
                    {						
                        userName = "";
                        diskUsage = 0;
						
                        try {
                            userName = iDictEnum.Entry.Key.ToString();
							
                            string filename = (string) Data.config["homedir"] + @"\Users\" + iDictEnum.Entry.Key;
							
                            diskUsage = m_RemoteObject.GetDiskUsage(filename);
                        } catch {
                            userName = "";
                            diskUsage = 0;
                        }
                        if (userName != "" && userName != null) {
                            htbl.Add(userName, diskUsage);
                        }
                    }
                }
            }
            return new EDictionary(htbl);
        }

        #endregion
        #region GetPerformanceDetails
        /// <summary>
        /// Returns the site's quotas and addressing followed by the hosting server's network
        /// settings; a server setting with the same key as a site value replaces it.
        /// </summary>
        [SvcMethod(UpdateMode.IfChanged)]
        public EDictionary GetWebHostingDetails() {
            EDictionary hostDetails = new EDictionary();

            hostDetails["bandwidthquota"] = config.BandwidthQuota;
            hostDetails["diskquota"] = config.DiskQuota;
            hostDetails["isipbased"] = config.IsIpbased;
            hostDetails["ip"] = config.ip;
            hostDetails["netmask"] = config.netmask;

            //  Get server config
            IDictionary dict = m_RemoteObject.GetServerNetworkSettings();
            IDictionaryEnumerator dictEnum = dict.GetEnumerator();
            while(dictEnum.MoveNext()) {
                hostDetails[dictEnum.Key as string] = dictEnum.Value;
            }

            return hostDetails;
        }
        #endregion

        #region Private functions

        // Returns the list of users
        private VirtualServiceUserData[] GetUserList() {
            // Lists this service's user records for the site's OUID through the ConfigManager
            // import.
            SearchObject search = new SearchObject();
            search.AddComparison("OUID", this.Data.OUID.ID);
            return ListGlobalVirtualServiceUserData(search, this.Data.ServiceID);
        }
        #endregion
        #region ResetVSPermissions
        /// <summary>
        /// Resets file permissions: first for the whole site tree, passing the listed special
        /// folders as exceptions, then for each user's home directory, and finally lets service
        /// components redo theirs through ResetVSCPermissions.
        /// </summary>
        [Export]
        public void ResetVSPermissions()
        {
        	string[] exceptionList = 
        		{
        			"_private",
        			"_vti_cnf",
        			"_vti_log",
        			"_vti_pvt",
        			"_vti_script",
        			"_vti_txt"
        		};

            LocalLog.Info("**webhosting: ResetVSPermissions called");

            m_RemoteObject.SetSitePermissions(config.homedir, m_site.ShortName, m_site.AdminUserName, exceptionList);
            
            {
            	// set for all users
            	VirtualServiceUserData[] users = GetUserList();
            	foreach (VirtualServiceUserData vsu in users)
            	{
            		// Each user's home directory comes from the WebHosting_VSCU_Config view of
            		// that user's config, not from config.homedir.
            		m_RemoteObject.SetUserPermissions(((WebHosting_VSCU_Config)vsu.config.GetMapper(typeof(WebHosting_VSCU_Config))).homedir, vsu.UserName);
            	}
            }

            if (this.ResetVSCPermissions != null)
            {
                this.ResetVSCPermissions();
            }        	
        }
		#endregion

        #region Ignite functions
        public delegate IDictionary DictionaryProperty();

        /// <summary>
        /// Optional trigger from the ignite plugin; it stays null when that plugin is absent, and
        /// GetIgniteInfo then returns null.
        /// </summary>
        [Import("GetInfo", PluginType.Trigger, "ignite", optional=true)]
        private WebHostingVirtualService.DictionaryProperty GetInfo = null;

        [SvcMethod(UpdateMode.IfChanged)]
        public IDictionary GetIgniteInfo() {
            if (GetInfo == null) {
                return null;
            } else {
                return GetInfo();
            }
        }

        public delegate IDictionary[] GetIgniteTypeDataListAsDictionaryDelegate();

        /// <summary>
        /// Optional as well; without it GetIgniteTypeList returns an empty Hashtable array rather
        /// than null.
        /// </summary>
        [Import("GetIgniteTypeDataListAsDictionary", PluginType.Trigger, "ignite", optional = true)]
        private WebHostingVirtualService.GetIgniteTypeDataListAsDictionaryDelegate GetIgniteTypeDataListAsDictionary = null;

        [SvcMethod(UpdateMode.IfChanged)]
        public IDictionary[] GetIgniteTypeList() {
            if (GetIgniteTypeDataListAsDictionary == null) {
                return new Hashtable[0];
            } else {
                return GetIgniteTypeDataListAsDictionary();
            }
        }

        #endregion

        /// <summary>
        /// Events other plugins subscribe to: changeip gets the old and new site IP,
        /// GetSvcCompStatName and GetSvcCompOrgDiskUsage supply statistics and disk usage,
        /// CapBandwidth and UncapBandwidth follow bandwidth transitions, ResetVSCPermissions and
        /// ChangeMaxUserCount run after permission resets and updates. Each is checked for null
        /// before use.
        /// </summary>
        [Export]
    	private ChangeIPEvent changeip = null;
        
        [Export]
        private GetSvcCompStatNameEvent GetSvcCompStatName = null;
        
        [Export]
        private GetSvcCompOrgDiskUsageEvent GetSvcCompOrgDiskUsage = null;
        
        [Export]
        private CapBandwidthEvent CapBandwidth = null;

	    [Export]
	    private UncapBandwidthEvent UncapBandwidth = null;

        [Export]
        private ResetVSCPermissionsEvent ResetVSCPermissions = null;
        
        [Export]
        private ChangeMaxUserCountEvent ChangeMaxUserCount = null;

        /// <summary>
        /// Optional DNS trigger used by Provision in unify mode; the zone argument gets the site
        /// name and the host argument is empty.
        /// </summary>
        [Import("AddHostRecord", PluginType.Trigger, "msdns", optional=true)]
        private AddHostRecordDelegate AddHostRecord = null;

	    /// <summary>
	    /// Required StatisticManager functions behind the billing-period and historical bandwidth
	    /// queries.
	    /// </summary>
	    [Import("GetOUStatisticDiff", PluginType.Class, "StatisticManager")]
        private Minonex.WVH.ServiceBackendPlugin.StatsGetOUStatisticDiff GetOUStatisticDiff = null;

	    [Import("GetOUHistoricalStatisticInfo", PluginType.Class, "StatisticManager")]
        private Minonex.WVH.ServiceBackendPlugin.StatsGetOUHistoricalStatisticInfo GetOUHistoricalStatisticInfo = null;

        /// <summary>
        /// ConfigManager lookup used by GetUserList.
        /// </summary>
        [Import("ListGlobalVirtualServiceUserData", PluginType.Class, "ConfigManager")]
        private Minonex.WVH.ServiceBackendPlugin.ConfigListGlobalVirtualServiceUserData ListGlobalVirtualServiceUserData = null;

        public delegate int AddHostRecordDelegate(string zone, string host, string ipaddress, bool updatereverse);

        /// <summary>
        /// ReasonNone is the starting value in UpdateItems and means no IP change was requested;
        /// the other three decide which addresses are bound, removed and released.
        /// </summary>
        enum IPChangeReason {
            ReasonNameBasedToIPBased,
            ReasonChangeIPSite,
            ReasonChangeServerIP,
            ReasonNone
        }
    }
}
