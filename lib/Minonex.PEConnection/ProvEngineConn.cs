/*
 * Gives the engine a typed face for its clients: each wrapper packs its arguments, in parameter
 * order, into an object array, hands the array and its own method name to InvokeMethod, and casts
 * whatever comes back to its declared return type. InvokeMethod resolves the engine URL, gets a
 * remoting proxy and sends the login fields held on the instance together with a fresh action id.
 * Every call on an instance shares those login fields. SetLoginInfo sets them and drops the cached
 * verification, Login verifies on first use and caches the result, and Logout blanks them all.
 * ConnectionManager.Connect and Backend.LogIn read Login right after SetLoginInfo, so the engine's
 * credential check happens at login time and not on some later call.
 */
using System;
using System.Collections;
using System.Configuration;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.CP.PECalls;
using Minonex.ResourceManager;
using Minonex.WVH;

namespace Minonex.PEConnection
{
	/// <summary>
	/// A connection to the provisioning engine. Every typed method forwards by
	/// name through InvokeMethod to the engine service's Invoke_2 with the login
	/// set by SetLoginInfo. The engine is reached over .NET remoting at the URL
	/// that the environment variable MINONEX_PROVENGINE_URL or else the
	/// appSettings key "ProvEngineUrl" names, by default the engine on this machine.
	/// </summary>
	[Serializable]
	public class ProvEngineConn : IProvEngineConn, IProvEngineConnProxy, ILogin
	{
		/// <summary>
		/// Last fallback of EngineUrl, used when both the environment variable and the appSettings
		/// key are null or empty. Because it is a public const, its value is copied into any
		/// assembly that compiles against it, so those assemblies must be rebuilt if it changes.
		/// </summary>
		public const string DEFAULT_URL = "tcp://localhost:19639/MinonexProvEngineService";

		/// <summary>
		/// Sent as the first argument of every Invoke_2 call. Only SetLoginInfo sets it, and Logout
		/// nulls it.
		/// </summary>
		private string m_User;
		/// <summary>
		/// Sent with every call as it was given. SetLoginPass replaces it without clearing m_Login,
		/// so the cached LoginInfo still comes from the check done with the earlier password.
		/// </summary>
		private string m_Password;
		/// <summary>
		/// Names the child organization or user the calls act on. ConnectionManager.AutoLogin fills
		/// it for a dive-in, while ConnectionManager.Login and Backend.LogIn pass null.
		/// </summary>
		private string m_ChildName;
		/// <summary>
		/// Filled on the first read of Login. Null means not yet verified, and SetLoginInfo and
		/// Logout set it back to null so the next read asks the engine again.
		/// </summary>
		private LoginInfo m_Login;

		/// <summary>The login's name, for a dive-in as its child.</summary>
		internal string User
		{
			// Read by ConnectionManager.AutoLogin from the connection on top of the session stack,
			// so the child connection opens under the same name. It is null after Logout.
			get { return m_User; }
		}

		/// <summary>The login's password, for a dive-in as its child.</summary>
		internal string Password
		{
			// Paired with User in AutoLogin. It holds the value last set by SetLoginInfo or
			// SetLoginPass, which is not necessarily one the engine has confirmed.
			get { return m_Password; }
		}

		/// <summary>
		/// Recomputed on every read, and InvokeMethod reads it on every call. A changed environment
		/// variable or config value therefore applies to the next call without a new instance.
		/// </summary>
		public static string EngineUrl
		{
			get
			{
				string url = Environment.GetEnvironmentVariable("MINONEX_PROVENGINE_URL");
				// A variable set to an empty string counts as unset, so the lookup falls through
				// to appSettings.
				if (url == null || url == "")
					url = ConfigurationManager.AppSettings["ProvEngineUrl"];
				// The same rule holds for the config value: a missing key gives null, an empty
				// value gives "", and either one leads to DEFAULT_URL.
				if (url == null || url == "")
					url = DEFAULT_URL;
				return url;
			}
		}

		/// <summary>
		/// Replaces the whole login in one step. No engine call happens here, so wrong credentials
		/// only show up when Login or another method is next used.
		/// </summary>
		public void SetLoginInfo(string user, string password, string childName, bool clearPassword)
		{
			m_User = user;
			m_Password = password;
			m_ChildName = childName;
			// Clearing the cache makes the next read of Login verify the new credentials. Without
			// this, a reused instance would keep reporting the previous login.
			m_Login = null;
		}

		/// <summary>
		/// Changes only the password; the user, the child name and any cached LoginInfo stay as
		/// they were.
		/// </summary>
		public void SetLoginPass(string password)
		{
			m_Password = password;
		}

		/// <summary>
		/// Blanks every field, so the instance holds no credentials afterwards.
		/// ConnectionManager.Logout calls this on the connection it pops. Any later call still goes
		/// to the engine, now with a null user, password and child.
		/// </summary>
		public void Logout()
		{
			m_User = null;
			m_Password = null;
			m_ChildName = null;
			m_Login = null;
		}

		/// <summary>
		/// The login the calls run as, as the engine verified it on first use.
		/// </summary>
		public LoginInfo Login
		{
			get
			{
				// The first read costs one VerifyLogin round trip and later reads return the
				// cached object. If VerifyLogin throws, nothing is stored and the exception
				// reaches the caller, so the next read tries again.
				if (m_Login == null)
					m_Login = VerifyLogin();
				return m_Login;
			}
		}

		/// <summary>
		/// The only path to the engine for every method below. A new remoting proxy is obtained on
		/// each call from the current EngineUrl. Activator.GetObject does not contact the server
		/// itself, so an unreachable or wrong URL only fails at the Invoke_2 call.
		/// </summary>
		public object InvokeMethod(string method, params object[] args)
		{
			IProvEngineService engine = (IProvEngineService) Activator.GetObject(typeof(IProvEngineService), EngineUrl);
			// Every call, even a repeat of the same method with the same arguments, gets its own
			// new Guid as the action id. The args array goes over exactly as the caller built it,
			// with value-typed arguments already boxed into it.
			return engine.Invoke_2(m_User, m_Password, m_ChildName, Guid.NewGuid(), method, args);
		}

