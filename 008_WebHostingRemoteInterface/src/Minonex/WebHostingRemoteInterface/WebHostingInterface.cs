namespace Minonex.Remoting.WebHosting
{
    using System;
    using System.Collections;

    /// <summary>
    /// Interface for Web Hosting
    /// </summary>
    public interface WebHostingInterface
    {


        /// <summary>
        /// Returns the Bandwidth usage
        /// </summary>
        /// <param name="fromDate">FromDate</param>
        /// <param name="toDate">ToDate</param>
        /// <returns>BandWidth</returns>
        BandWidth GetBandwidthUsage(DateTime fromDate, DateTime toDate, string orgName);
         
        /// <summary>
        /// Returns Bandwidth usage of the organization.
        /// </summary>
        BandWidth GetBandwidthUsage(string orgName);

        /// <summary>
        /// Gets Host Name of the server
        /// </summary>
        /// <returns>Host Name</returns>
        string GetHostName();

        /// <summary>
        /// Gets the subnet of the server
        /// </summary>
        /// <returns>subnet of the server</returns>
        string GetServerSubnet();

        /// <summary>
        /// Return name based ip list
        /// </summary>
        /// <returns>ABP ip list</returns>
        string GetNameBasedIP();

        /// <summary>
        /// returns the server's primary ip
        /// </summary>
        /// <returns>primary ip</returns>
        string GetServerIPAddress();

        /// <summary>
        /// Returns wwwroot path
        /// </summary>
        /// <returns>wwwroot path</returns>
        string GetWvhDataPath();
        
        /// <summary>
        /// Return server network settings, viz default network device
        /// </summary>
        /// <returns>IDictionary of server network settings</returns>
        IDictionary GetServerNetworkSettings();

        /// <summary>
        /// Update a name based ip status
        /// </summary>
        /// <param name="ip">ip</param>
        /// <param name="bRelease">release of not </param>
        void UpdateNameBasedIPList(string ip, bool bRelease);

        /// <summary>
        /// Create a webhosting
        /// </summary>
        /// <param name="ht">VhostData in hashtable object</param>
        void ProvisionWebHosting(ref Hashtable ht);

        /// <summary>
        /// Remove a webhosting
        /// </summary>
        /// <param name="ht">VhostData in hashtable object</param>
        void DestroyWebHosting(ref Hashtable ht);

        /// <summary>
        /// Update a webhosting
        /// </summary>
        /// <param name="ht">VhostData in hashtable object</param>
        void UpdateItemsWebHosting(ref Hashtable ht);

        /// <summary>
        /// Add a ip address
        /// </summary>
        /// <param name="ip">ip</param>
        /// <param name="netmask">netmask</param>
        void AddIPAddress(string ip, string netmask);

        /// <summary>
        /// Delete a ip address
        /// </summary>
        /// <param name="ip">ip</param>
        void DeleteIPAddress(string ip);

        /// <summary>
        /// Return the diskusage in MB
        /// </summary>
        /// <param name="homedir">path to measure diskusage</param>
        /// <returns>a double object denoting the diskusage in the path specifed</returns>
        double GetDiskUsage(string homedir);

        /// <summary>
        /// Create a webhosting user area
        /// </summary>
        /// <param name="ht">a Hashtable object describing the user information</param>
        void ProvisionWebHostingUser(ref Hashtable ht);

        /// <summary>
        /// Delete a webhosting user area
        /// </summary>
        /// <param name="ht">a Hashtable object describing the user information</param>
        void DestroyWebHostingUser(ref Hashtable ht);

        /// <summary>
        /// Change site permissions
        /// </summary>
        /// <param name="path">the source path to add permissions</param>
        /// <param name="orgshortname">organization short name</param>
        /// <param name="orgadminname">organization admin name</param>
        /// <param name="filterlist">filters for this organization</param>
        void SetSitePermissions(string path, string orgshortname, string orgadminname, string[] filterlist);

        /// <summary>
        /// Change user permissions
        /// </summary>
        /// <param name="path">the source path to add permissions</param>
        /// <param name="username">username</param>
        void SetUserPermissions(string path, string username);

        /// <summary>
        /// Export webhosting data
        /// </summary>
        /// <param name="srcpath">source path</param>
        /// <param name="destpath">directory pah to export to</param>
        /// <param name="exludelist">list of files to be excluded</param>
        void ExportWebHosting(string srcpath, string destpath, string[] exludelist);

        /// <summary>
        /// Import webhosting data
        /// </summary>
        /// <param name="srcpath">source path</param>
        /// <param name="destpath">destination path</param>
        void ImportWebHosting(string srcpath, string destpath);

        /// <summary>
        /// Export webhosting user data
        /// </summary>
        /// <param name="srcpath">source path</param>
        /// <param name="destpath">directory pah to export to</param>
        void ExportWebHostingUser(string srcpath, string destpath);

        /// <summary>
        /// Import webhosting user data
        /// </summary>
        /// <param name="srcpath">source path</param>
        /// <param name="destpath">destination path</param>
        void ImportWebHostingUser(string srcpath, string destpath);
    }
}
