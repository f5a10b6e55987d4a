/*
 * Turns a large set of SOAP operations into calls on InvokeMethod, which ProvEngineSoap inherits
 * from PEConnectionProxyWrapper. Every public method passes its own name as a string, plus a new
 * object array that holds its parameters in declaration order. Methods with a return type cast the
 * object that comes back to that type. Each operation carries the same two ASMX attributes: one
 * binds a SOAP header to the inherited AuthInfo member, and the other turns session state off.
 * Dispatch goes by string, so the name string and the array layout are the real contract: a
 * mismatch still compiles but forwards a different call.
 */
using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

using LanmeFen.WVH;


using Minonex.ResourceManager;
using Minonex.WVH;

using LanmeFen.DataBase;

namespace Minonex.ProvEngine {
/// <summary>
/// The Namespace value sets the XML namespace used in the service description and in its SOAP
/// messages. Clients generated from it match on that namespace, so changing it changes the wire
/// contract. This class declares no AuthInfo member, so every SoapHeader attribute below binds to
/// one it inherits.
/// </summary>
[WebService(Namespace="http://provengine.example/Provengine/")]
internal class ProvEngineSoap : Minonex.ProvEngine.PEConnectionProxyWrapper {
		/// <summary>
		/// SoapHeader("AuthInfo") makes ASP.NET read the matching request header into the AuthInfo
		/// member before the body runs. WebMethod(false) sets EnableSession to false, so nothing is
		/// kept in session between calls and per-call data has to arrive with the request. The
		/// empty array stands for "no arguments".
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void ValidateLicense() {
			this.InvokeMethod("ValidateLicense", new object[0]);
		}

		/// <summary>
		/// A null licenseFile still yields a one-element array holding null, so InvokeMethod always
		/// sees exactly one argument here.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SetLicenseInformation(string licenseFile) {
			this.InvokeMethod("SetLicenseInformation", new object[] {
																					 licenseFile
				});
		}