		/// <summary>
		/// The result is unboxed, so the engine must return a boxed bool. A null or any other type
		/// throws here instead of giving false.
		/// </summary>
		public bool CheckCompletion(string operationId)
		{
			return (bool) InvokeMethod("CheckCompletion", new object[] { operationId });
		}

		public void ValidateLicense()
		{
			// Void wrappers like this one discard whatever InvokeMethod returns. They report
			// failure only through the exception that the remote call raises, which remoting
			// rethrows on this side.
			InvokeMethod("ValidateLicense", new object[0]);
		}

		public void SetLicenseInformation(string licenseFile)
		{
			InvokeMethod("SetLicenseInformation", new object[] { licenseFile });
		}

		public LicenseData GetLicenseInformation()
		{
			// Reference-type casts like this one pass a null result through as null. They throw
			// InvalidCastException only if the engine returns an object of some other type.
			return (LicenseData) InvokeMethod("GetLicenseInformation", new object[0]);
		}

		public SearchDataList GetSearchDataList(SearchObject search)
		{
			return (SearchDataList) InvokeMethod("GetSearchDataList", new object[] { search });
		}

		public string GetCSVReport(ReportType type)
		{
			// The ReportType goes into the array as a boxed enum value; the engine receives no
			// string name for it.
			return (string) InvokeMethod("GetCSVReport", new object[] { type });
		}

		public void SetSystemServerPluginData(SystemServerPluginData plugin)
		{
			InvokeMethod("SetSystemServerPluginData", new object[] { plugin });
		}

		public SystemServerPluginData[] GetSystemServerPluginList(SystemServerKey server)
		{
			// The server key is the single element of args; the engine's array comes back cast
			// without being copied or checked.
			return (SystemServerPluginData[]) InvokeMethod("GetSystemServerPluginList", new object[] { server });
		}

		public void DeleteSystemServer(SystemServerKey server)
		{
			InvokeMethod("DeleteSystemServer", new object[] { server });
		}

		public void RebootSystemServer(SystemServerKey server)
		{
			InvokeMethod("RebootSystemServer", new object[] { server });
		}

		public void SuspendSystemServer(SystemServerKey server)
		{
			InvokeMethod("SuspendSystemServer", new object[] { server });
		}

		public void ResumeSystemServer(SystemServerKey server)
		{
			InvokeMethod("ResumeSystemServer", new object[] { server });
		}

		public void SetSystemServerData(SystemServerData server)
		{
			InvokeMethod("SetSystemServerData", new object[] { server });
		}

		public SystemServerData GetSystemServer(SystemServerKey server)
		{
			return (SystemServerData) InvokeMethod("GetSystemServer", new object[] { server });
		}

		public SystemServerList GetSystemServerList(SearchObject search)
		{
			// The search object is sent as given, including null. Any paging or filtering it
			// describes is applied by the engine, not here.
			return (SystemServerList) InvokeMethod("GetSystemServerList", new object[] { search });
		}

		public ActionLogList GetActionLogList(SearchObject search)
		{
			return (ActionLogList) InvokeMethod("GetActionLogList", new object[] { search });
		}

		public void SetEmailTemplateData(int templateID, string fromAddress, string subject, string data)
		{
			// templateID is boxed into the first slot, and the three strings follow in parameter
			// order. Swapping fromAddress and subject would not be caught here because both are
			// strings.
			InvokeMethod("SetEmailTemplateData", new object[] { templateID, fromAddress, subject, data });
		}

		public EmailTemplateList GetEmailTemplates(SearchObject search)
		{
			return (EmailTemplateList) InvokeMethod("GetEmailTemplates", new object[] { search });
		}

		public EDictionary GetOUBandwidthData(OUKey o, BandwidthAggregationType t, DateTime fromDate, DateTime toDate)
		{
			// The dates travel as DateTime values with no conversion or range check on this side,
			// so a fromDate later than toDate reaches the engine as given.
			return (EDictionary) InvokeMethod("GetOUBandwidthData", new object[] { o, t, fromDate, toDate });
		}

		public void CollectUsage()
		{
			InvokeMethod("CollectUsage", new object[0]);
		}

		public HistoricalStatisticList GetServerHistoricalStatisticInfo(SystemServerKey serverID, StatisticInstanceKey stat, DateTime from, DateTime to, StatisticInterval interval)
		{
			return (HistoricalStatisticList) InvokeMethod("GetServerHistoricalStatisticInfo", new object[] { serverID, stat, from, to, interval });
		}

		public long GetServerStatisticDiff(SystemServerKey serverID, StatisticInstanceKey stat, DateTime from, DateTime to)
		{
			// The long cast is an unboxing, so the engine must return exactly a boxed long. A
			// boxed int would throw InvalidCastException here.
			return (long) InvokeMethod("GetServerStatisticDiff", new object[] { serverID, stat, from, to });
		}

		public HistoricalStatisticList GetOUHistoricalStatisticInfo(OUKey ou, StatisticInstanceKey stat, DateTime from, DateTime to, StatisticInterval interval)
		{
			return (HistoricalStatisticList) InvokeMethod("GetOUHistoricalStatisticInfo", new object[] { ou, stat, from, to, interval });
		}

		public long GetOUStatisticDiff(OUKey ou, StatisticInstanceKey stat, DateTime from, DateTime to)
		{
			// Same unboxing rule as GetServerStatisticDiff: a null or a boxed value of another
			// numeric type throws.
			return (long) InvokeMethod("GetOUStatisticDiff", new object[] { ou, stat, from, to });
		}

		public void CollectStatistic(string data)
		{
			InvokeMethod("CollectStatistic", new object[] { data });
		}

		public MonitorLogDataList GetCurrentServerStatus(SearchObject search)
		{
			return (MonitorLogDataList) InvokeMethod("GetCurrentServerStatus", new object[] { search });
		}

		public MonitorLogDataList GetServerStatusLogs(SearchObject search)
		{
			return (MonitorLogDataList) InvokeMethod("GetServerStatusLogs", new object[] { search });
		}

