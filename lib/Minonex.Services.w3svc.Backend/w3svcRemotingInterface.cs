/*
 * Lists the calls a site's w3svc back end makes on a managed server, either on a
 * w3svcBackendServer in the same process or on a remoting proxy reached over TCP port 19638. A
 * per-user component builds a fresh Hashtable for each user call, holding SiteIndex, userName,
 * AnonymousUserName and RootDir, and only ProvisionW3SVCUser also receives AnonymousUserPassword.
 * Provision must run before Start, Stop and Destroy, because it stores the anonymous account name
 * (W# followed by the user's ID) in the config that the later tables read.
 */
using System;
using System.Collections;
using System.DirectoryServices;

namespace Minonex.Services.w3svc.Backend
{
	/// <summary>
	/// What the w3svc back end calls on a managed server's w3svcBackendServer (in-process in appliance
	/// mode, else at tcp://server:19638/w3svc): the IIS sites, virtual directories, host headers, MIME
	/// maps, custom errors, application pools, components and users of the web service.
	/// </summary>
	public interface w3svcRemotingInterface
	{
		void CreateDefaultPageForSite(string path, string sitename, string cpurl);
		string GetIPAddress();
		void CreateBandwidthLimitingPage(string filename);
		void SetBandwidthLimitingPage(string SiteIndex, string homedir, bool bSet);
		void SetSitePermissions(string path, string anonymoususer, string[] filterlist);
		/// <summary>
		/// Passing the Hashtable and ArrayList by ref lets any change the server makes to them
		/// reach the caller, also across the remoting boundary.
		/// </summary>
		void ProvisionW3SVC(ref Hashtable ht);
		void DestroyW3SVC(ref Hashtable ht);
		void UpdateItemsW3SVC(ref Hashtable ht, ref ArrayList al);
		void StartW3SVC(ref ArrayList al);
		void StopW3SVC(ref ArrayList al);
		long GetW3SVCStat(string OrgName);
		ArrayList ListVirtualDirectory(int index, string curdir, string domainfstroot);
		string GetVirtualDirectoryPath(int index, string parentPath, string name);
		void SetVirtualDirectoryPath(int index, string name, string domainfstroot, string path);
		void CreateVirtualDirectory(int index, string parentpath, string name, string domainfstroot, string path);
		void RemoveVirtualDirectory(int index, string parentpath, string name);
		ArrayList ListHostHeader(int index, string siteip, bool ignoreip);
		ArrayList ListHostHeader(int index, string siteip);
		void AddHostHeader(int index, string siteip, string binding);
		void EditHostHeader(int index, string siteip, string oldbinding, string newbinding);
		void RemoveHostHeader(int index, string siteip, string binding);
		void AddMimeMap(string ext, string mimetype, int siteindex);
		void RemoveMimeMap(string ext, string mimetype, int siteindex);
		PropertyValueCollection ListMimeMap(int index);
		Hashtable CustomErrorsArrayListToHashtable(ArrayList ceal);
		ArrayList CustomErrorsHashtableToArrayList(Hashtable ht);
		ArrayList ListCustomErrors(int index);
		void SetCustomErrorURL(int index, string errorcode, string path, string domainfstpath);
		void SetCustomErrorFile(int index, string errorcode, string path, string domainfstpath, ref Hashtable ht);
		void CreateCustomErrorFile(string path, string fileName, Byte[] fileData);
		string GetCustomError(int index, string errorcode);
		void RemoveCustomError(int index, string errorcode);
		bool RegisterComponent(string path);
		bool UnRegisterComponent(string path);
		ArrayList ListSubDomains(string subdomainlist);
		void DeleteSubDomain(string metaid);
		Hashtable GetApplicationPoolList();
		Hashtable GetApplicationPoolProperties(string poolname);
		void SetApplicationPoolProperties(string poolname, ref Hashtable props);
		void SetUserPermissions(string path, string owneruser, string anonymoususer, string[] filterlist);
		/// <summary>
		/// In the shown server this creates RootDir\inetpub\wwwroot\&lt;short name&gt; with a
		/// default page. It deletes any wwwroot link in the user's home before linking it to that
		/// folder, so a link left by an earlier user of that name is replaced. It then adds the
		/// folder as a virtual directory under the site's ROOT.
		/// </summary>
		void ProvisionW3SVCUser(ref Hashtable ht);
		void DestroyW3SVCUser(ref Hashtable ht);
		void CleanupUserDirs(string userName, string AnonymousUserName, string RootDir, string ShortUserName);
		void StartW3SVCUser(ref Hashtable ht);
		void StopW3SVCUser(ref Hashtable ht);
		int GetSiteIndex(string servercomment);
		string GetSiteName(int siteindex);
	}
}