		/// <summary>
		/// The cast fails with InvalidCastException in this method, before the caller sees
		/// anything, if InvokeMethod returns an object that is not a LicenseData.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.LicenseData GetLicenseInformation() {
			return ((Minonex.WVH.LicenseData)(this.InvokeMethod("GetLicenseInformation", new object[0])));
		}

		/// <summary>
		/// The SearchObject goes through unread. Any filtering or paging it describes is applied
		/// inside InvokeMethod's target, not here.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.SearchDataList GetSearchDataList(LanmeFen.DataBase.SearchObject search) {
			return ((Minonex.WVH.SearchDataList)(this.InvokeMethod("GetSearchDataList", new object[] {
																				 search
				})));
		}

		/// <summary>
		/// string is a reference type, so a null reply passes the cast and reaches the caller as
		/// null. A reply of another type, such as a boxed number, throws InvalidCastException
		/// instead.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public string GetCSVReport(Minonex.WVH.ReportType type) {
			return ((string)(this.InvokeMethod("GetCSVReport", new object[] {
																			type
				})));
		}

		/// <summary>
		/// Whatever InvokeMethod returns is discarded. A void operation therefore reports failure
		/// only through an exception, which ASP.NET turns into a SOAP fault for the client.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SetSystemServerPluginData(Minonex.WVH.SystemServerPluginData plugin) {
			this.InvokeMethod("SetSystemServerPluginData", new object[] {
																						 plugin
				});
		}

		/// <summary>
		/// The reply must already be a SystemServerPluginData array. An object[] whose elements
		/// happen to be SystemServerPluginData still fails this cast.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.SystemServerPluginData[] GetSystemServerPluginList(Minonex.WVH.SystemServerKey server) {
			return ((Minonex.WVH.SystemServerPluginData[])(this.InvokeMethod("GetSystemServerPluginList", new object[] {
																						 server
				})));
		}

		/// <summary>
		/// Delete, reboot, suspend and resume below share this exact argument shape: one
		/// SystemServerKey. Only the name string tells them apart, so a copied method whose string
		/// is left unchanged would delete a server instead of rebooting it.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void DeleteSystemServer(Minonex.WVH.SystemServerKey server) {
			this.InvokeMethod("DeleteSystemServer", new object[] {
																				   server
				});
		}

		/// <summary>
		/// The key is the array's only element. The name string alone selects the reboot action.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void RebootSystemServer(Minonex.WVH.SystemServerKey server) {
			this.InvokeMethod("RebootSystemServer", new object[] {
																				  server
				});
		}

		/// <summary>
		/// Same one-key layout as DeleteSystemServer, dispatched under the suspend name.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SuspendSystemServer(Minonex.WVH.SystemServerKey server) {
			this.InvokeMethod("SuspendSystemServer", new object[] {
																				   server
				});
		}

		/// <summary>
		/// Paired with SuspendSystemServer. Both forward the same key, and the name strings differ
		/// only in their first word.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void ResumeSystemServer(Minonex.WVH.SystemServerKey server) {
			this.InvokeMethod("ResumeSystemServer", new object[] {
																				  server
				});
		}


		/// <summary>
		/// Takes the full SystemServerData rather than a key, so the record to write travels as the
		/// single argument. Nothing here returns a stored version.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SetSystemServerData(Minonex.WVH.SystemServerData server) {
			this.InvokeMethod("SetSystemServerData", new object[] {
																				   server
				});
		}

		/// <summary>
		/// Reads one server by key. The cast to SystemServerData is the only type check applied to
		/// the reply.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.SystemServerData GetSystemServer(Minonex.WVH.SystemServerKey server) {
			return ((Minonex.WVH.SystemServerData)(this.InvokeMethod("GetSystemServer", new object[] {
																			   server
				})));
		}

		/// <summary>
		/// Unlike GetSystemServer, this takes a SearchObject instead of a key and returns a list
		/// type, not a single record.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.SystemServerList GetSystemServerList(LanmeFen.DataBase.SearchObject search) {
			return ((Minonex.WVH.SystemServerList)(this.InvokeMethod("GetSystemServerList", new object[] {
																				   search
				})));
		}

		/// <summary>
		/// Shares the SearchObject-only input of the other list calls. The name string decides
		/// which kind of list InvokeMethod produces.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ActionLogList GetActionLogList(LanmeFen.DataBase.SearchObject search) {
			return ((Minonex.WVH.ActionLogList)(this.InvokeMethod("GetActionLogList", new object[] {
																				search
				})));
		}


		/// <summary>
		/// Packs four values in order: templateID (boxed from int), fromAddress, subject, data. The
		/// last three are all strings, so swapping two of them still compiles but would, for
		/// example, send the subject in the sender slot.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SetEmailTemplateData(int templateID, string fromAddress, string subject, string data) {
			this.InvokeMethod("SetEmailTemplateData", new object[] {
																					templateID, fromAddress, subject, data});
		}

		/// <summary>
		/// The reply is cast to EmailTemplateList. A reply of any other type raises
		/// InvalidCastException here.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.EmailTemplateList GetEmailTemplates(LanmeFen.DataBase.SearchObject search) {
			return ((Minonex.WVH.EmailTemplateList)(this.InvokeMethod("GetEmailTemplates", new object[] {
																				 search
				})));
		}

		/// <summary>
		/// Four slots: o, t, fromDate, toDate, with both DateTime values boxed. Nothing here checks
		/// that fromDate is not after toDate, so a reversed range is forwarded unchanged.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public LanmeFen.WVH.EDictionary GetOUBandwidthData(Minonex.WVH.OUKey o, Minonex.WVH.BandwidthAggregationType t, System.DateTime fromDate, System.DateTime toDate) {
			return ((LanmeFen.WVH.EDictionary)(this.InvokeMethod("GetOUBandwidthData", new object[] {
																				  o,
																				  t,
																				  fromDate,
																				  toDate
				})));
		}

		/// <summary>
		/// Takes no input. The empty array keeps the argument count at zero for InvokeMethod.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void CollectUsage() {
			this.InvokeMethod("CollectUsage", new object[0]);
		}

		/// <summary>
		/// Five slots with serverID at index 0, stat at 1, from at 2, to at 3 and interval at 4.
		/// Both DateTime values are boxed, and InvokeMethod has to read them in this order.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.HistoricalStatisticList GetServerHistoricalStatisticInfo(Minonex.WVH.SystemServerKey serverID, Minonex.WVH.StatisticInstanceKey stat, System.DateTime from, System.DateTime to, Minonex.WVH.StatisticInterval interval) {
			return ((Minonex.WVH.HistoricalStatisticList)(this.InvokeMethod("GetServerHistoricalStatisticInfo", new object[] {
																								serverID,
																								stat,
																								from,
																								to,
																								interval
				})));
		}

		/// <summary>
		/// Casting object to long is an unboxing, so only a boxed long passes. For example, a boxed
		/// int 5 throws InvalidCastException even though 5 fits in a long, and a null reply throws
		/// NullReferenceException.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public long GetServerStatisticDiff(Minonex.WVH.SystemServerKey serverID, Minonex.WVH.StatisticInstanceKey stat, System.DateTime from, System.DateTime to) {
			return ((long)(this.InvokeMethod("GetServerStatisticDiff", new object[] {
																					  serverID,
																					  stat,
																					  from,
																					  to
				})));
		}

		/// <summary>
		/// Same five-slot layout as GetServerHistoricalStatisticInfo, except slot 0 holds an OUKey
		/// instead of a server key.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.HistoricalStatisticList GetOUHistoricalStatisticInfo(Minonex.WVH.OUKey ou, Minonex.WVH.StatisticInstanceKey stat, System.DateTime from, System.DateTime to, Minonex.WVH.StatisticInterval interval) {
			return ((Minonex.WVH.HistoricalStatisticList)(this.InvokeMethod("GetOUHistoricalStatisticInfo", new object[] {
																							ou,
																							stat,
																							from,
																							to,
																							interval
				})));
		}

		/// <summary>
		/// Unboxes to long exactly like GetServerStatisticDiff, so a null or non-long reply throws
		/// here instead of returning zero.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public long GetOUStatisticDiff(Minonex.WVH.OUKey ou, Minonex.WVH.StatisticInstanceKey stat, System.DateTime from, System.DateTime to) {
			return ((long)(this.InvokeMethod("GetOUStatisticDiff", new object[] {
																				  ou,
																				  stat,
																				  from,
																				  to
				})));
		}

		/// <summary>
		/// The statistic payload is a single string forwarded without parsing. Any format it must
		/// follow is checked, if at all, past InvokeMethod.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void CollectStatistic(string data) {
			this.InvokeMethod("CollectStatistic", new object[] {
																				data});
		}

		/// <summary>
		/// Has the same signature and return type as GetServerStatusLogs below. Only the name
		/// string separates current status from the log history.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.MonitorLogDataList GetCurrentServerStatus(LanmeFen.DataBase.SearchObject search) {
			return ((Minonex.WVH.MonitorLogDataList)(this.InvokeMethod("GetCurrentServerStatus", new object[] {
																					  search
				})));
		}

		/// <summary>
		/// Forwards the search under the log name. The reply is cast to the same MonitorLogDataList
		/// type that GetCurrentServerStatus uses.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.MonitorLogDataList GetServerStatusLogs(LanmeFen.DataBase.SearchObject search) {
			return ((Minonex.WVH.MonitorLogDataList)(this.InvokeMethod("GetServerStatusLogs", new object[] {
																				   search
				})));
		}

		/// <summary>
		/// Takes no arguments and returns nothing. Any failure surfaces only as an exception from
		/// InvokeMethod.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void UpdateServersStatus() {
			this.InvokeMethod("UpdateServersStatus", new object[0]);
		}		

		/// <summary>
		/// The options array is wrapped as one element. If the array itself were handed over as the
		/// argument list, array covariance would let it pass as an object[], and each option would
		/// become a separate argument.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void ImportUsersFromBackup(Minonex.WVH.ExportImportOptionsUser[] exportimportoptions) {
			this.InvokeMethod("ImportUsersFromBackup", new object[] {
																					 exportimportoptions
				});
		}

		/// <summary>
		/// Uses the same ExportImportOptionsUser array type as ImportUsersFromBackup. The name
		/// string picks the direction.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void ExportUsers(Minonex.WVH.ExportImportOptionsUser[] exportimportoptions) {
			this.InvokeMethod("ExportUsers", new object[] {
																			exportimportoptions
				});
		}

		/// <summary>
		/// Site counterpart of the user import. The array stays a single argument inside the
		/// wrapper.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void ImportSites(Minonex.WVH.ExportImportOptionsSite[] exportimportoptions) {
			this.InvokeMethod("ImportSites", new object[] {
																		   exportimportoptions
				});
		}

		/// <summary>
		/// Mirrors ImportSites with the same element type. Only the name string changes.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void ExportSites(Minonex.WVH.ExportImportOptionsSite[] exportimportoptions) {
			this.InvokeMethod("ExportSites", new object[] {
																		   exportimportoptions
				});
		}

		/// <summary>
		/// Searches exports. The reply must be an ExportList or the cast throws.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ExportList GetExportList(LanmeFen.DataBase.SearchObject search) {
			return ((Minonex.WVH.ExportList)(this.InvokeMethod("GetExportList", new object[] {
																			 search
				})));
		}


		/// <summary>
		/// Two slots: the ips array as one element at index 0 and description at index 1. An empty
		/// ips array is still forwarded as one argument.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void UnReserveIPAddresses(string[] ips, string description) {
			this.InvokeMethod("UnReserveIPAddresses", new object[] {
																					ips,
																					description});
		}

		/// <summary>
		/// Same layout as UnReserveIPAddresses. The name strings differ only by the "Un" prefix, so
		/// a typo there silently flips the action.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void ReserveIPAddresses(string[] ips, string description) {
			this.InvokeMethod("ReserveIPAddresses", new object[] {
																				  ips,
																				  description});
		}

		/// <summary>
		/// The address string is forwarded as given. No parsing or format check happens in this
		/// method.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ScopeInfo GetScopeInfoForIPAddress(string ip) {
			return ((Minonex.WVH.ScopeInfo)(this.InvokeMethod("GetScopeInfoForIPAddress", new object[] {
																						ip})));
		}

		/// <summary>
		/// No input. The reply is cast to ScopeSummary.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ScopeSummary GetScopeSummary() {
			return ((Minonex.WVH.ScopeSummary)(this.InvokeMethod("GetScopeSummary", new object[0])));
		}

		/// <summary>
		/// The whole ScopeInfo is the only argument.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void UpdateScope(Minonex.WVH.ScopeInfo sd) {
			this.InvokeMethod("UpdateScope", new object[] {
																		   sd});
		}
		
		/// <summary>
		/// Returns an array, so the reply must be a ScopeInfo[] exactly as typed. A generic
		/// object[] fails the cast.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ScopeInfo[] GetScopeInfoArray(Minonex.WVH.ScopeKey sKey) {
			return ((Minonex.WVH.ScopeInfo[])(this.InvokeMethod("GetScopeInfoArray", new object[] {
																				 sKey})));
		}

		/// <summary>
		/// search occupies slot 0 and the scope key slot 1. This is the reverse of AddIPs, where
		/// the key comes first.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.IPAddressDataCollection GetIPAddressDataCollection(LanmeFen.DataBase.SearchObject search, Minonex.WVH.ScopeKey sKey) {
			return ((Minonex.WVH.IPAddressDataCollection)(this.InvokeMethod("GetIPAddressDataCollection", new object[] {
																						  search,
																						  sKey})));
		}

		/// <summary>
		/// Wrapping keeps the string array as one argument. For example, an array of two strings
		/// handed over directly would be seen as two separate arguments.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void DeleteIPs(string[] ip) {
			this.InvokeMethod("DeleteIPs", new object[] {
																		 ip});
		}

		/// <summary>
		/// A single address string. Unlike DeleteIPs, it takes no array.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void ReleaseIP(string ip) {
			this.InvokeMethod("ReleaseIP", new object[] {
																		  ip});
		}

		/// <summary>
		/// Three string slots in the order subnetMask, subnetIP, description. Because all three are
		/// strings, swapping mask and address compiles and forwards them in the wrong roles.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.IPAddressData AllocateIP(string subnetMask, string subnetIP, string description) {
			return ((Minonex.WVH.IPAddressData)(this.InvokeMethod("AllocateIP", new object[] {
																		  subnetMask,
																		  subnetIP,
																		  description})));
		}

		/// <summary>
		/// Slots hold sKey, startIP and endIP. Nothing here checks that startIP comes before endIP
		/// or that both are well formed.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void AddIPs(Minonex.WVH.ScopeKey sKey, string startIP, string endIP) {
			this.InvokeMethod("AddIPs", new object[] {
																	  sKey,
																	  startIP,
																	  endIP});
		}

		/// <summary>
		/// The scope key is the only argument, with nothing checked or removed here first.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void DeleteScope(Minonex.WVH.ScopeKey sKey) {
			this.InvokeMethod("DeleteScope", new object[] {
																		   sKey});
		}

		/// <summary>
		/// addIPs and completeRange are boxed into indexes 1 and 2. Both are bools, so exchanging
		/// them compiles and swaps their meaning.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void AddScope(Minonex.WVH.ScopeInfo sd, System.Boolean addIPs, System.Boolean completeRange) {
			this.InvokeMethod("AddScope", new object[] {
																		sd,
																		addIPs,
																		completeRange});
		}

		/// <summary>
		/// available is boxed as the second argument after search.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ScopeInfoList GetScopeInfoList(LanmeFen.DataBase.SearchObject search, bool available) {
			return ((Minonex.WVH.ScopeInfoList)(this.InvokeMethod("GetScopeInfoList", new object[] {
																				search,
																				available})));
		}

		/// <summary>
		/// Maps a CapacityData to a ResourceData. The reply is cast to that type.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.ResourceManager.ResourceData GetRealResource(Minonex.ResourceManager.CapacityData capacity) {
			return ((Minonex.ResourceManager.ResourceData)(this.InvokeMethod("GetRealResource", new object[] {
																			   capacity})));
		}

		/// <summary>
		/// Four slots: srcPool, role, quotaGroup, quotas. Here role sits between the pool and the
		/// quota group, which differs from DelegateCapacity's layout.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void RevokeCapacity(Minonex.ResourceManager.PoolData srcPool, Minonex.ResourceManager.RoleData role, Minonex.ResourceManager.QuotaGroupData quotaGroup, Minonex.ResourceManager.QuotaData[] quotas) {
			this.InvokeMethod("RevokeCapacity", new object[] {
																			  srcPool,
																			  role,
																			  quotaGroup,
																			  quotas});
		}

		/// <summary>
		/// capacity at index 0 and the quotas array as one element at index 1.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void UndelegateCapacity(Minonex.ResourceManager.CapacityData capacity, Minonex.ResourceManager.QuotaData[] quotas) {
			this.InvokeMethod("UndelegateCapacity", new object[] {
																				  capacity,
																				  quotas});
		}

		/// <summary>
		/// Slots hold srcPool, quotaGroup, ou and quotas, with no role argument. The CapacityData
		/// returned is whatever InvokeMethod yields, cast as is.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.ResourceManager.CapacityData DelegateCapacity(Minonex.ResourceManager.PoolData srcPool, Minonex.ResourceManager.QuotaGroupData quotaGroup, Minonex.WVH.OUKey ou, Minonex.ResourceManager.QuotaData[] quotas) {
			return ((Minonex.ResourceManager.CapacityData)(this.InvokeMethod("DelegateCapacity", new object[] {
																				srcPool,
																				quotaGroup,
																				ou,
																				quotas})));
		}

		/// <summary>
		/// Moves an existing capacity to targetPool with the given quotas. The result is cast to
		/// CapacityData.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.ResourceManager.CapacityData TransferCapacity(Minonex.ResourceManager.CapacityData capacity, Minonex.ResourceManager.PoolData targetPool, Minonex.ResourceManager.QuotaData[] quotas) {
			return ((Minonex.ResourceManager.CapacityData)(this.InvokeMethod("TransferCapacity", new object[] {
																				capacity,
																				targetPool,
																				quotas})));
		}

		/// <summary>
		/// Takes one capacity and returns a CapacityDataList.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.ResourceManager.CapacityDataList GetCapacityAllocations(Minonex.ResourceManager.CapacityData capacity) {
			return ((Minonex.ResourceManager.CapacityDataList)(this.InvokeMethod("GetCapacityAllocations", new object[] {
																					  capacity})));
		}

		/// <summary>
		/// Same search-then-pool layout and return type as ListAddedCapacitiesInPool. Only "Used"
		/// versus "Added" in the name string differs.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.ResourceManager.CapacityDataList ListUsedCapacitiesInPool(LanmeFen.DataBase.SearchObject search, Minonex.ResourceManager.PoolData pool) {
			return ((Minonex.ResourceManager.CapacityDataList)(this.InvokeMethod("ListUsedCapacitiesInPool", new object[] {
																						search,
																						pool})));
		}

		/// <summary>
		/// Pairs with ListUsedCapacitiesInPool. Both forward the pool at index 1.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.ResourceManager.CapacityDataList ListAddedCapacitiesInPool(LanmeFen.DataBase.SearchObject search, Minonex.ResourceManager.PoolData pool) {
			return ((Minonex.ResourceManager.CapacityDataList)(this.InvokeMethod("ListAddedCapacitiesInPool", new object[] {
																						 search,
																						 pool})));
		}

		/// <summary>
		/// A role takes the second slot where the pool variants put a pool.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.ResourceManager.CapacityDataList ListRoleCapacities(LanmeFen.DataBase.SearchObject search, Minonex.ResourceManager.RoleData role) {
			return ((Minonex.ResourceManager.CapacityDataList)(this.InvokeMethod("ListRoleCapacities", new object[] {
																				  search,
																				  role})));
		}

		/// <summary>
		/// Search only, with no pool or role filter added here.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.ResourceManager.CapacityDataList ListCapacities(LanmeFen.DataBase.SearchObject search) {
			return ((Minonex.ResourceManager.CapacityDataList)(this.InvokeMethod("ListCapacities", new object[] {
																			 search})));
		}

		/// <summary>
		/// getQuotas is boxed into slot 1. The reply is a WVH CapacityDetails, not the
		/// ResourceManager CapacityData type used for the input.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.CapacityDetails GetCapacity(Minonex.ResourceManager.CapacityData capacity, System.Boolean getQuotas) {
			return ((Minonex.WVH.CapacityDetails)(this.InvokeMethod("GetCapacity", new object[] {
																		   capacity,
																		   getQuotas})));
		}

		/// <summary>
		/// Three slots in the order so, qg, pool. The reply must be a ResourceDataList.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.ResourceManager.ResourceDataList ListDelegatableResources(LanmeFen.DataBase.SearchObject so, Minonex.ResourceManager.QuotaGroupData qg, Minonex.ResourceManager.PoolData pool) {
			return ((Minonex.ResourceManager.ResourceDataList)(this.InvokeMethod("ListDelegatableResources", new object[] {
																						so,
																						qg,
																						pool})));
		}

		/// <summary>
		/// Returns a ResourceDetails array. An array of any other element type fails the cast.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ResourceDetails[] ListAllocatableResources(LanmeFen.DataBase.SearchObject so, Minonex.ResourceManager.PoolData pool, Minonex.WVH.VirtualServiceInfo vsi) {
			return ((Minonex.WVH.ResourceDetails[])(this.InvokeMethod("ListAllocatableResources", new object[] {
																						so,
																						pool,
																						vsi})));
		}

		/// <summary>
		/// Forwards the resource, and nothing comes back to the caller.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void UndelegateResource(Minonex.ResourceManager.ResourceData rd) {
			this.InvokeMethod("UndelegateResource", new object[] {
																				  rd});
		}

		/// <summary>
		/// resource at index 0 and ou at index 1. The updated ResourceData comes back through the
		/// cast.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.ResourceManager.ResourceData DelegateResource(Minonex.ResourceManager.ResourceData resource, Minonex.WVH.OUKey ou) {
			return ((Minonex.ResourceManager.ResourceData)(this.InvokeMethod("DelegateResource", new object[] {
																				resource,
																				ou})));
		}

		/// <summary>
		/// The quotas array travels as one element after the resource.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.ResourceManager.ResourceData UpdateResource(Minonex.ResourceManager.ResourceData resource, Minonex.ResourceManager.QuotaData[] quotas) {
			return ((Minonex.ResourceManager.ResourceData)(this.InvokeMethod("UpdateResource", new object[] {
																			  resource,
																			  quotas})));
		}

		/// <summary>
		/// Although keyed by a resource, it returns a CapacityDataList, the same type the capacity
		/// listings use.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.ResourceManager.CapacityDataList GetResourceAllocations(LanmeFen.DataBase.SearchObject search, Minonex.ResourceManager.ResourceData resource) {
			return ((Minonex.ResourceManager.CapacityDataList)(this.InvokeMethod("GetResourceAllocations", new object[] {
																					  search,
																					  resource})));
		}

		/// <summary>
		/// The ResourceData passed in is the only argument.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void UnregisterServer(Minonex.ResourceManager.ResourceData resource) {
			this.InvokeMethod("UnregisterServer", new object[] {
																				resource});
		}

		/// <summary>
		/// Four slots: resourceData, serviceComponents, configs, quotas, with each array as one
		/// element. Nothing here checks that the arrays are non-null or of matching lengths.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.ResourceManager.ResourceData RegisterServer(Minonex.ResourceManager.ResourceData resourceData, Minonex.WVH.ServiceComponentKey[] serviceComponents, LanmeFen.WVH.EDictionary[] configs, Minonex.ResourceManager.QuotaData[] quotas) {
			return ((Minonex.ResourceManager.ResourceData)(this.InvokeMethod("RegisterServer", new object[] {
																			  resourceData,
																			  serviceComponents,
																			  configs,
																			  quotas})));
		}

		/// <summary>
		/// Five slots: search, pool, then the three flags in the order returnServices,
		/// returnServiceComponents, returnQuotas. The flags are boxed bools, so reordering them
		/// compiles silently.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ResourceDetailsList ListResourcesInPool(LanmeFen.DataBase.SearchObject search, Minonex.ResourceManager.PoolData pool, System.Boolean returnServices, System.Boolean returnServiceComponents, System.Boolean returnQuotas) {
			return ((Minonex.WVH.ResourceDetailsList)(this.InvokeMethod("ListResourcesInPool", new object[] {
																				   search,
																				   pool,
																				   returnServices,
																				   returnServiceComponents,
																				   returnQuotas})));
		}

		/// <summary>
		/// Same flag order as ListResourcesInPool, with an OUKey in place of the pool.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ResourceDetailsList ListOUResources(LanmeFen.DataBase.SearchObject search, Minonex.WVH.OUKey ou, System.Boolean returnServices, System.Boolean returnServiceComponents, System.Boolean returnQuotas) {
			return ((Minonex.WVH.ResourceDetailsList)(this.InvokeMethod("ListOUResources", new object[] {
																			   search,
																			   ou,
																			   returnServices,
																			   returnServiceComponents,
																			   returnQuotas})));
		}

		/// <summary>
		/// Four slots, because no pool or OU is given. The three flags occupy indexes 1 to 3.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ResourceDetailsList ListResources(LanmeFen.DataBase.SearchObject search, System.Boolean returnServices, System.Boolean returnServiceComponents, System.Boolean returnQuotas) {
			return ((Minonex.WVH.ResourceDetailsList)(this.InvokeMethod("ListResources", new object[] {
																			  search,
																			  returnServices,
																			  returnServiceComponents,
																			  returnQuotas})));
		}

		/// <summary>
		/// getQuotas is boxed into slot 1, and the reply is cast to ResourceDetails.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ResourceDetails GetResource(Minonex.ResourceManager.ResourceData resource, System.Boolean getQuotas) {
			return ((Minonex.WVH.ResourceDetails)(this.InvokeMethod("GetResource", new object[] {
																		   resource,
																		   getQuotas})));
		}

		/// <summary>
		/// One PoolData argument, and nothing is returned.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void DeletePool(Minonex.ResourceManager.PoolData pool) {
			this.InvokeMethod("DeletePool", new object[] {
																		  pool});
		}

		/// <summary>
		/// Returns the pool as InvokeMethod hands it back. The input object is not itself returned
		/// by this method.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.ResourceManager.PoolData UpdatePool(Minonex.ResourceManager.PoolData pool) {
			return ((Minonex.ResourceManager.PoolData)(this.InvokeMethod("UpdatePool", new object[] {
																		  pool})));
		}

		/// <summary>
		/// Same one-argument shape as UpdatePool. Only the name string decides between adding and
		/// updating.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.ResourceManager.PoolData AddPool(Minonex.ResourceManager.PoolData pool) {
			return ((Minonex.ResourceManager.PoolData)(this.InvokeMethod("AddPool", new object[] {
																	   pool})));
		}

		/// <summary>
		/// Returns ResellerServiceInfo entries for a pool, typed as an array.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ResellerServiceInfo[] GetPoolCapacity(Minonex.ResourceManager.PoolData pool) {
			return ((Minonex.WVH.ResellerServiceInfo[])(this.InvokeMethod("GetPoolCapacity", new object[] {
																			   pool})));
		}

		/// <summary>
		/// Search only. The reply is cast to PoolDataList.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.ResourceManager.PoolDataList ListPools(LanmeFen.DataBase.SearchObject search) {
			return ((Minonex.ResourceManager.PoolDataList)(this.InvokeMethod("ListPools", new object[] {
																		 search})));
		}

		/// <summary>
		/// Passes a PoolData in and gets a PoolData back, both through the same one-slot array.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.ResourceManager.PoolData GetPool(Minonex.ResourceManager.PoolData pool) {
			return ((Minonex.ResourceManager.PoolData)(this.InvokeMethod("GetPool", new object[] {
																	   pool})));
		}

		/// <summary>
		/// The summary comes back as an EDictionary keyed however InvokeMethod fills it. Nothing
		/// here reads its contents.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public LanmeFen.WVH.EDictionary GetResellerUsageSummary(Minonex.WVH.OUKey oukey) {
			return ((LanmeFen.WVH.EDictionary)(this.InvokeMethod("GetResellerUsageSummary", new object[] {
																						oukey})));
		}


		/// <summary>
		/// ou at index 0 and srcPool at index 1. The reply must be a CapacityDetails array.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.CapacityDetails[] GetSiteCapacity(Minonex.WVH.OUKey ou, Minonex.ResourceManager.PoolData srcPool) {
			return ((Minonex.WVH.CapacityDetails[])(this.InvokeMethod("GetSiteCapacity", new object[] {
																			   ou,
																			   srcPool})));
		}

		/// <summary>
		/// Same two-slot layout as GetSiteCapacity, but the reply is a ResellerServiceInfo array.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ResellerServiceInfo[] GetResellerCapacity(Minonex.WVH.OUKey ou, Minonex.ResourceManager.PoolData srcPool) {
			return ((Minonex.WVH.ResellerServiceInfo[])(this.InvokeMethod("GetResellerCapacity", new object[] {
																				   ou,
																				   srcPool})));
		}

		/// <summary>
		/// Returns a QuotaTypeData array. A null reply passes the cast, since arrays are reference
		/// types.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.ResourceManager.QuotaTypeData[] ListQuotaTypes(LanmeFen.DataBase.SearchObject search) {
			return ((Minonex.ResourceManager.QuotaTypeData[])(this.InvokeMethod("ListQuotaTypes", new object[] {
																			  search})));
		}

		/// <summary>
		/// args is nested as a single element, so an args array of length 2 yields an outer array
		/// of length 3, not 4. The reply is returned as object without any cast.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public object InvokeSvcMethodOnVirtualServiceComponentUser(Minonex.WVH.VirtualServiceComponentUserKey vscuKey, string method, object[] args) {
			return this.InvokeMethod("InvokeSvcMethodOnVirtualServiceComponentUser", new object[] {
																											vscuKey,
																											method,
																											args});
		}

		/// <summary>
		/// Same nesting as the user variant: key, method name, then the caller's args array as one
		/// element.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public object InvokeSvcMethodOnVirtualService(Minonex.WVH.VirtualServiceKey vsKey, string method, object[] args) {
			return this.InvokeMethod("InvokeSvcMethodOnVirtualService", new object[] {
																								vsKey,
																								method,
																								args});
		}

		/// <summary>
		/// Nested args again. Only the key type and the name string differ from the neighbouring
		/// invoke methods.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public object InvokeSvcMethodOnServiceComponent(Minonex.WVH.ServiceComponentKey scKey, string method, object[] args) {
			return this.InvokeMethod("InvokeSvcMethodOnServiceComponent", new object[] {
																								 scKey,
																								 method,
																								 args});
		}

		/// <summary>
		/// The ServiceKey sits in slot 0, followed by the method string and the nested args.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public object InvokeSvcMethodOnService(Minonex.WVH.ServiceKey sKey, string method, object[] args) {
			return this.InvokeMethod("InvokeSvcMethodOnService", new object[] {
																						sKey,
																						method,
																						args});
		}

		/// <summary>
		/// Despite the Site name, the key passed is a VirtualServiceComponentKey. The layout
		/// matches the other invoke methods.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public object InvokeSvcMethodOnSite(Minonex.WVH.VirtualServiceComponentKey vsc, string method, object[] args) {
			return this.InvokeMethod("InvokeSvcMethodOnSite", new object[] {
																					 vsc,
																					 method,
																					 args
				});
		}

		/// <summary>
		/// Four slots, because the server resource comes before the service component key. The
		/// nested args therefore sit at index 3.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public object InvokeSvcMethodOnServer(Minonex.ResourceManager.ResourceData resource, Minonex.WVH.ServiceComponentKey scKey, string method, object[] args) {
			return this.InvokeMethod("InvokeSvcMethodOnServer", new object[] {
																					   resource,
																					   scKey,
																					   method,
																					   args
				});
		}

		/// <summary>
		/// A single VirtualServiceKey, dispatched under the resume name.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void ResumeVirtualService(Minonex.WVH.VirtualServiceKey vskey) {
			this.InvokeMethod("ResumeVirtualService", new object[] {
																					vskey});
		}

		/// <summary>
		/// Same shape as ResumeVirtualService. Only the first word of the name string differs.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SuspendVirtualService(Minonex.WVH.VirtualServiceKey vskey) {
			this.InvokeMethod("SuspendVirtualService", new object[] {
																					 vskey});
		}

		/// <summary>
		/// resourceId is boxed from int into slot 1. No check here that it refers to an existing
		/// resource.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void MoveVirtualService(Minonex.WVH.VirtualServiceKey vskey, int resourceId) {
			this.InvokeMethod("MoveVirtualService", new object[] {
																				  vskey,
																				  resourceId});
		}

		/// <summary>
		/// vscKey at index 0 and the config dictionary at index 1, forwarded without inspection.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SetVirtualServiceComponent(Minonex.WVH.VirtualServiceComponentKey vscKey, LanmeFen.WVH.EDictionary config) {
			this.InvokeMethod("SetVirtualServiceComponent", new object[] {
																						  vscKey,
																						  config
				});
		}

		/// <summary>
		/// Reads the component back as VirtualServiceComponentData through the cast.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.VirtualServiceComponentData GetVirtualServiceComponent(Minonex.WVH.VirtualServiceComponentKey vscKey) {
			return ((Minonex.WVH.VirtualServiceComponentData)(this.InvokeMethod("GetVirtualServiceComponent", new object[] {
																							vscKey
				})));
		}

		/// <summary>
		/// One key argument.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void ResumeVirtualServiceComponent(Minonex.WVH.VirtualServiceComponentKey vscompkey) {
			this.InvokeMethod("ResumeVirtualServiceComponent", new object[] {
																							 vscompkey
				});
		}

		/// <summary>
		/// Mirrors ResumeVirtualServiceComponent, with the same single key.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SuspendVirtualServiceComponent(Minonex.WVH.VirtualServiceComponentKey vscompkey) {
			this.InvokeMethod("SuspendVirtualServiceComponent", new object[] {
																							  vscompkey
				});
		}

		/// <summary>
		/// Three slots: resource, scKey, config. The resource and service component key together
		/// pick the instance.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SetServiceComponentInstance(Minonex.ResourceManager.ResourceData resource, Minonex.WVH.ServiceComponentKey scKey, LanmeFen.WVH.EDictionary config) {
			this.InvokeMethod("SetServiceComponentInstance", new object[] {
																							resource,
																							scKey,
																							config
				});
		}

		/// <summary>
		/// Same resource-then-key pair as SetServiceComponentInstance. The reply is cast to
		/// ServiceComponentInstanceData.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ServiceComponentInstanceData GetServiceComponentInstance(Minonex.ResourceManager.ResourceData resource, Minonex.WVH.ServiceComponentKey scKey) {
			return ((Minonex.WVH.ServiceComponentInstanceData)(this.InvokeMethod("GetServiceComponentInstance", new object[] {
																							resource,
																							scKey
				})));
		}

		/// <summary>
		/// Restart, Stop and Start share this two-slot layout. The name string is the only
		/// difference between them.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void RestartServiceComponentInstance(Minonex.ResourceManager.ResourceData resource, Minonex.WVH.ServiceComponentKey scKey) {
			this.InvokeMethod("RestartServiceComponentInstance", new object[] {
																								resource,
																								scKey
				});
		}

		/// <summary>
		/// Same resource and key as RestartServiceComponentInstance, forwarded under the stop name.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void StopServiceComponentInstance(Minonex.ResourceManager.ResourceData resource, Minonex.WVH.ServiceComponentKey scKey) {
			this.InvokeMethod("StopServiceComponentInstance", new object[] {
																							 resource,
																							 scKey
				});
		}

		/// <summary>
		/// Third of the start, stop and restart trio, again differing only by its string.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void StartServiceComponentInstance(Minonex.ResourceManager.ResourceData resource, Minonex.WVH.ServiceComponentKey scKey) {
			this.InvokeMethod("StartServiceComponentInstance", new object[] {
																							 resource,
																							 scKey
				});
		}

		/// <summary>
		/// Takes only the resource and returns an instance array, which must match the declared
		/// element type.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ServiceComponentInstanceData[] GetServiceComponentInstanceList(Minonex.ResourceManager.ResourceData resource) {
			return ((Minonex.WVH.ServiceComponentInstanceData[])(this.InvokeMethod("GetServiceComponentInstanceList", new object[] {
																								resource
				})));
		}

		/// <summary>
		/// Same three-slot layout as SetServiceComponentInstance. Only the name string separates
		/// adding an instance from changing one.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void AddServiceComponentInstance(Minonex.ResourceManager.ResourceData resource, Minonex.WVH.ServiceComponentKey scKey, LanmeFen.WVH.EDictionary config) {
			this.InvokeMethod("AddServiceComponentInstance", new object[] {
																							resource,
																							scKey,
																							config
				});
		}

		/// <summary>
		/// The reply is cast to ServiceComponentData.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ServiceComponentData GetServiceComponentConfig(Minonex.WVH.ServiceComponentKey serviceComponent) {
			return ((Minonex.WVH.ServiceComponentData)(this.InvokeMethod("GetServiceComponentConfig", new object[] {
																						 serviceComponent
				})));
		}

		/// <summary>
		/// The config dictionary goes in slot 1 after the key.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SetServiceComponentConfig(Minonex.WVH.ServiceComponentKey serviceComponent, LanmeFen.WVH.EDictionary config) {
			this.InvokeMethod("SetServiceComponentConfig", new object[] {
																						 serviceComponent,
																						 config
				});
		}

		/// <summary>
		/// No input. Returns a ServiceInfo array.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ServiceInfo[] GetServiceInfoList() {
			return ((Minonex.WVH.ServiceInfo[])(this.InvokeMethod("GetServiceInfoList", new object[0])));
		}

		/// <summary>
		/// Same key-plus-dictionary layout as SetServiceConfig below, but under the reseller name.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SetResellerServiceConfig(Minonex.WVH.ServiceKey service, LanmeFen.WVH.EDictionary config) {
			this.InvokeMethod("SetResellerServiceConfig", new object[] {
																						service,
																						config
				});
		}

		/// <summary>
		/// The reseller config comes back as an EDictionary.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public LanmeFen.WVH.EDictionary GetResellerServiceConfig(Minonex.WVH.ServiceKey service) {
			return ((LanmeFen.WVH.EDictionary)(this.InvokeMethod("GetResellerServiceConfig", new object[] {
																						service
				})));
		}

		/// <summary>
		/// service at index 0 and config at index 1.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SetServiceConfig(Minonex.WVH.ServiceKey service, LanmeFen.WVH.EDictionary config) {
			this.InvokeMethod("SetServiceConfig", new object[] {
																					service,
																					config
				});
		}

		/// <summary>
		/// One ServiceKey, dispatched under the suspend name.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SuspendService(Minonex.WVH.ServiceKey service) {
			this.InvokeMethod("SuspendService", new object[] {
																				 service
				});
		}

		/// <summary>
		/// Counterpart of SuspendService with the same argument.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void ResumeService(Minonex.WVH.ServiceKey service) {
			this.InvokeMethod("ResumeService", new object[] {
																				service
				});
		}

		/// <summary>
		/// The reply is cast to ServiceInfo.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ServiceInfo GetServiceInfo(Minonex.WVH.ServiceKey service) {
			return ((Minonex.WVH.ServiceInfo)(this.InvokeMethod("GetServiceInfo", new object[] {
																				service
				})));
		}

		/// <summary>
		/// Takes a PlanDefKey but returns a UserPlanInfo. The plan and template wording both refer
		/// to these same types.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.UserPlanInfo GetUserTemplateInfo(Minonex.WVH.PlanDefKey templateKey) {
			return ((Minonex.WVH.UserPlanInfo)(this.InvokeMethod("GetUserTemplateInfo", new object[] {
																					templateKey
				})));
		}

		/// <summary>
		/// The full UserPlanInfo is the only argument.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SetUserTemplateInfo(Minonex.WVH.UserPlanInfo info) {
			this.InvokeMethod("SetUserTemplateInfo", new object[] {
																					info
				});
		}

		/// <summary>
		/// Only the key is sent.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void DeleteUserTemplate(Minonex.WVH.PlanDefKey templateKey) {
			this.InvokeMethod("DeleteUserTemplate", new object[] {
																				  templateKey});
		}

		/// <summary>
		/// Returns the new PlanDefKey through the cast. A reply of any other type raises
		/// InvalidCastException.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.PlanDefKey AddUserTemplate(Minonex.WVH.UserPlanInfo info) {
			return ((Minonex.WVH.PlanDefKey)(this.InvokeMethod("AddUserTemplate", new object[] {
																				   info
				})));
		}

		/// <summary>
		/// Search only, returning a UserPlanInfoList.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.UserPlanInfoList GetUserTemplateInfoList(LanmeFen.DataBase.SearchObject search) {
			return ((Minonex.WVH.UserPlanInfoList)(this.InvokeMethod("GetUserTemplateInfoList", new object[] {
																						search
				})));
		}

		/// <summary>
		/// fullDetail is boxed into slot 1.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.UserInfoList GetUserInfoList(LanmeFen.DataBase.SearchObject search, System.Boolean fullDetail) {
			return ((Minonex.WVH.UserInfoList)(this.InvokeMethod("GetUserInfoList", new object[] {
																				search,
																				fullDetail})));
		}

		/// <summary>
		/// Resume and suspend below take the same UserKey. The name string picks the action.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void ResumeUser(Minonex.WVH.UserKey userKey) {
			this.InvokeMethod("ResumeUser", new object[] {
																			 userKey});
		}

		/// <summary>
		/// Same one-key layout as ResumeUser.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SuspendUser(Minonex.WVH.UserKey userKey) {
			this.InvokeMethod("SuspendUser", new object[] {
																			  userKey});
		}

		/// <summary>
		/// oldPassword and newPassword occupy indexes 1 and 2 and are forwarded exactly as given.
		/// Both are strings, so swapping them compiles.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void ChangeUserPassword(Minonex.WVH.UserKey userKey, string oldPassword, string newPassword) {
			this.InvokeMethod("ChangeUserPassword", new object[] {
																					 userKey,
																					 oldPassword,
																					 newPassword
				});
		}

		/// <summary>
		/// The user key comes first, and the array of virtual service user keys stays one element
		/// in slot 1.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void UserRemoveServices(Minonex.WVH.UserKey user, Minonex.WVH.VirtualServiceUserKey[] deadServices) {
			this.InvokeMethod("UserRemoveServices", new object[] {
																					user,
																					deadServices});
		}

		/// <summary>
		/// Same layout as UserAddServices, but the name string marks these as existing services.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void UserUpdateServices(Minonex.WVH.UserKey user, Minonex.WVH.VirtualServiceUserInfo[] existingServices) {
			this.InvokeMethod("UserUpdateServices", new object[] {
																					user,
																					existingServices});
		}

		/// <summary>
		/// newServices is wrapped as a single argument after the user key.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void UserAddServices(Minonex.WVH.UserKey user, Minonex.WVH.VirtualServiceUserInfo[] newServices) {
			this.InvokeMethod("UserAddServices", new object[] {
																				   user,
																				   newServices});
		}

		/// <summary>
		/// userData at index 0 and oldpassword at index 1.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SetUserData(Minonex.WVH.UserData userData, string oldpassword) {
			this.InvokeMethod("SetUserData", new object[] {
																			userData,
																			oldpassword});
		}

		/// <summary>
		/// The reply is cast to UserInfo.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.UserInfo GetUserInfo(Minonex.WVH.UserKey userKey) {
			return ((Minonex.WVH.UserInfo)(this.InvokeMethod("GetUserInfo", new object[] {
																			   userKey})));
		}

		/// <summary>
		/// forced is boxed into slot 1 after the key.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void DeleteUser(Minonex.WVH.UserKey userKey, System.Boolean forced) {
			this.InvokeMethod("DeleteUser", new object[] {
																		  userKey,
																		  forced});
		}

		/// <summary>
		/// The users string array is wrapped as one element, then oukey follows.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void ImportUsers(string[] users, Minonex.WVH.OUKey oukey) {
			this.InvokeMethod("ImportUsers", new object[] {
																		   users,
																		   oukey
				});
		}

		/// <summary>
		/// Returns the created UserKey.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.UserKey AddUser(Minonex.WVH.UserInfo userInfo) {
			return ((Minonex.WVH.UserKey)(this.InvokeMethod("AddUser", new object[] {
																	   userInfo})));
		}

		/// <summary>
		/// Site counterpart of GetUserTemplateInfo, with the same key type and a SitePlanInfo
		/// reply.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.SitePlanInfo GetSiteTemplateInfo(Minonex.WVH.PlanDefKey templateKey) {
			return ((Minonex.WVH.SitePlanInfo)(this.InvokeMethod("GetSiteTemplateInfo", new object[] {
																					templateKey
				})));
		}

		/// <summary>
		/// One SitePlanInfo argument.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SetSiteTemplateInfo(Minonex.WVH.SitePlanInfo info) {
			this.InvokeMethod("SetSiteTemplateInfo", new object[] {
																					info
				});
		}

		/// <summary>
		/// Only the key is sent.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void DeleteSiteTemplate(Minonex.WVH.PlanDefKey templateKey) {
			this.InvokeMethod("DeleteSiteTemplate", new object[] {
																				  templateKey});
		}

		/// <summary>
		/// Returns a PlanDefKey, the same key type the user and reseller templates use.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.PlanDefKey AddSiteTemplate(Minonex.WVH.SitePlanInfo info) {
			return ((Minonex.WVH.PlanDefKey)(this.InvokeMethod("AddSiteTemplate", new object[] {
																				   info
				})));
		}

		/// <summary>
		/// Search only, returning a SitePlanInfoList.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.SitePlanInfoList GetSiteTemplateInfoList(LanmeFen.DataBase.SearchObject search) {
			return ((Minonex.WVH.SitePlanInfoList)(this.InvokeMethod("GetSiteTemplateInfoList", new object[] {
																						 search
				})));
		}


		/// <summary>
		/// One OUKey argument.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void RefreshSiteInfo(Minonex.WVH.OUKey site) {
			this.InvokeMethod("RefreshSiteInfo", new object[] {
																				  site});
		}

		/// <summary>
		/// Three slots: site, the deadServices array as one element, then forced boxed at index 2.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SiteRemoveServices(Minonex.WVH.OUKey site, Minonex.WVH.VirtualServiceKey[] deadServices, System.Boolean forced) {
			this.InvokeMethod("SiteRemoveServices", new object[] {
																					site,
																					deadServices,
																					forced});
		}

		/// <summary>
		/// Same layout as SiteAddServices, under the update name.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SiteUpdateServices(Minonex.WVH.OUKey site, Minonex.WVH.VirtualServiceInfo[] existingServices) {
			this.InvokeMethod("SiteUpdateServices", new object[] {
																					site,
																					existingServices});
		}

		/// <summary>
		/// site at index 0 and newServices at index 1.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SiteAddServices(Minonex.WVH.OUKey site, Minonex.WVH.VirtualServiceInfo[] newServices) {
			this.InvokeMethod("SiteAddServices", new object[] {
																				   site,
																				   newServices});
		}

		/// <summary>
		/// The site key and its data sit in separate slots, unlike SetUserData, whose data carries
		/// no separate key.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SetSiteData(Minonex.WVH.OUKey site, Minonex.WVH.SiteData data) {
			this.InvokeMethod("SetSiteData", new object[] {
																			site,
																			data});
		}

		/// <summary>
		/// The reply is cast to SiteInfo.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.SiteInfo GetSiteInfo(Minonex.WVH.OUKey site) {
			return ((Minonex.WVH.SiteInfo)(this.InvokeMethod("GetSiteInfo", new object[] {
																			   site})));
		}

		/// <summary>
		/// Resume and suspend share one OUKey argument.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void ResumeSiteServices(Minonex.WVH.OUKey site) {
			this.InvokeMethod("ResumeSiteServices", new object[] {
																					  site});
		}

		/// <summary>
		/// Same key as ResumeSiteServices, dispatched under the suspend name.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SuspendSiteServices(Minonex.WVH.OUKey site) {
			this.InvokeMethod("SuspendSiteServices", new object[] {
																					 site});
		}

		/// <summary>
		/// forced is boxed after the site key, matching DeleteUser's layout.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void DeleteSite(Minonex.WVH.OUKey site, System.Boolean forced) {
			this.InvokeMethod("DeleteSite", new object[] {
																		  site,
																		  forced});
		}

		/// <summary>
		/// siteInfo at index 0 and adminInfo at index 1, both forwarded as given.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void AddSite(Minonex.WVH.SiteInfo siteInfo, Minonex.WVH.UserData adminInfo) {
			this.InvokeMethod("AddSite", new object[] {
																	   siteInfo,
																	   adminInfo});
		}

		/// <summary>
		/// fullDetail is boxed into slot 1.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.SiteInfoList GetSiteInfoList(LanmeFen.DataBase.SearchObject search, System.Boolean fullDetail) {
			return ((Minonex.WVH.SiteInfoList)(this.InvokeMethod("GetSiteInfoList", new object[] {
																				search,
																				fullDetail})));
		}

		/// <summary>
		/// Same input and return type as GetSiteDataList. Only the name string distinguishes the
		/// global listing.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.SiteDataList GetGlobalSiteDataList(LanmeFen.DataBase.SearchObject search) {
			return ((Minonex.WVH.SiteDataList)(this.InvokeMethod("GetGlobalSiteDataList", new object[] {
																					 search})));
		}


		/// <summary>
		/// Pairs with GetGlobalSiteDataList, with an identical signature.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.SiteDataList GetSiteDataList(LanmeFen.DataBase.SearchObject search) {
			return ((Minonex.WVH.SiteDataList)(this.InvokeMethod("GetSiteDataList", new object[] {
																					 search})));
		}


		/// <summary>
		/// Reseller counterpart of the user and site template reads.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ResellerPlanInfo GetResellerTemplateInfo(Minonex.WVH.PlanDefKey templateKey) {
			return ((Minonex.WVH.ResellerPlanInfo)(this.InvokeMethod("GetResellerTemplateInfo", new object[] {
																						templateKey
				})));
		}

		/// <summary>
		/// One ResellerPlanInfo argument.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SetResellerTemplateInfo(Minonex.WVH.ResellerPlanInfo info) {
			this.InvokeMethod("SetResellerTemplateInfo", new object[] {
																						info
				});
		}

		/// <summary>
		/// Only the key is sent.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void DeleteResellerTemplate(Minonex.WVH.PlanDefKey templateKey) {
			this.InvokeMethod("DeleteResellerTemplate", new object[] {
																						  templateKey});
		}

		/// <summary>
		/// Returns the new PlanDefKey.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.PlanDefKey AddResellerTemplate(Minonex.WVH.ResellerPlanInfo info) {
			return ((Minonex.WVH.PlanDefKey)(this.InvokeMethod("AddResellerTemplate", new object[] {
																					   info
				})));
		}

		/// <summary>
		/// Search only, returning a ResellerPlanInfoList.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ResellerPlanInfoList GetResellerTemplateInfoList(LanmeFen.DataBase.SearchObject search) {
			return ((Minonex.WVH.ResellerPlanInfoList)(this.InvokeMethod("GetResellerTemplateInfoList", new object[] {
																							 search
				})));
		}


		/// <summary>
		/// The reply is cast to ResellerInfo.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ResellerInfo GetResellerInfo(Minonex.WVH.OUKey resellerKey) {
			return ((Minonex.WVH.ResellerInfo)(this.InvokeMethod("GetResellerInfo", new object[] {
																				   resellerKey})));
		}

		/// <summary>
		/// One OUKey argument.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void ResumeReseller(Minonex.WVH.OUKey resellerKey) {
			this.InvokeMethod("ResumeReseller", new object[] {
																				  resellerKey});
		}

		/// <summary>
		/// Same key as ResumeReseller, dispatched under the suspend name.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SuspendReseller(Minonex.WVH.OUKey resellerKey) {
			this.InvokeMethod("SuspendReseller", new object[] {
																					 resellerKey});
		}

		/// <summary>
		/// resellerKey at index 0 and the service keys array as one element at index 1.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void ResellerDeleteServices(Minonex.WVH.OUKey resellerKey, Minonex.WVH.ResellerServiceKey[] deleteServices) {
			this.InvokeMethod("ResellerDeleteServices", new object[] {
																						 resellerKey,
																						 deleteServices});
		}

		/// <summary>
		/// The new services array is wrapped as one argument after the key.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void ResellerAddServices(Minonex.WVH.OUKey resellerKey, Minonex.WVH.CreateResellerServiceInfo[] newServices) {
			this.InvokeMethod("ResellerAddServices", new object[] {
																						resellerKey,
																						newServices});
		}

		/// <summary>
		/// Two slots, key then data.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SetResellerData(Minonex.WVH.OUKey resellerKey, Minonex.WVH.ResellerData data) {
			this.InvokeMethod("SetResellerData", new object[] {
																				  resellerKey,
																				  data});
		}

		/// <summary>
		/// Four slots: key, data, newServices, removeServices. This bundles what SetResellerData,
		/// ResellerAddServices and ResellerDeleteServices send separately.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SetResellerInfo(Minonex.WVH.OUKey resellerKey, Minonex.WVH.ResellerData data, Minonex.WVH.CreateResellerServiceInfo[] newServices, Minonex.WVH.ResellerServiceKey[] removeServices) {
			this.InvokeMethod("SetResellerInfo", new object[] {
																				   resellerKey,
																				   data,
																				   newServices,
																				   removeServices});
		}

		/// <summary>
		/// forced is boxed into slot 1.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void DeleteReseller(Minonex.WVH.OUKey resellerKey, System.Boolean forced) {
			this.InvokeMethod("DeleteReseller", new object[] {
																				 resellerKey,
																				 forced});
		}

		/// <summary>
		/// Returns the created reseller's OUKey.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.OUKey AddReseller(Minonex.WVH.CreateResellerInfo resellerInfo, Minonex.WVH.UserData userInfo) {
			return ((Minonex.WVH.OUKey)(this.InvokeMethod("AddReseller", new object[] {
																				resellerInfo,
																				userInfo})));
		}

		/// <summary>
		/// Search only, returning a ResellerInfoList.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ResellerInfoList GetResellerInfoList(LanmeFen.DataBase.SearchObject search) {
			return ((Minonex.WVH.ResellerInfoList)(this.InvokeMethod("GetResellerInfoList", new object[] {
																					search})));
		}

		/// <summary>
		/// Same input as GetResellerInfoList, but the reply is cast to ResellerDataList.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.ResellerDataList GetResellerDataList(LanmeFen.DataBase.SearchObject search) {
			return ((Minonex.WVH.ResellerDataList)(this.InvokeMethod("GetResellerDataList", new object[] {
																					 search})));
		}


		/// <summary>
		/// Three slots: name, category, data. name and category are both strings, so swapping them
		/// compiles.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SetOUConfig(string name, string category, LanmeFen.WVH.EDictionary data) {
			this.InvokeMethod("SetOUConfig", new object[] {
																			 name,
																			 category,
																			 data});
		}

		/// <summary>
		/// Same name-then-category order as SetOUConfig.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public LanmeFen.WVH.EDictionary GetOUConfig(string name, string category) {
			return ((LanmeFen.WVH.EDictionary)(this.InvokeMethod("GetOUConfig", new object[] {
																		   name,
																		   category})));
		}

		/// <summary>
		/// Global counterpart of SetOUConfig, with the same three-slot layout.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SetGlobalConfig(string name, string category, LanmeFen.WVH.EDictionary data) {
			this.InvokeMethod("SetGlobalConfig", new object[] {
																			   name,
																			   category,
																			   data});
		}

		/// <summary>
		/// Reads back under the same name and category order.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public LanmeFen.WVH.EDictionary GetGlobalConfig(string name, string category) {
			return ((LanmeFen.WVH.EDictionary)(this.InvokeMethod("GetGlobalConfig", new object[] {
																			   name,
																			   category})));
		}

		/// <summary>
		/// Only filetype is sent.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void DeleteBrandingBlob(string filetype) {
			this.InvokeMethod("DeleteBrandingBlob", new object[] {
																				  filetype});
		}

		/// <summary>
		/// The reply is cast to EDictionary.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public LanmeFen.WVH.EDictionary DownloadBrandingConfig(string filetype) {
			return ((LanmeFen.WVH.EDictionary)(this.InvokeMethod("DownloadBrandingConfig", new object[] {
																					  filetype
				})));
		}

		/// <summary>
		/// Same argument and return type as DownloadBrandingConfig. Only the name string differs.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public LanmeFen.WVH.EDictionary ReadBrandingConfig(string filetype) {
			return ((LanmeFen.WVH.EDictionary)(this.InvokeMethod("ReadBrandingConfig", new object[] {
																				   filetype
				})));
		}

		/// <summary>
		/// byte[] is a reference type, so a null reply passes through as null.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public byte[] ReadBrandingBlob(string filetype) {
			return ((byte[])(this.InvokeMethod("ReadBrandingBlob", new object[] {
																				 filetype})));
		}

		/// <summary>
		/// Same signature as ReadBrandingBlob, dispatched under the download name.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public byte[] DownloadBrandingBlob(string filetype) {
			return ((byte[])(this.InvokeMethod("DownloadBrandingBlob", new object[] {
																					 filetype})));
		}

		/// <summary>
		/// Four slots: filename, enable (boxed Int32), filetype, contents. The byte array goes in
		/// as a single element.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void UploadBrandingBlob(string filename, System.Int32 enable, string filetype, byte[] contents) {
			this.InvokeMethod("UploadBrandingBlob", new object[] {
																				  filename,
																				  enable,
																				  filetype,
																				  contents});
		}

		/// <summary>
		/// One UserKey argument.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void DeleteAdminUser(Minonex.WVH.UserKey adminKey) {
			this.InvokeMethod("DeleteAdminUser", new object[] {
																				   adminKey});
		}

		/// <summary>
		/// Unlike AddUser, this returns nothing.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void AddAdminUser(Minonex.WVH.UserInfo info) {
			this.InvokeMethod("AddAdminUser", new object[] {
																				info});
		}

		/// <summary>
		/// data at index 0 and oldpassword at index 1.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public void SetAdminUserData(Minonex.WVH.UserData data, string oldpassword) {
			this.InvokeMethod("SetAdminUserData", new object[] {
																				   data,
																				   oldpassword});
		}

		/// <summary>
		/// The reply is cast to UserInfo.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.UserInfo GetAdminUserInfo(Minonex.WVH.UserKey adminKey) {
			return ((Minonex.WVH.UserInfo)(this.InvokeMethod("GetAdminUserInfo", new object[] {
																					adminKey})));
		}

		/// <summary>
		/// fullDetails is boxed into slot 1.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.UserInfoList GetAdminUserList(LanmeFen.DataBase.SearchObject search, bool fullDetails) {
			return ((Minonex.WVH.UserInfoList)(this.InvokeMethod("GetAdminUserList", new object[] {
																					search,
																					fullDetails
				})));
		}

		/// <summary>
		/// Takes no arguments, so whatever it checks can come only from the request header bound to
		/// AuthInfo or from state held past InvokeMethod.
		/// </summary>
		[SoapHeader("AuthInfo")]
		[WebMethod(false)]
		public Minonex.WVH.LoginInfo VerifyLogin() {
			return ((Minonex.WVH.LoginInfo)(this.InvokeMethod("VerifyLogin", new object[0])));
		}
	}
}