		public void UpdateServersStatus()
		{
			InvokeMethod("UpdateServersStatus", new object[0]);
		}

		public void ImportUsersFromBackup(ExportImportOptionsUser[] exportimportoptions)
		{
			// The whole options array is one element of args, so the engine receives a single
			// argument however many options it holds.
			InvokeMethod("ImportUsersFromBackup", new object[] { exportimportoptions });
		}

		public void ExportUsers(ExportImportOptionsUser[] exportimportoptions)
		{
			InvokeMethod("ExportUsers", new object[] { exportimportoptions });
		}

		public void ImportSites(ExportImportOptionsSite[] exportimportoptions)
		{
			InvokeMethod("ImportSites", new object[] { exportimportoptions });
		}

		public void ExportSites(ExportImportOptionsSite[] exportimportoptions)
		{
			InvokeMethod("ExportSites", new object[] { exportimportoptions });
		}

		public ExportList GetExportList(SearchObject search)
		{
			// Returns the engine's list cast to ExportList; nothing is cached, so each read is a
			// new round trip.
			return (ExportList) InvokeMethod("GetExportList", new object[] { search });
		}

		public void UnReserveIPAddresses(string[] ips, string description)
		{
			// The ips array is the first element of args and the description the second. An empty
			// array still makes the round trip.
			InvokeMethod("UnReserveIPAddresses", new object[] { ips, description });
		}

		public void ReserveIPAddresses(string[] ips, string description)
		{
			InvokeMethod("ReserveIPAddresses", new object[] { ips, description });
		}

		public ScopeInfo GetScopeInfoForIPAddress(string ip)
		{
			return (ScopeInfo) InvokeMethod("GetScopeInfoForIPAddress", new object[] { ip });
		}

		public ScopeSummary GetScopeSummary()
		{
			return (ScopeSummary) InvokeMethod("GetScopeSummary", new object[0]);
		}

		public void UpdateScope(ScopeInfo sd)
		{
			InvokeMethod("UpdateScope", new object[] { sd });
		}

		public ScopeInfo[] GetScopeInfoArray(ScopeKey sKey)
		{
			return (ScopeInfo[]) InvokeMethod("GetScopeInfoArray", new object[] { sKey });
		}

		public IPAddressDataCollection GetIPAddressDataCollection(SearchObject search, ScopeKey sKey)
		{
			return (IPAddressDataCollection) InvokeMethod("GetIPAddressDataCollection", new object[] { search, sKey });
		}

		public void DeleteIPs(string[] ip)
		{
			InvokeMethod("DeleteIPs", new object[] { ip });
		}

		public void ReleaseIP(string ip)
		{
			InvokeMethod("ReleaseIP", new object[] { ip });
		}

		public IPAddressData AllocateIP(string subnetMask, string subnetIP, string description)
		{
			// The order is mask, then subnet IP, then description. Swapping the first two would
			// not be caught here because all three are strings.
			return (IPAddressData) InvokeMethod("AllocateIP", new object[] { subnetMask, subnetIP, description });
		}

		public void AddIPs(ScopeKey sKey, string startIP, string endIP)
		{
			InvokeMethod("AddIPs", new object[] { sKey, startIP, endIP });
		}

		public void DeleteScope(ScopeKey sKey)
		{
			InvokeMethod("DeleteScope", new object[] { sKey });
		}

		public void AddScope(ScopeInfo sd, Boolean addIPs, Boolean completeRange)
		{
			// The two Boolean flags are boxed into the second and third slots after the scope.
			InvokeMethod("AddScope", new object[] { sd, addIPs, completeRange });
		}

		public ScopeInfoList GetScopeInfoList(SearchObject search, bool available)
		{
			return (ScopeInfoList) InvokeMethod("GetScopeInfoList", new object[] { search, available });
		}

		public ResourceData GetRealResource(CapacityData capacity)
		{
			return (ResourceData) InvokeMethod("GetRealResource", new object[] { capacity });
		}

		public void RevokeCapacity(PoolData srcPool, RoleData role, QuotaGroupData quotaGroup, QuotaData[] quotas)
		{
			// ResellerObject.Save calls this for each queued revocation. It passes the reseller's
			// role built from its RoleID and one quota group with the quotas that fell into it.
			InvokeMethod("RevokeCapacity", new object[] { srcPool, role, quotaGroup, quotas });
		}

		public void UndelegateCapacity(CapacityData capacity, QuotaData[] quotas)
		{
			InvokeMethod("UndelegateCapacity", new object[] { capacity, quotas });
		}

		public CapacityData DelegateCapacity(PoolData srcPool, QuotaGroupData quotaGroup, OUKey ou, QuotaData[] quotas)
		{
			// ResellerObject.Save calls this once per queued quota group for a sale. The
			// CapacityData returned is not used there.
			return (CapacityData) InvokeMethod("DelegateCapacity", new object[] { srcPool, quotaGroup, ou, quotas });
		}

		public CapacityData TransferCapacity(CapacityData capacity, PoolData targetPool, QuotaData[] quotas)
		{
			return (CapacityData) InvokeMethod("TransferCapacity", new object[] { capacity, targetPool, quotas });
		}

		public CapacityDataList GetCapacityAllocations(CapacityData capacity)
		{
			return (CapacityDataList) InvokeMethod("GetCapacityAllocations", new object[] { capacity });
		}

		public CapacityDataList ListUsedCapacitiesInPool(SearchObject search, PoolData pool)
		{
			return (CapacityDataList) InvokeMethod("ListUsedCapacitiesInPool", new object[] { search, pool });
		}

		public CapacityDataList ListAddedCapacitiesInPool(SearchObject search, PoolData pool)
		{
			return (CapacityDataList) InvokeMethod("ListAddedCapacitiesInPool", new object[] { search, pool });
		}

		public CapacityDataList ListRoleCapacities(SearchObject search, RoleData role)
		{
			return (CapacityDataList) InvokeMethod("ListRoleCapacities", new object[] { search, role });
		}

