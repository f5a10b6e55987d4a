/*
 * Declares what a remote client can ask of the server's agent, in four groups: the IIS metabase
 * (objects, properties, sites, bindings, applications and mappings), the file system, local users
 * and groups, and system tasks (disk quotas, IP addresses, services, counters and commands). Only
 * the signatures are declared here.
 */
using System;
using System.Collections;

namespace SyteFen
{
	/// <summary>
	/// The per-server agent as its remote clients see it: the service plug-ins reach
	/// MinonexServiceBackend through this interface at tcp://server:19638/MinonexServiceBackend.
	/// </summary>
	public interface ServiceBackendInterface
	{
		// IIS metabase
		void CreateMetaObject(string parentpath, string name, string schemaclass);
		void RemoveMetaObject(string parentpath, string name, string schemaclass);
		ArrayList ListMetaObjects(string path, string schemaclass);
		object GetProperty(string path, string property);
		void SetProperty(string path, string property, object val);
		/// <summary>
		/// Reads or writes several properties in one call: the reader takes the names and returns a
		/// Hashtable, and the writer takes the same kind of Hashtable.
		/// </summary>
		Hashtable GetMetaProperties(string path, string[] properties);
		void SetMetaProperties(string path, Hashtable properties);
		/// <summary>
		/// Multi-string properties go in and out as an ArrayList rather than the single object that
		/// GetProperty and SetProperty use.
		/// </summary>
		ArrayList GetMultiszProperty(string path, string property);
		void SetMultiszProperty(string path, string property, ArrayList values);
		int FindAvailableSiteID(string service, string schemaclass);
		void StartServiceInstance(string service, int index);
		void StopServiceInstance(string service, int index);
		/// <summary>
		/// These two convert a site's bindings property, named by the caller, to and from an
		/// ArrayList; the site is picked by service and index.
		/// </summary>
		ArrayList Bindings2ArrayList(string service, int index, string property);
		void ArrayList2Bindings(string service, int index, ArrayList bindings, string property);
		void CreateApplication(string path, string name);
		void AddApplicationMappings(string path, string[] extensions, string mapping);
		void RemoveApplicationMappings(string path, string[] extensions);
		string GetLogModuleID(string logmodule, bool uiid);

		// file system
		void CreateDirectories(Hashtable directories);
		void DeleteDirectories(Hashtable directories);
		void CreateDirectory(string dir);
		void DeleteDir(string dir);
		bool ExistsDir(string dir);
		bool ExistsFile(string file);
		void CreateFile(string file, string[] lines);
		void RecursiveDirectoryCopy(string srcdir, string destdir, string[] excludelist);
		void CreateLink(string link, string target);
		void DeleteLink(string link);
		bool IsExistingFSPath(string path, string basepath, bool isfile, bool insidebasepath);
		long GetDirectoryDiskUsage(string dir);
		/// <summary>
		/// This is the write half of a pair with DeserializeFromFile, which hands back the stored
		/// object graph as a plain object.
		/// </summary>
		void SerializeToFile(string file, object graph);
		object DeserializeFromFile(string file);

		// local users and groups
		void CreateUser(string username, string password, string description, int flags);
		void DeleteUser(string username);
		void CreateGroup(string groupname, string description);
		void DeleteGroup(string groupname);
		void AddUserToGroup(string username, string groupname);
		void DeleteUserFromGroup(string username, string groupname);
		long SetRight(string username, string right, bool grant);

		// system
		void SetDiskQuotaEntry(string drive, string username, double quotamb);
		void DeleteDiskQuotaEntry(string drive, string username);
		void AddIPAddress(string serverip, string ip, string netmask);
		void DeleteIPAddress(string ip);
		string GetServerIPAddress();
		void StartSCMService(string service, int timeout);
		void StopSCMService(string service, int timeout);
		bool GetSCMServiceStatus(string service, int timeout);
		long GetPerformanceCounterValue(string category, string instance, string counter);
		long GetFTPStat(string sitename);
		/// <summary>
		/// Hands back the exit code and both output streams through out parameters, where Execute
		/// returns only one int.
		/// </summary>
		void ExecuteCommand(string command, string arguments, out int exitcode, out string stdout, out string stderr);
		int Execute(string command, string arguments);
		string GetWebhostingInstallPath();
	}
}
