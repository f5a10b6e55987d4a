using System;
using System.IO;
using System.Net;
using LanmeFen;
using LanmeFen.DataBase;
using Minonex.PEConnection;
using Minonex.ResourceManager;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// The engine stand-in's services and plug-in hosting, resource manager, IP scopes and exports, driven
	// through ProvEngineConn. Sites get the WebHosting components whose back-end plug-ins are in the build:
	// Ignite (provisions without a host) and PHP (whose Provision fails: nothing exports w3svc's IIS index).
	[Collection("Engine")]
	public class EngineServicesTests
	{
		/// <summary>
		/// The quota group id Group() passes to DelegateCapacity.
		/// </summary>
		private const string WEBHOSTING_GROUP = "A053B184-325C-4f0b-9F45-0A3E095667CE";
		/// <summary>
		/// The quota type id given to each server's quota and looked up again in the pool listing.
		/// </summary>
		private const string DISK = "F0758450-3059-459e-8549-999EFD94A8E9";

		/// <summary>
		/// Injected by xUnit, and the same instance for every test in the collection.
		/// </summary>
		private EngineFixture engine;

		public EngineServicesTests(EngineFixture engine)
		{
			this.engine = engine;
		}

		/// <summary>
		/// Adds a site with only the WebHosting service and the named components. Its admin is
		/// "adm-" plus the name with password "pw-" plus the name, which the export test logs in
		/// with.
		/// </summary>
		static void AddSite(IProvEngineConn conn, string name, params string[] components)
		{
			SiteInfo info = new SiteInfo();
			info.Site = new SiteData();
			info.Site.Name = name;
			VirtualServiceInfo service = new VirtualServiceInfo();
			service.Name = "WebHosting";
			VirtualServiceComponentData[] data = new VirtualServiceComponentData[components.Length];
			for (int i = 0; i < components.Length; i++)
			{
				data[i] = new VirtualServiceComponentData();
				data[i].ComponentName = components[i];
			}
			service.VirtualServiceComponents = data;
			info.Services = new VirtualServiceInfo[] { service };
			UserData admin = new UserData();
			admin.UserName = "adm-" + name;
			admin.Password = "pw-" + name;
			conn.AddSite(info, admin);
		}

		/// <summary>
		/// Looks only at the site's first service and returns null when the component is absent.
		/// </summary>
		static VirtualServiceComponentData Component(SiteInfo site, string name)
		{
			foreach (VirtualServiceComponentData data in site.Services[0].VirtualServiceComponents)
			{
				if (data.ComponentName == name)
					return data;
			}
			return null;
		}

		static PoolData PoolWithServer(IProvEngineConn conn, string pool, string server, double disk)
		{
			PoolData data = new PoolData();
			data.name = pool;
			// The pool AddPool returns replaces the local one, so data.id is the id the engine
			// gave it.
			data = conn.AddPool(data);
			ServiceKey key = new ServiceKey();
			key.Name = "WebHosting";
			ServiceComponentData[] components = conn.GetServiceInfo(key).ServiceComponents;
			ServiceComponentKey[] keys = new ServiceComponentKey[components.Length];
			for (int i = 0; i < keys.Length; i++)
				keys[i] = components[i].ServiceComponentID;
			ResourceData resource = new ResourceData();
			resource.name = server;
			resource.poolId = data.id;
			// The server gets every WebHosting component id and a single quota of the given size.
			conn.RegisterServer(resource, keys, null, new QuotaData[] { Quota(DISK, disk) });
			return data;
		}

		// Takes back what the pool sold and unregisters its servers, which leave the system servers
		// again (other tests of the collection count those).
		static void RemoveServers(IProvEngineConn conn, PoolData pool)
		{
			// Capacity is undelegated first, because a server holding sold capacity cannot be
			// unregistered (see the ResourceNotAvailableException case below).
			foreach (CapacityData sold in conn.ListUsedCapacitiesInPool(null, pool).items)
				conn.UndelegateCapacity(sold, null);
			foreach (ResourceDetails resource in conn.ListResourcesInPool(null, pool, false, false, false).items)
			{
				conn.UnregisterServer(resource.Resource);
				SystemServerKey server = new SystemServerKey();
				server.Name = resource.Resource.name;
				conn.DeleteSystemServer(server);
			}
		}

		static QuotaData Quota(string type, double limit)
		{
			QuotaData quota = new QuotaData();
			quota.quotaTypeId = type;
			quota.isFinite = true;
			quota.limit = limit;
			return quota;
		}

		static QuotaGroupData Group()
		{
			QuotaGroupData group = new QuotaGroupData();
			group.id = WEBHOSTING_GROUP;
			return group;
		}

		[Fact]
		public void ASiteIsProvisionedByItsPluginsAndUndoneWhenOneFails()
		{
			ProvEngineConn admin = engine.Admin();
			SDPException failed = Assert.Throws<SDPException>(() => AddSite(admin, "bad.svc.test", "ignite", "php"));
			// Adding ignite then php fails as a whole on php, and the first suberror carries php's
			// message format.
			Assert.Equal("MSGID_WVH_312D9E5A", ((ExceptionDetails) failed.ExcDetails.suberrors[0]).Format);

			ActionLogEntryData php = EngineFixture.Step(admin, "Provision php for bad.svc.test");
			// A failed step is logged with LogLevel 0 and a successful one with LogLevel 1.
			Assert.Equal(0, php.LogLevel);
			Assert.Contains("MSGID_WVH_312D9E5A", php.Exception);
			ActionLogEntryData ignite = EngineFixture.Step(admin, "Provision ignite for bad.svc.test");
			Assert.Equal(1, ignite.LogLevel);
			SearchObject lines = new SearchObject();
			// The ignite step's own lines are found as its children by ParentID.
			lines.AddComparison("ParentID", ignite.ID.ID);
			Assert.Equal("Ignite: Provision", admin.GetActionLogList(lines).entries[0].Description);
			// Ignite's destroy step gets a higher id than php's failed provision, so the undo ran
			// after the failure, and no site is left behind.
			Assert.True(EngineFixture.Step(admin, "Destroy ignite for bad.svc.test").ID.ID > php.ID.ID);
			Assert.Throws<SDPException>(() => admin.GetSiteInfo(new OUKey("bad.svc.test")));

			AddSite(admin, "good.svc.test", "ignite");
			SiteInfo site = admin.GetSiteInfo(new OUKey("good.svc.test"));
			Assert.NotNull(Component(site, "WebHosting"));
			Assert.Equal("localhost", Component(site, "ignite").ServerName);
			Assert.Equal(1, EngineFixture.Step(admin, "Provision ignite for good.svc.test").LogLevel);
		}

		[Fact]
		public void ASvcMethodRunsOnItsPluginAndAWindowsHostsErrorIsLoggedAndThrown()
		{
			ProvEngineConn admin = engine.Admin();
			AddSite(admin, "call.svc.test", "ignite");
			VirtualServiceComponentKey ignite = Component(admin.GetSiteInfo(new OUKey("call.svc.test")), "ignite").VirtualServiceComponentID;
			// The call runs on the component's plug-in and its return value comes back unchanged.
			Assert.Equal(51300, admin.InvokeSvcMethodOnSite(ignite, "GetPartnerID"));

			// DNS's instance plug-in reaches the DNS server through WMI: a pointer into a reverse zone the
			// server lacks is refused, which the plug-in reports as its DNSWMIException
			ServiceKey dns = new ServiceKey();
			dns.Name = "msdns";
			ServiceComponentKey component = admin.GetServiceInfo(dns).ServiceComponents[0].ServiceComponentID;
			SearchObject dnsServer = new SearchObject();
			dnsServer.AddComparison("ServiceName", "msdns");
			// The first server registered for msdns.
			ResourceData server = admin.ListResources(dnsServer, false, false, false).items[0].Resource;
			LanmeFen.WVH.EDictionary ptr = new LanmeFen.WVH.EDictionary();
			ptr["ContainerName"] = "5.168.192.in-addr.arpa";
			ptr["Data"] = "1.5.168.192";
			ptr["OwnerName"] = "www.call.svc.test";
			SDPException failed = Assert.Throws<SDPException>(() => admin.InvokeSvcMethodOnServer(server, component, "AddDNSPtr", "5.168.192.in-addr.arpa", ptr));
			Assert.Equal("Minonex.WVH.DNSWMIException", failed.ExcDetails.Type);
			// The refused call is logged as a failed step under the method, service and server
			// names.
			Assert.Equal(0, EngineFixture.Step(admin, "AddDNSPtr on msdns on localhost").LogLevel);

			admin.DeleteSite(new OUKey("call.svc.test"), false);
			Assert.Equal(1, EngineFixture.Step(admin, "Destroy ignite for call.svc.test").LogLevel);
		}

		[Fact]
		public void SuspendingASiteStopsItsPluginsAndResumingStartsThem()
		{
			ProvEngineConn admin = engine.Admin();
			AddSite(admin, "pause.svc.test", "ignite");
			admin.SuspendSiteServices(new OUKey("pause.svc.test"));
			Assert.Equal(1, EngineFixture.Step(admin, "Stop ignite for pause.svc.test").LogLevel);
			Assert.True(admin.GetSiteInfo(new OUKey("pause.svc.test")).Site.IsSuspended);
			admin.ResumeSiteServices(new OUKey("pause.svc.test"));
			Assert.Equal(1, EngineFixture.Step(admin, "Start ignite for pause.svc.test").LogLevel);
		}

		[Fact]
		public void AServerRegisteredIntoAPoolIsListedInIt()
		{
			ProvEngineConn admin = engine.Admin();
			PoolData pool = PoolWithServer(admin, "list.svc.test", "node-list.svc.test", 500);
			SearchObject byName = new SearchObject();
			byName.AddComparison("Name", "node-list.svc.test");
			try
			{
				ResourceDetailsList listed = admin.ListResourcesInPool(null, pool, true, true, true);
				Assert.Equal(1, listed.totalCount);
				Assert.Equal("node-list.svc.test", listed.items[0].Resource.name);
				Assert.Equal("WebHosting", listed.items[0].Service.Name);
				QuotaData disk = null;
				// If no quota of that type is listed, disk stays null and the next assert throws.
				foreach (QuotaData quota in listed.items[0].ServiceQuotas)
				{
					if (quota.quotaTypeId == DISK)
						disk = quota;
				}
				Assert.Equal(500.0, disk.limit);
				Assert.Equal(1, admin.GetSystemServerList(byName).totalCount);
			}
			finally
			{
				// In finally so a failing assert does not leave the server counted among the
				// system servers.
				RemoveServers(admin, pool);
			}
			// Both the pool listing and the system server list must be empty again after removal.
			Assert.Equal(0, admin.ListResourcesInPool(null, pool, false, false, false).totalCount);
			Assert.Equal(0, admin.GetSystemServerList(byName).totalCount);
		}

		[Fact]
		public void CapacityIsSoldToAResellerOnlyWithinWhatThePoolHasLeft()
		{
			ProvEngineConn admin = engine.Admin();
			PoolData pool = PoolWithServer(admin, "cap.svc.test", "node-cap.svc.test", 100);
			CreateResellerInfo info = new CreateResellerInfo();
			info.Reseller = new ResellerData();
			info.Reseller.Name = "res.svc.test";
			UserData resellerAdmin = new UserData();
			resellerAdmin.UserName = "adm-res.svc.test";
			resellerAdmin.Password = "pw";
			OUKey reseller = admin.AddReseller(info, resellerAdmin);

			try
			{
				// The server has 100: selling 60 leaves 40, so 41 more is refused and exactly 40
				// is accepted.
				admin.DelegateCapacity(pool, Group(), reseller, new QuotaData[] { Quota(DISK, 60) });
				SDPException refused = Assert.Throws<SDPException>(() => admin.DelegateCapacity(pool, Group(), reseller, new QuotaData[] { Quota(DISK, 41) }));
				Assert.Equal("Minonex.WVH.QuotaSoldExceededException", refused.ExcDetails.Type);
				admin.DelegateCapacity(pool, Group(), reseller, new QuotaData[] { Quota(DISK, 40) });

				CapacityDataList sold = admin.ListUsedCapacitiesInPool(null, pool);
				// The two sales show up as one capacity entry whose limit reads 100, which is both
				// the pool's total and 60 + 40.
				Assert.Equal(1, sold.totalCount);
				Assert.Equal("res.svc.test", sold.items[0].poolData.roleData.name);
				Assert.Equal(100.0, admin.GetCapacity(sold.items[0], true).CapacityQuotas[0].QuotaData.limit);
				// the server holds what was sold, so it cannot leave the pool
				ResourceData server = admin.ListResourcesInPool(null, pool, false, false, false).items[0].Resource;
				Assert.Equal("Minonex.WVH.ResourceNotAvailableException",
					Assert.Throws<SDPException>(() => admin.UnregisterServer(server)).ExcDetails.Type);
			}
			finally
			{
				RemoveServers(admin, pool);
			}
		}

		[Fact]
		public void AnIPScopeAddsItsAddressesWhichAreReservedAndListed()
		{
			ProvEngineConn admin = engine.Admin();
			ScopeData scope = new ScopeData();
			scope.Name = "scope.svc.test";
			scope.StartIPAddress = "10.77.1.0";
			scope.EndIPAddress = "10.77.1.255";
			scope.SubnetMaskIPAddress = "255.255.255.0";
			admin.AddScope(new ScopeInfo(scope), true, false);
			SearchObject byName = new SearchObject();
			byName.AddComparison("Name", "scope.svc.test");
			// The scope's key is found by looking the scope up by name.
			ScopeKey key = new ScopeKey(admin.GetScopeInfoList(byName, false).list[0].scope.ID);

			admin.ReserveIPAddresses(new string[] { "10.77.1.5", "10.77.1.6" }, "kept");
			// Of .5 and .6, reserving both and then releasing .6 leaves one reserved address.
			admin.UnReserveIPAddresses(new string[] { "10.77.1.6" }, null);
			ScopeData stored = admin.GetScopeInfoArray(key)[0].scope;
			Assert.Equal(254, stored.TotalIPs);
			Assert.Equal(1, stored.Reserved);
			SearchObject reserved = new SearchObject();
			// Status "R" selects reserved addresses.
			reserved.AddComparison("Status", "R");
			IPAddressDataCollection listed = admin.GetIPAddressDataCollection(reserved, key);
			Assert.Equal(1, listed.totalCount);
			// The stored address is turned back into dotted form to compare.
			Assert.Equal("10.77.1.5", new IPAddress(listed.items[0].IPAddress).ToString());

			// The same data with a new name and a start of .200 overlaps the first scope's
			// .200–.255 and must be refused.
			scope.Name = "overlap.svc.test";
			scope.StartIPAddress = "10.77.1.200";
			Assert.Equal("Minonex.WVH.InvalidRangeException",
				Assert.Throws<SDPException>(() => admin.AddScope(new ScopeInfo(scope), false, false)).ExcDetails.Type);
		}

		[Fact]
		public void AnExportListsItsSitesWhichImportBringsBack()
		{
			ProvEngineConn admin = engine.Admin();
			AddSite(admin, "exp.svc.test", "ignite");
			// A new folder under the temp path for each run, deleted in finally.
			string location = Path.Combine(Path.GetTempPath(), "minonex-export-" + Guid.NewGuid().ToString("N"));
			ExportImportOptionsSite option = new ExportImportOptionsSite();
			option.SiteName = "exp.svc.test";
			option.SiteFolderLocation = location;
			option.WithAllServices = true;
			try
			{
				admin.ExportSites(new ExportImportOptionsSite[] { option });
				SearchObject sites = new SearchObject();
				sites.AddComparison("Type", "Site");
				sites.AddComparison("OUName", "exp.svc.test");
				ExportList exports = admin.GetExportList(sites);
				Assert.Equal(1, exports.totalCount);
				Assert.Equal(location, exports.entries[0].Location);

				// After deleting the site, import must bring back its component and its admin's
				// login, which now logs in as a SiteAdmin.
				admin.DeleteSite(new OUKey("exp.svc.test"), false);
				admin.ImportSites(new ExportImportOptionsSite[] { option });
				Assert.NotNull(Component(admin.GetSiteInfo(new OUKey("exp.svc.test")), "ignite"));
				Assert.Equal(LoginRole.SiteAdmin, engine.Connect("adm-exp.svc.test", "pw-exp.svc.test", null).Login.role);
			}
			finally
			{
				if (Directory.Exists(location))
					Directory.Delete(location, true);
			}
		}
	}
}