		public CapacityDataList ListCapacities(SearchObject search)
		{
			return (CapacityDataList) InvokeMethod("ListCapacities", new object[] { search });
		}

		public CapacityDetails GetCapacity(CapacityData capacity, Boolean getQuotas)
		{
			// getQuotas is boxed as the second element. Whether quotas are filled in the returned
			// details is up to the engine.
			return (CapacityDetails) InvokeMethod("GetCapacity", new object[] { capacity, getQuotas });
		}

		public ResourceDataList ListDelegatableResources(SearchObject so, QuotaGroupData qg, PoolData pool)
		{
			return (ResourceDataList) InvokeMethod("ListDelegatableResources", new object[] { so, qg, pool });
		}

		public ResourceDetails[] ListAllocatableResources(SearchObject so, PoolData pool, VirtualServiceInfo vsi)
		{
			return (ResourceDetails[]) InvokeMethod("ListAllocatableResources", new object[] { so, pool, vsi });
		}

		public void UndelegateResource(ResourceData rd)
		{
			InvokeMethod("UndelegateResource", new object[] { rd });
		}

		public ResourceData DelegateResource(ResourceData resource, OUKey ou)
		{
			return (ResourceData) InvokeMethod("DelegateResource", new object[] { resource, ou });
		}

		public ResourceData UpdateResource(ResourceData resource, QuotaData[] quotas)
		{
			return (ResourceData) InvokeMethod("UpdateResource", new object[] { resource, quotas });
		}

		public CapacityDataList GetResourceAllocations(SearchObject search, ResourceData resource)
		{
			return (CapacityDataList) InvokeMethod("GetResourceAllocations", new object[] { search, resource });
		}

		public void UnregisterServer(ResourceData resource)
		{
			InvokeMethod("UnregisterServer", new object[] { resource });
		}

		public ResourceData RegisterServer(ResourceData resourceData, ServiceComponentKey[] serviceComponents, EDictionary[] configs, QuotaData[] quotas)
		{
			return (ResourceData) InvokeMethod("RegisterServer", new object[] { resourceData, serviceComponents, configs, quotas });
		}

		public ResourceDetailsList ListResourcesInPool(SearchObject search, PoolData pool, Boolean returnServices, Boolean returnServiceComponents, Boolean returnQuotas)
		{
			// The three flags follow the pool in the order services, components, quotas. Passing
			// them in another order would silently ask for different detail.
			return (ResourceDetailsList) InvokeMethod("ListResourcesInPool", new object[] { search, pool, returnServices, returnServiceComponents, returnQuotas });
		}

		public ResourceDetailsList ListOUResources(SearchObject search, OUKey ou, Boolean returnServices, Boolean returnServiceComponents, Boolean returnQuotas)
		{
			return (ResourceDetailsList) InvokeMethod("ListOUResources", new object[] { search, ou, returnServices, returnServiceComponents, returnQuotas });
		}

		public ResourceDetailsList ListResources(SearchObject search, Boolean returnServices, Boolean returnServiceComponents, Boolean returnQuotas)
		{
			return (ResourceDetailsList) InvokeMethod("ListResources", new object[] { search, returnServices, returnServiceComponents, returnQuotas });
		}

		public ResourceDetails GetResource(ResourceData resource, Boolean getQuotas)
		{
			return (ResourceDetails) InvokeMethod("GetResource", new object[] { resource, getQuotas });
		}

		public void DeletePool(PoolData pool)
		{
			InvokeMethod("DeletePool", new object[] { pool });
		}

		public PoolData UpdatePool(PoolData pool)
		{
			return (PoolData) InvokeMethod("UpdatePool", new object[] { pool });
		}

		public PoolData AddPool(PoolData pool)
		{
			return (PoolData) InvokeMethod("AddPool", new object[] { pool });
		}

		public ResellerServiceInfo[] GetPoolCapacity(PoolData pool)
		{
			return (ResellerServiceInfo[]) InvokeMethod("GetPoolCapacity", new object[] { pool });
		}

		public PoolDataList ListPools(SearchObject search)
		{
			// Catalogue.Pool calls this with a null search and scans the returned items for an
			// exact, case-sensitive name match.
			return (PoolDataList) InvokeMethod("ListPools", new object[] { search });
		}

		public PoolData GetPool(PoolData pool)
		{
			return (PoolData) InvokeMethod("GetPool", new object[] { pool });
		}

		public EDictionary GetResellerUsageSummary(OUKey oukey)
		{
			return (EDictionary) InvokeMethod("GetResellerUsageSummary", new object[] { oukey });
		}

		public CapacityDetails[] GetSiteCapacity(OUKey ou, PoolData srcPool)
		{
			return (CapacityDetails[]) InvokeMethod("GetSiteCapacity", new object[] { ou, srcPool });
		}

		public ResellerServiceInfo[] GetResellerCapacity(OUKey ou, PoolData srcPool)
		{
			// ResellerObject.GetCapacity keeps only the entries whose service id matches, and keys
			// their quotas by quota type name.
			return (ResellerServiceInfo[]) InvokeMethod("GetResellerCapacity", new object[] { ou, srcPool });
		}

		public QuotaTypeData[] ListQuotaTypes(SearchObject search)
		{
			return (QuotaTypeData[]) InvokeMethod("ListQuotaTypes", new object[] { search });
		}

		public object InvokeSvcMethodOnVirtualServiceComponentUser(VirtualServiceComponentUserKey vscuKey, string method, params object[] args)
		{
			// Like the other InvokeSvcMethodOn wrappers, this one nests its params array as one
			// element instead of spreading it. Calling it with (key, "M", 1, 2) sends { key, "M",
			// { 1, 2 } } to the engine.
			return (object) InvokeMethod("InvokeSvcMethodOnVirtualServiceComponentUser", new object[] { vscuKey, method, args });
		}

		public object InvokeSvcMethodOnVirtualService(VirtualServiceKey vsKey, string method, params object[] args)
		{
			return (object) InvokeMethod("InvokeSvcMethodOnVirtualService", new object[] { vsKey, method, args });
		}

