/*
 * Declares a contract of service operations: provisioning, updating, starting, stopping and
 * destroying at both site and user level, plus virtual-directory, log-schedule and permission
 * management.
 */
namespace Minonex.Services.msftpsvc
{
	public interface msftpRemotingInterface 
	{
		/// <summary>
		/// Provision and UpdateItems take the Hashtable by ref, so an implementation may replace
		/// the caller's table reference; the other Hashtable members receive it by value.
		/// </summary>
		void Provision(ref System.Collections.Hashtable ht);
		
		void UpdateItems(ref System.Collections.Hashtable ht);

			
		void Destroy(System.Collections.Hashtable ht);

		void Start(System.Collections.Hashtable ht);

		void Stop(System.Collections.Hashtable ht);

		void UserProvision(System.Collections.Hashtable ht);

		void UserDestroy(System.Collections.Hashtable ht);

		void UserUpdateItems(System.Collections.Hashtable ht);

		void UserStart(System.Collections.Hashtable ht);

		void UserStop(System.Collections.Hashtable ht);
		

		void CreateVirtualDirectory(System.Collections.Hashtable ht);

		/// <summary>
		/// Removal identifies its target by index, parent path and name rather than by a Hashtable.
		/// </summary>
		void RemoveVirtualDirectory(int index, string parentpath,
			string name);

		/// <summary>
		/// Returns its results as a Hashtable, as GetVirtualDirectoryPath does.
		/// </summary>
		System.Collections.Hashtable ListVirtualDirectory(int index,
			string curdir, string domainfstroot);

		System.Collections.Hashtable GetVirtualDirectoryPath(int index, 
			string parentPath, string name);

		void SetVirtualDirectoryPath(System.Collections.Hashtable ht);

		void SetLogSchedule(int index, System.Collections.Hashtable ht);

		/// <summary>
		/// Reads a single named property for the given index and returns it as an int.
		/// </summary>
		int GetLogScheduleProperty(int index, string propertyname);

		void SetSitePermissions(string domainfstpath, string anonuser, string uploadergrpname);

		void SetUserPermissions(string path, string username, bool bEnable);

		void DisableUploader(string username, string groupname, string userdir);

		void DeleteVDUnderDefaultFTPSite(string name, bool bremoveperm);
	}
}
