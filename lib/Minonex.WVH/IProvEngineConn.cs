using System;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.ResourceManager;

namespace Minonex.WVH
{
	/// <summary>
	/// A client's connection to the engine: the login it calls as, the calls by
	/// name, and the Async twins, which queue the call and return its operation
	/// id "queue:TransactionID" for the task status page to poll.
	/// </summary>
	public interface IProvEngineConn : IProvEngine
	{
		void SetLoginInfo(string user, string password, string childName, bool clearPassword);

		/// <summary>Takes the login's new password after it was changed.</summary>
		void SetLoginPass(string password);

		void Logout();

		object InvokeMethod(string method, params object[] args);

		/// <summary>Whether the queued operation with this id has ended.</summary>
		bool CheckCompletion(string operationId);

		string AsyncAddIPs(ScopeKey sKey, string startIP, string endIP);
		string AsyncAddScope(ScopeInfo sd, Boolean addIPs, Boolean completeRange);
		string AsyncAddSite(SiteInfo siteInfo, UserData adminInfo);
		string AsyncAddUser(UserInfo userInfo);
		string AsyncCollectUsage();
		string AsyncDeleteReseller(OUKey resellerKey, Boolean forced);
		string AsyncDeleteScope(ScopeKey sKey);
		string AsyncDeleteSite(OUKey site, Boolean forced);
		string AsyncExportSites(ExportImportOptionsSite[] exportimportoptions);
		string AsyncExportUsers(ExportImportOptionsUser[] exportimportoptions);
		string AsyncGetCSVReport(ReportType type);
		string AsyncImportSites(ExportImportOptionsSite[] exportimportoptions);
		string AsyncImportUsers(string[] users, OUKey oukey);
		string AsyncImportUsersFromBackup(ExportImportOptionsUser[] exportimportoptions);
		string AsyncMoveVirtualService(VirtualServiceKey vskey, int resourceId);
		string AsyncResumeSiteServices(OUKey site);
		string AsyncResumeVirtualService(VirtualServiceKey vskey);
		string AsyncResumeVirtualServiceComponent(VirtualServiceComponentKey vscompkey);
		string AsyncSetSiteData(OUKey site, SiteData data);
		string AsyncSiteAddServices(OUKey site, VirtualServiceInfo[] newServices);
		string AsyncSiteUpdateServices(OUKey site, VirtualServiceInfo[] existingServices);
		string AsyncSuspendSiteServices(OUKey site);
		string AsyncSuspendVirtualService(VirtualServiceKey vskey);
		string AsyncSuspendVirtualServiceComponent(VirtualServiceComponentKey vscompkey);
		string AsyncUpdateServersStatus();
		string AsyncUserAddServices(UserKey user, VirtualServiceUserInfo[] newServices);
		string AsyncUserRemoveServices(UserKey user, VirtualServiceUserKey[] deadServices);
	}
}