		public object InvokeSvcMethodOnServiceComponent(ServiceComponentKey scKey, string method, params object[] args)
		{
			return (object) InvokeMethod("InvokeSvcMethodOnServiceComponent", new object[] { scKey, method, args });
		}

		public object InvokeSvcMethodOnService(ServiceKey sKey, string method, params object[] args)
		{
			return (object) InvokeMethod("InvokeSvcMethodOnService", new object[] { sKey, method, args });
		}

		public object InvokeSvcMethodOnSite(VirtualServiceComponentKey vsc, string method, params object[] args)
		{
			return (object) InvokeMethod("InvokeSvcMethodOnSite", new object[] { vsc, method, args });
		}

		public object InvokeSvcMethodOnServer(ResourceData resource, ServiceComponentKey scKey, string method, params object[] args)
		{
			// Here the nested argument array is the fourth element, after the resource, the
			// component key and the method name.
			return (object) InvokeMethod("InvokeSvcMethodOnServer", new object[] { resource, scKey, method, args });
		}

		public void ResumeVirtualService(VirtualServiceKey vskey)
		{
			InvokeMethod("ResumeVirtualService", new object[] { vskey });
		}

		public void SuspendVirtualService(VirtualServiceKey vskey)
		{
			InvokeMethod("SuspendVirtualService", new object[] { vskey });
		}

		public void MoveVirtualService(VirtualServiceKey vskey, int resourceId)
		{
			// resourceId is a plain int boxed into args. AsyncMoveVirtualService sends the same
			// two arguments under its own name.
			InvokeMethod("MoveVirtualService", new object[] { vskey, resourceId });
		}

		public void SetVirtualServiceComponent(VirtualServiceComponentKey vscKey, EDictionary config)
		{
			// The key and the whole EDictionary go as two arguments. The dictionary is sent as the
			// caller holds it.
			InvokeMethod("SetVirtualServiceComponent", new object[] { vscKey, config });
		}

		public VirtualServiceComponentData GetVirtualServiceComponent(VirtualServiceComponentKey vscKey)
		{
			return (VirtualServiceComponentData) InvokeMethod("GetVirtualServiceComponent", new object[] { vscKey });
		}

		public void ResumeVirtualServiceComponent(VirtualServiceComponentKey vscompkey)
		{
			InvokeMethod("ResumeVirtualServiceComponent", new object[] { vscompkey });
		}

		public void SuspendVirtualServiceComponent(VirtualServiceComponentKey vscompkey)
		{
			InvokeMethod("SuspendVirtualServiceComponent", new object[] { vscompkey });
		}

		public void SetServiceComponentInstance(ResourceData resource, ServiceComponentKey scKey, EDictionary config)
		{
			InvokeMethod("SetServiceComponentInstance", new object[] { resource, scKey, config });
		}

		public ServiceComponentInstanceData GetServiceComponentInstance(ResourceData resource, ServiceComponentKey scKey)
		{
			return (ServiceComponentInstanceData) InvokeMethod("GetServiceComponentInstance", new object[] { resource, scKey });
		}

		public void RestartServiceComponentInstance(ResourceData resource, ServiceComponentKey scKey)
		{
			InvokeMethod("RestartServiceComponentInstance", new object[] { resource, scKey });
		}

		public void StopServiceComponentInstance(ResourceData resource, ServiceComponentKey scKey)
		{
			InvokeMethod("StopServiceComponentInstance", new object[] { resource, scKey });
		}

		public void StartServiceComponentInstance(ResourceData resource, ServiceComponentKey scKey)
		{
			InvokeMethod("StartServiceComponentInstance", new object[] { resource, scKey });
		}

		public ServiceComponentInstanceData[] GetServiceComponentInstanceList(ResourceData resource)
		{
			return (ServiceComponentInstanceData[]) InvokeMethod("GetServiceComponentInstanceList", new object[] { resource });
		}

		public void AddServiceComponentInstance(ResourceData resource, ServiceComponentKey scKey, EDictionary config)
		{
			InvokeMethod("AddServiceComponentInstance", new object[] { resource, scKey, config });
		}

		public ServiceComponentData GetServiceComponentConfig(ServiceComponentKey serviceComponent)
		{
			return (ServiceComponentData) InvokeMethod("GetServiceComponentConfig", new object[] { serviceComponent });
		}

		public void SetServiceComponentConfig(ServiceComponentKey serviceComponent, EDictionary config)
		{
			InvokeMethod("SetServiceComponentConfig", new object[] { serviceComponent, config });
		}

		public ServiceInfo[] GetServiceInfoList()
		{
			// Takes no arguments. Catalogue.Service and Catalogue.Quota's callers rely on this
			// list, so each name lookup there costs one engine call.
			return (ServiceInfo[]) InvokeMethod("GetServiceInfoList", new object[0]);
		}

		public void SetResellerServiceConfig(ServiceKey service, EDictionary config)
		{
			InvokeMethod("SetResellerServiceConfig", new object[] { service, config });
		}

		public EDictionary GetResellerServiceConfig(ServiceKey service)
		{
			return (EDictionary) InvokeMethod("GetResellerServiceConfig", new object[] { service });
		}

		public void SetServiceConfig(ServiceKey service, EDictionary config)
		{
			InvokeMethod("SetServiceConfig", new object[] { service, config });
		}

		public void SuspendService(ServiceKey service)
		{
			InvokeMethod("SuspendService", new object[] { service });
		}

		public void ResumeService(ServiceKey service)
		{
			InvokeMethod("ResumeService", new object[] { service });
		}

		public ServiceInfo GetServiceInfo(ServiceKey service)
		{
			return (ServiceInfo) InvokeMethod("GetServiceInfo", new object[] { service });
		}

		public UserPlanInfo GetUserTemplateInfo(PlanDefKey templateKey)
		{
			return (UserPlanInfo) InvokeMethod("GetUserTemplateInfo", new object[] { templateKey });
		}

		public void SetUserTemplateInfo(UserPlanInfo info)
		{
			InvokeMethod("SetUserTemplateInfo", new object[] { info });
		}

		public void DeleteUserTemplate(PlanDefKey templateKey)
		{
			InvokeMethod("DeleteUserTemplate", new object[] { templateKey });
		}

		public PlanDefKey AddUserTemplate(UserPlanInfo info)
		{
			return (PlanDefKey) InvokeMethod("AddUserTemplate", new object[] { info });
		}

		public UserPlanInfoList GetUserTemplateInfoList(SearchObject search)
		{
			// The search goes as the single element; the template list is cast without any change
			// on this side.
			return (UserPlanInfoList) InvokeMethod("GetUserTemplateInfoList", new object[] { search });
		}

		public UserInfoList GetUserInfoList(SearchObject search, Boolean fullDetail)
		{
			return (UserInfoList) InvokeMethod("GetUserInfoList", new object[] { search, fullDetail });
		}

		public void ResumeUser(UserKey userKey)
		{
			InvokeMethod("ResumeUser", new object[] { userKey });
		}

		public void SuspendUser(UserKey userKey)
		{
			InvokeMethod("SuspendUser", new object[] { userKey });
		}

		public void ChangeUserPassword(UserKey userKey, string oldPassword, string newPassword)
		{
			// The old and new passwords follow the user key as plain strings. They are sent
			// alongside the login's own password that InvokeMethod adds.
			InvokeMethod("ChangeUserPassword", new object[] { userKey, oldPassword, newPassword });
		}

		public void UserRemoveServices(UserKey user, VirtualServiceUserKey[] deadServices)
		{
			InvokeMethod("UserRemoveServices", new object[] { user, deadServices });
		}

		public void UserUpdateServices(UserKey user, VirtualServiceUserInfo[] existingServices)
		{
			InvokeMethod("UserUpdateServices", new object[] { user, existingServices });
		}

		public void UserAddServices(UserKey user, VirtualServiceUserInfo[] newServices)
		{
			InvokeMethod("UserAddServices", new object[] { user, newServices });
		}

		public void SetUserData(UserData userData, string oldpassword)
		{
			InvokeMethod("SetUserData", new object[] { userData, oldpassword });
		}

		public UserInfo GetUserInfo(UserKey userKey)
		{
			return (UserInfo) InvokeMethod("GetUserInfo", new object[] { userKey });
		}

		public void DeleteUser(UserKey userKey, Boolean forced)
		{
			// forced is boxed as the second element; the same pattern holds for DeleteSite and
			// DeleteReseller.
			InvokeMethod("DeleteUser", new object[] { userKey, forced });
		}

		public void ImportUsers(string[] users, OUKey oukey)
		{
			InvokeMethod("ImportUsers", new object[] { users, oukey });
		}

		public UserKey AddUser(UserInfo userInfo)
		{
			return (UserKey) InvokeMethod("AddUser", new object[] { userInfo });
		}

		public SitePlanInfo GetSiteTemplateInfo(PlanDefKey templateKey)
		{
			// SiteObject's template constructor reads this and builds one service of the new site
			// from each of the template's ServicePlanConfigs.
			return (SitePlanInfo) InvokeMethod("GetSiteTemplateInfo", new object[] { templateKey });
		}

		public void SetSiteTemplateInfo(SitePlanInfo info)
		{
			InvokeMethod("SetSiteTemplateInfo", new object[] { info });
		}

		public void DeleteSiteTemplate(PlanDefKey templateKey)
		{
			InvokeMethod("DeleteSiteTemplate", new object[] { templateKey });
		}

		public PlanDefKey AddSiteTemplate(SitePlanInfo info)
		{
			return (PlanDefKey) InvokeMethod("AddSiteTemplate", new object[] { info });
		}

		public SitePlanInfoList GetSiteTemplateInfoList(SearchObject search)
		{
			return (SitePlanInfoList) InvokeMethod("GetSiteTemplateInfoList", new object[] { search });
		}

		public void RefreshSiteInfo(OUKey site)
		{
			InvokeMethod("RefreshSiteInfo", new object[] { site });
		}

		public void SiteRemoveServices(OUKey site, VirtualServiceKey[] deadServices, Boolean forced)
		{
			InvokeMethod("SiteRemoveServices", new object[] { site, deadServices, forced });
		}

		public void SiteUpdateServices(OUKey site, VirtualServiceInfo[] existingServices)
		{
			// SiteObject.Save sends through this every service it holds for an existing site, with
			// the config changes already merged locally.
			InvokeMethod("SiteUpdateServices", new object[] { site, existingServices });
		}

		public void SiteAddServices(OUKey site, VirtualServiceInfo[] newServices)
		{
			InvokeMethod("SiteAddServices", new object[] { site, newServices });
		}

		public void SetSiteData(OUKey site, SiteData data)
		{
			InvokeMethod("SetSiteData", new object[] { site, data });
		}

		public SiteInfo GetSiteInfo(OUKey site)
		{
			// SiteObject's short-name constructor takes Site and Services from this result and
			// changes them in place until Save.
			return (SiteInfo) InvokeMethod("GetSiteInfo", new object[] { site });
		}

		public void ResumeSiteServices(OUKey site)
		{
			InvokeMethod("ResumeSiteServices", new object[] { site });
		}

		public void SuspendSiteServices(OUKey site)
		{
			InvokeMethod("SuspendSiteServices", new object[] { site });
		}

		public void DeleteSite(OUKey site, Boolean forced)
		{
			InvokeMethod("DeleteSite", new object[] { site, forced });
		}

		public void AddSite(SiteInfo siteInfo, UserData adminInfo)
		{
			// Returns nothing, so SiteObject.Save builds the new site's key from its short name,
			// or from its name when the short name is null.
			InvokeMethod("AddSite", new object[] { siteInfo, adminInfo });
		}

		public SiteInfoList GetSiteInfoList(SearchObject search, Boolean fullDetail)
		{
			return (SiteInfoList) InvokeMethod("GetSiteInfoList", new object[] { search, fullDetail });
		}

		public SiteDataList GetGlobalSiteDataList(SearchObject search)
		{
			return (SiteDataList) InvokeMethod("GetGlobalSiteDataList", new object[] { search });
		}

		public SiteDataList GetSiteDataList(SearchObject search)
		{
			return (SiteDataList) InvokeMethod("GetSiteDataList", new object[] { search });
		}

		public ResellerPlanInfo GetResellerTemplateInfo(PlanDefKey templateKey)
		{
			// ResellerObject's template constructor keeps this result and turns its
			// ServicePlanConfigs into the new reseller's services at Save.
			return (ResellerPlanInfo) InvokeMethod("GetResellerTemplateInfo", new object[] { templateKey });
		}

		public void SetResellerTemplateInfo(ResellerPlanInfo info)
		{
			InvokeMethod("SetResellerTemplateInfo", new object[] { info });
		}

		public void DeleteResellerTemplate(PlanDefKey templateKey)
		{
			InvokeMethod("DeleteResellerTemplate", new object[] { templateKey });
		}

		public PlanDefKey AddResellerTemplate(ResellerPlanInfo info)
		{
			return (PlanDefKey) InvokeMethod("AddResellerTemplate", new object[] { info });
		}

		public ResellerPlanInfoList GetResellerTemplateInfoList(SearchObject search)
		{
			return (ResellerPlanInfoList) InvokeMethod("GetResellerTemplateInfoList", new object[] { search });
		}

		public ResellerInfo GetResellerInfo(OUKey resellerKey)
		{
			// ResellerObject's short-name constructor keeps only the Reseller part of this result.
			return (ResellerInfo) InvokeMethod("GetResellerInfo", new object[] { resellerKey });
		}

		public void ResumeReseller(OUKey resellerKey)
		{
			InvokeMethod("ResumeReseller", new object[] { resellerKey });
		}

		public void SuspendReseller(OUKey resellerKey)
		{
			InvokeMethod("SuspendReseller", new object[] { resellerKey });
		}

		public void ResellerDeleteServices(OUKey resellerKey, ResellerServiceKey[] deleteServices)
		{
			InvokeMethod("ResellerDeleteServices", new object[] { resellerKey, deleteServices });
		}

		public void ResellerAddServices(OUKey resellerKey, CreateResellerServiceInfo[] newServices)
		{
			InvokeMethod("ResellerAddServices", new object[] { resellerKey, newServices });
		}

		public void SetResellerData(OUKey resellerKey, ResellerData data)
		{
			// ResellerObject.Save uses this for an existing reseller before sending any capacity
			// change.
			InvokeMethod("SetResellerData", new object[] { resellerKey, data });
		}

		public void SetResellerInfo(OUKey resellerKey, ResellerData data, CreateResellerServiceInfo[] newServices, ResellerServiceKey[] removeServices)
		{
			InvokeMethod("SetResellerInfo", new object[] { resellerKey, data, newServices, removeServices });
		}

		public void DeleteReseller(OUKey resellerKey, Boolean forced)
		{
			InvokeMethod("DeleteReseller", new object[] { resellerKey, forced });
		}

		public OUKey AddReseller(CreateResellerInfo resellerInfo, UserData userInfo)
		{
			// ResellerObject.Save stores the key returned here and then passes it to
			// DelegateCapacity for a new reseller's capacity sales.
			return (OUKey) InvokeMethod("AddReseller", new object[] { resellerInfo, userInfo });
		}

		public ResellerInfoList GetResellerInfoList(SearchObject search)
		{
			return (ResellerInfoList) InvokeMethod("GetResellerInfoList", new object[] { search });
		}

		public ResellerDataList GetResellerDataList(SearchObject search)
		{
			return (ResellerDataList) InvokeMethod("GetResellerDataList", new object[] { search });
		}

		public void SetOUConfig(string name, string category, EDictionary data)
		{
			InvokeMethod("SetOUConfig", new object[] { name, category, data });
		}

		public EDictionary GetOUConfig(string name, string category)
		{
			// Name and category go as two strings in that order; a null result comes back as null.
			return (EDictionary) InvokeMethod("GetOUConfig", new object[] { name, category });
		}

		public void SetGlobalConfig(string name, string category, EDictionary data)
		{
			InvokeMethod("SetGlobalConfig", new object[] { name, category, data });
		}

		public EDictionary GetGlobalConfig(string name, string category)
		{
			return (EDictionary) InvokeMethod("GetGlobalConfig", new object[] { name, category });
		}

		public void DeleteBrandingBlob(string filetype)
		{
			InvokeMethod("DeleteBrandingBlob", new object[] { filetype });
		}

		public EDictionary DownloadBrandingConfig(string filetype)
		{
			return (EDictionary) InvokeMethod("DownloadBrandingConfig", new object[] { filetype });
		}

		public EDictionary ReadBrandingConfig(string filetype)
		{
			return (EDictionary) InvokeMethod("ReadBrandingConfig", new object[] { filetype });
		}

		public byte[] ReadBrandingBlob(string filetype)
		{
			// The blob comes back as a byte array cast from the result; a null result stays null.
			return (byte[]) InvokeMethod("ReadBrandingBlob", new object[] { filetype });
		}

		public byte[] DownloadBrandingBlob(string filetype)
		{
			return (byte[]) InvokeMethod("DownloadBrandingBlob", new object[] { filetype });
		}

		public void UploadBrandingBlob(string filename, Int32 enable, string filetype, byte[] contents)
		{
			// enable is an Int32, not a bool, and goes boxed as the second of the four arguments.
			InvokeMethod("UploadBrandingBlob", new object[] { filename, enable, filetype, contents });
		}

		public void DeleteAdminUser(UserKey adminKey)
		{
			InvokeMethod("DeleteAdminUser", new object[] { adminKey });
		}

		public void AddAdminUser(UserInfo info)
		{
			InvokeMethod("AddAdminUser", new object[] { info });
		}

		public void SetAdminUserData(UserData data, string oldpassword)
		{
			// The old password goes next to the new data in the same way as SetUserData, for
			// administrator users.
			InvokeMethod("SetAdminUserData", new object[] { data, oldpassword });
		}

		public UserInfo GetAdminUserInfo(UserKey adminKey)
		{
			return (UserInfo) InvokeMethod("GetAdminUserInfo", new object[] { adminKey });
		}

		public UserInfoList GetAdminUserList(SearchObject search, bool fullDetails)
		{
			return (UserInfoList) InvokeMethod("GetAdminUserList", new object[] { search, fullDetails });
		}

		public LoginInfo VerifyLogin()
		{
			// Called by the Login property only when its cache is empty. Calling it directly makes
			// a round trip every time and does not fill the cache.
			return (LoginInfo) InvokeMethod("VerifyLogin", new object[0]);
		}

		public string AsyncAddIPs(ScopeKey sKey, string startIP, string endIP)
		{
			// Each Async wrapper sends the same arguments, in the same order, as the method of the
			// same name without the prefix. It returns the engine's string result unchanged.
			// CheckCompletion takes a string id and returns the unboxed bool.
			return (string) InvokeMethod("AsyncAddIPs", new object[] { sKey, startIP, endIP });
		}

		public string AsyncAddScope(ScopeInfo sd, Boolean addIPs, Boolean completeRange)
		{
			return (string) InvokeMethod("AsyncAddScope", new object[] { sd, addIPs, completeRange });
		}

		public string AsyncAddSite(SiteInfo siteInfo, UserData adminInfo)
		{
			return (string) InvokeMethod("AsyncAddSite", new object[] { siteInfo, adminInfo });
		}

		public string AsyncAddUser(UserInfo userInfo)
		{
			return (string) InvokeMethod("AsyncAddUser", new object[] { userInfo });
		}

		public string AsyncCollectUsage()
		{
			// Takes no arguments, so args is an empty array rather than null.
			return (string) InvokeMethod("AsyncCollectUsage", new object[0]);
		}

		public string AsyncDeleteReseller(OUKey resellerKey, Boolean forced)
		{
			return (string) InvokeMethod("AsyncDeleteReseller", new object[] { resellerKey, forced });
		}

		public string AsyncDeleteScope(ScopeKey sKey)
		{
			return (string) InvokeMethod("AsyncDeleteScope", new object[] { sKey });
		}

		public string AsyncDeleteSite(OUKey site, Boolean forced)
		{
			return (string) InvokeMethod("AsyncDeleteSite", new object[] { site, forced });
		}

		public string AsyncExportSites(ExportImportOptionsSite[] exportimportoptions)
		{
			return (string) InvokeMethod("AsyncExportSites", new object[] { exportimportoptions });
		}

		public string AsyncExportUsers(ExportImportOptionsUser[] exportimportoptions)
		{
			return (string) InvokeMethod("AsyncExportUsers", new object[] { exportimportoptions });
		}

		public string AsyncGetCSVReport(ReportType type)
		{
			return (string) InvokeMethod("AsyncGetCSVReport", new object[] { type });
		}

		public string AsyncImportSites(ExportImportOptionsSite[] exportimportoptions)
		{
			return (string) InvokeMethod("AsyncImportSites", new object[] { exportimportoptions });
		}

		public string AsyncImportUsers(string[] users, OUKey oukey)
		{
			return (string) InvokeMethod("AsyncImportUsers", new object[] { users, oukey });
		}

		public string AsyncImportUsersFromBackup(ExportImportOptionsUser[] exportimportoptions)
		{
			return (string) InvokeMethod("AsyncImportUsersFromBackup", new object[] { exportimportoptions });
		}

		public string AsyncMoveVirtualService(VirtualServiceKey vskey, int resourceId)
		{
			return (string) InvokeMethod("AsyncMoveVirtualService", new object[] { vskey, resourceId });
		}

		public string AsyncResumeSiteServices(OUKey site)
		{
			return (string) InvokeMethod("AsyncResumeSiteServices", new object[] { site });
		}

		public string AsyncResumeVirtualService(VirtualServiceKey vskey)
		{
			return (string) InvokeMethod("AsyncResumeVirtualService", new object[] { vskey });
		}

		public string AsyncResumeVirtualServiceComponent(VirtualServiceComponentKey vscompkey)
		{
			return (string) InvokeMethod("AsyncResumeVirtualServiceComponent", new object[] { vscompkey });
		}

		public string AsyncSetSiteData(OUKey site, SiteData data)
		{
			return (string) InvokeMethod("AsyncSetSiteData", new object[] { site, data });
		}

		public string AsyncSiteAddServices(OUKey site, VirtualServiceInfo[] newServices)
		{
			return (string) InvokeMethod("AsyncSiteAddServices", new object[] { site, newServices });
		}

		public string AsyncSiteUpdateServices(OUKey site, VirtualServiceInfo[] existingServices)
		{
			return (string) InvokeMethod("AsyncSiteUpdateServices", new object[] { site, existingServices });
		}

		public string AsyncSuspendSiteServices(OUKey site)
		{
			return (string) InvokeMethod("AsyncSuspendSiteServices", new object[] { site });
		}

		public string AsyncSuspendVirtualService(VirtualServiceKey vskey)
		{
			return (string) InvokeMethod("AsyncSuspendVirtualService", new object[] { vskey });
		}

		public string AsyncSuspendVirtualServiceComponent(VirtualServiceComponentKey vscompkey)
		{
			return (string) InvokeMethod("AsyncSuspendVirtualServiceComponent", new object[] { vscompkey });
		}

		public string AsyncUpdateServersStatus()
		{
			return (string) InvokeMethod("AsyncUpdateServersStatus", new object[0]);
		}

		public string AsyncUserAddServices(UserKey user, VirtualServiceUserInfo[] newServices)
		{
			return (string) InvokeMethod("AsyncUserAddServices", new object[] { user, newServices });
		}

		public string AsyncUserRemoveServices(UserKey user, VirtualServiceUserKey[] deadServices)
		{
			// Paired with UserRemoveServices: the deadServices array travels as one element, and
			// the string result goes back to the caller untouched.
			return (string) InvokeMethod("AsyncUserRemoveServices", new object[] { user, deadServices });
		}
	}
}
