using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.PEConnection;
using Minonex.ResourceManager;
using Minonex.Services.DNS;
using Minonex.Services.DNS.Backend;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using Xunit;
using DNSVirtualServiceComponent = Minonex.Services.DNS.Backend.DNSVirtualServiceComponent;

namespace Minonex.Tests
{
	// The DNS back end (issue 19): its rules for zone and record names, zones and records, the SOA fields
	// and reverse zones, and each site job's call as the engine makes it, up to the DNS server. The DNS
	// server is reached through WMI (root\MicrosoftDNS), which Mono lacks: each call that reaches it fails.
	public class DnsTests
	{
		// A site's service as its DNS component receives it.
		class Site : IVirtualService
		{
			private VirtualServiceInfo m_Info = new VirtualServiceInfo();

			public Site()
			{
				m_Info.VirtualService = new VirtualServiceData();
				m_Info.VirtualService.config = new EDictionary();
			}

			public VirtualServiceData Data
			{
				get { return m_Info.VirtualService; }
			}

			public VirtualServiceInfo Info
			{
				get { return m_Info; }
			}
		}

		// The site dns.test's DNS plug-in over config, made as the engine makes it.
		static DNSVirtualServiceComponent Dns(EDictionary config)
		{
			VirtualServiceComponentData data = new VirtualServiceComponentData();
			data.ComponentName = "msdns";
			data.ServerName = "localhost";
			data.SiteName = "dns.test";
			data.config = config;
			SiteData site = new SiteData();
			site.Name = "dns.test";
			site.ContactEmail = "admin@dns.test";
			return (DNSVirtualServiceComponent) new PluginWiring().Create("msdns", typeof(DNSVirtualServiceComponent), data, new Site(), site);
		}

		static EDictionary Config(int used, int limit, params string[] zones)
		{
			EDictionary config = new EDictionary();
			config["AllowSubdomainsOnly"] = true;
			config["NumDNSZones"] = limit;
			config["UsedNumDNSZones"] = used;
			config["ZoneList"] = new ArrayList(zones);
			return config;
		}

		static EDictionary Zone(string name)
		{
			EDictionary zone = new EDictionary();
			zone["ZoneName"] = name;
			return zone;
		}

		static EDictionary Record(string type, string zone, string owner, string data)
		{
			EDictionary record = new EDictionary();
			record["Type"] = type;
			record["ContainerName"] = zone;
			record["OwnerName"] = owner;
			record["Data"] = data;
			return record;
		}

		[Fact]
		public void ZoneAndRecordNamesAreChecked()
		{
			string why;
			Assert.True(DNSGeneraicValidator.ZoneNameValidate("shop.dns-1.test", out why));
			Assert.False(DNSGeneraicValidator.ZoneNameValidate("", out why));
			Assert.Equal("Empty zone name", why);
			Assert.False(DNSGeneraicValidator.ZoneNameValidate("shop.-dns.test", out why));
			Assert.Equal("Invalid character '-' at the begining", why);
			Assert.False(DNSGeneraicValidator.ZoneNameValidate("sh_op.test", out why));
			Assert.Equal("Input contains invalid characters", why);
			Assert.False(DNSGeneraicValidator.ZoneNameValidate(new string('a', 60) + ".test", out why));
			Assert.Equal("Input should be less than 63 characters", why);

			Assert.True(DNSGeneraicValidator.RecordNameValidate("www-2", out why));
			Assert.False(DNSGeneraicValidator.RecordNameValidate("www.shop", out why));
			Assert.Equal("Input contains invalid characters", why);
			Assert.False(DNSGeneraicValidator.RecordNameValidate(new string('a', 64), out why));
		}

		[Fact]
		public void TheSoaFieldsAreReadInTheirUnitsAndLimits()
		{
			Hashtable form = new Hashtable();
			form["SerialNumber"] = "12";
			form["AdminEmail"] = "hostmaster.dns.test";
			form["RefreshInterval"] = "60";
			form["RetryInterval"] = "10";
			form["ExpireInterval"] = "7";
			form["MinimumTTL"] = "4294967295";
			SOARecord soa = new SOAForm().mapToSOARecord(form);
			Assert.Equal(12, soa.SerialNumber);
			Assert.Equal("hostmaster.dns.test", soa.AdminEmail);
			Assert.Equal(60L, soa.RefreshInterval);
			Assert.Equal(7L, soa.ExpireInterval);
			Assert.Equal(4294967295L, soa.MinimumTTL);

			string[][] refused = new string[][] {
				new string[] { "AdminEmail", ".hostmaster.dns.test", "Responsible person cannot start or end with period(.)" },
				new string[] { "AdminEmail", new string('h', 64) + ".dns.test", "Responsible person cannot have more than 63 characters between two periods(.)" },
				new string[] { "RefreshInterval", "71582760", "Refresh Interval cannot be greater than 71582759" },
				new string[] { "RetryInterval", "ten", "Retry Interval cannot be greater than 71582759" },
				new string[] { "ExpireInterval", "49711", "Expire Interval cannot be greater than 49710" },
				new string[] { "MinimumTTL", "4294967296", "Minimum time to live should be 0-4294967295 number" } };
			foreach (string[] bad in refused)
			{
				Hashtable changed = (Hashtable) form.Clone();
				changed[bad[0]] = bad[1];
				DNSGenericException e = Assert.Throws<DNSGenericException>(() => new SOAForm().mapToSOARecord(changed));
				Assert.Equal(bad[2], e.ExcDetails.Args[0]);
			}
		}

		// A site that may have only subdomains names its zones under its domain; its zone list and
		// limit are checked before the DNS server is asked, which fails here.
		[Fact]
		public void AZoneIsNamedUnderTheSiteAndCountedBeforeTheDnsServerIsAsked()
		{
			EDictionary config = Config(2, 3, "dns.test", "shop.dns.test");
			DNSVirtualServiceComponent dns = Dns(config);
			Assert.Equal("dns.test", config["ParentDomain"]);
			Assert.Equal("shop.dns.test", Assert.Throws<DNSZoneExistsException>(() => dns.AddZone(Zone("Shop"), false)).ExcDetails.Args[0]);
			Assert.Equal("dns.test", Assert.Throws<DNSZoneExistsException>(() => dns.AddZone(Zone("dns.test"), false)).ExcDetails.Args[0]);

			// WMI is not there: the plug-in reports the platform's failure as its DNSWMIException
			Assert.Throws<DNSWMIException>(() => dns.AddZone(Zone("blog"), false));
			Assert.Equal(2, ((ArrayList) config["ZoneList"]).Count);
			Assert.Equal(2, config["UsedNumDNSZones"]);

			config["UsedNumDNSZones"] = 3;
			Assert.Equal("3", Assert.Throws<DNSZoneQuotaReachedException>(() => dns.AddZone(Zone("blog"), false)).ExcDetails.Args[0]);
			config["NumDNSZones"] = 2;
			DNSGenericException lower = Assert.Throws<DNSGenericException>(() =>
				PluginLoader.UpdateItems(dns, new string[] { "NumDNSZones" }, Config(3, 3)));
			Assert.Equal("MSGID_DNS_12DDD6C0", lower.ExcDetails.Args[0]);
		}

		// Provisioning starts the site's zone list afresh with the site's own zone, which the DNS server
		// would make; the site's own zone is never deleted on its own, nor a foreign zone's records listed.
		[Fact]
		public void ProvisionMakesTheSitesOwnZoneAtTheDnsServer()
		{
			EDictionary config = Config(4, 5, "old.dns.test");
			DNSVirtualServiceComponent dns = Dns(config);
			Assert.Throws<DNSWMIException>(() => dns.Provision());
			Assert.Null(config["ZoneList"]);
			Assert.Equal(0, config["UsedNumDNSZones"]);

			config["ZoneList"] = new ArrayList(new string[] { "dns.test" });
			Assert.Equal("MSGID_DNS_300CE897", Assert.Throws<DNSGenericException>(() => dns.DeleteZone("dns.test")).ExcDetails.Args[0]);
			Assert.Throws<DNSRecordListException>(() => dns.GetAllDNSRecords("other.test"));
		}

		// A record keeps its type and zone when edited; an edit that changes nothing does not reach the server.
		[Fact]
		public void ARecordKeepsItsTypeAndZoneWhenEdited()
		{
			DNSVirtualServiceComponent dns = Dns(Config(1, 5, "dns.test"));
			EDictionary old = Record("A", "dns.test", "www.dns.test", "10.0.0.1");
			Assert.Equal("MSGID_DNS_22F425B5", Assert.Throws<DNSGenericException>(() =>
				dns.ModifyDNSRecord("dns.test", old, Record("CNAME", "dns.test", "www.dns.test", "dns.test"))).ExcDetails.Args[0]);
			Assert.Equal("MSGID_DNS_169FE524", Assert.Throws<DNSGenericException>(() =>
				dns.ModifyDNSRecord("dns.test", old, Record("A", "shop.dns.test", "www.dns.test", "10.0.0.1"))).ExcDetails.Args[0]);
			dns.ModifyDNSRecord("dns.test", old, Record("A", "dns.test", "WWW.dns.test", "10.0.0.1"));
		}

		// Each site job's call, with the arguments its page's wrapper (DNSVSCBackend) gives, run as the
		// engine runs a [SvcMethod]: the zones list, add and delete, the records list, add, edit and
		// delete, the SOA record's view and edit; each one reaches the DNS server and fails there.
		[Fact]
		public void EachSiteJobRunsToTheDnsServer()
		{
			DNSVirtualServiceComponent dns = Dns(Config(1, 5, "dns.test", "shop.dns.test"));
			EDictionary mx = Record("MX", "dns.test", "dns.test", "mail.dns.test");
			mx["Preference"] = 10;
			EDictionary soa = EDictionary.Class2EDictionary(new SOARecord());
			object[][] calls = new object[][] {
				new object[] { "GetZones" },
				new object[] { "AddZone", Zone("blog"), false },
				new object[] { "DeleteZone", "shop.dns.test" },
				new object[] { "GetAllDNSRecords", "dns.test" },
				new object[] { "AddDNSRecord", "dns.test", mx },
				new object[] { "GetDNSRecord", "www.dns.test", "A", "10.0.0.1", "dns.test" },
				new object[] { "ModifyDNSRecord", "dns.test", Record("A", "dns.test", "www.dns.test", "10.0.0.1"), Record("A", "dns.test", "www.dns.test", "10.0.0.2") },
				new object[] { "DeleteDNSRecord", "www.dns.test", "A", "10.0.0.1", "dns.test" },
				new object[] { "GetSOARecord", "dns.test" },
				new object[] { "SetSOARecord", "dns.test", soa } };
			foreach (object[] call in calls)
			{
				object[] args = new object[call.Length - 1];
				Array.Copy(call, 1, args, 0, args.Length);
				SDPException failed = Assert.ThrowsAny<SDPException>(() => PluginLoader.InvokeSvcMethod(dns, (string) call[0], args));
				Assert.StartsWith("Minonex.WVH.DNS", failed.GetType().FullName);
			}
		}
	}

	// The engine stand-in with the catalogue's DNS component served by its site-level class too
	// (DNSVirtualServiceComponent, left out of the default catalogue: its Provision needs the DNS server).
	public class DnsEngineFixture : CatalogueHostFixture
	{
		protected override void Name(XmlDocument catalogue)
		{
			XmlElement component = (XmlElement) catalogue.SelectSingleNode("/engine/service[@name='msdns']/component[@name='msdns']");
			component.SetAttribute("vsc", "Minonex.Services.DNS.Backend.DNSVirtualServiceComponent");
		}
	}

	public class DnsEngineTests : IClassFixture<DnsEngineFixture>
	{
		private DnsEngineFixture engine;

		public DnsEngineTests(DnsEngineFixture engine)
		{
			this.engine = engine;
		}

		// Adding a site with DNS provisions its DNS component: its zone would be made on the DNS
		// server, which fails here (WMI); the engine undoes the site, the error in its action log.
		[Fact]
		public void ASiteWithDnsIsProvisionedUpToTheDnsServer()
		{
			ProvEngineConn admin = engine.Admin();
			SDPException failed = Assert.Throws<SDPException>(() => admin.AddSite(EngineFixture.Site("zone.dns.test", "msdns"), EngineFixture.Admin("zone")));
			Assert.Equal("Minonex.WVH.DNSWMIException", failed.ExcDetails.Type);
			Assert.Equal("MSGID_DNS_17242494", failed.ExcDetails.Args[0]);

			ActionLogEntryData step = EngineFixture.Step(admin, "Provision msdns for zone.dns.test");
			Assert.Equal(0, step.LogLevel);
			Assert.Throws<SDPException>(() => admin.GetSiteInfo(new OUKey("zone.dns.test")));
		}

		// The reverse zone's network is checked by the server's DNS plug-in before it asks the DNS server.
		[Fact]
		public void AReverseZonesNetworkIsCheckedBeforeTheDnsServerIsAsked()
		{
			ProvEngineConn admin = engine.Admin();
			ServiceKey key = new ServiceKey();
			key.Name = "msdns";
			ServiceComponentKey component = admin.GetServiceInfo(key).ServiceComponents[0].ServiceComponentID;
			ResourceData server = EngineFixture.Server(admin, "msdns");
			SDPException refused = Assert.Throws<SDPException>(() => admin.InvokeSvcMethodOnServer(server, component, "AddDNSRevZone", "1.-168.192"));
			Assert.Equal("MSGID_DNS_27D6E9DC", ((ExceptionDetails) refused.ExcDetails.suberrors[0]).Format);
			SDPException failed = Assert.Throws<SDPException>(() => admin.InvokeSvcMethodOnServer(server, component, "ListDNSRevZones", "168.192"));
			Assert.Equal("Minonex.WVH.DNSWMIException", failed.ExcDetails.Type);
		}
	}
}

namespace Minonex.Tests
{
	// The DNS pages from sign-in. The ISP's reverse zones and PTR records are the DNS server's own
	// (its service component's plug-in, in the default catalogue): each job runs to the DNS server
	// and fails there. A site's zone pages reach the engine, whose default catalogue has no site-level
	// DNS class (with it no site with DNS could be added here: its Provision needs the DNS server).
	[Collection("Web")]
	public class DnsPagesTests
	{
		private WebFixture web;

		public DnsPagesTests(WebFixture web)
		{
			this.web = web;
		}

		// The ISP administrator signed in, with the DNS component of this server chosen in the
		// server's component list.
		Browser Isp()
		{
			ResourceData server = EngineFixture.Server(web.Engine("admin", "minonex"), "msdns");
			string overview = "ispadmin/rm/server/resource_overview.aspx?ResourceID=" + server.id;
			Browser isp = new Browser(web.Base).Get("login/testlogin.aspx?user=admin&password=minonex").Get(overview);
			Assert.Contains("DNS 2.0.0", isp.Text);
			Match row = Regex.Match(isp.Page, "__doPostBack\\('([^']*)',''\\)");
			isp.Page = isp.Page.Replace("name=\"__EVENTTARGET\"", "").Replace("name=\"__EVENTARGUMENT\"", "");
			isp.Post(overview, "__EVENTTARGET", row.Groups[1].Value, "__EVENTARGUMENT", "overview");
			Assert.EndsWith("svc-comp-inst/shortcuts.aspx", isp.Location);
			return isp;
		}

		ActionLogEntryData Step(string description)
		{
			SearchObject search = new SearchObject();
			search.AddComparison("Description", description);
			ActionLogList log = web.Engine("admin", "minonex").GetActionLogList(search);
			Assert.True(log.totalCount > 0, description);
			return log.entries[0];
		}

		[Fact]
		public void TheReverseZonesAndAZonesPtrRecordsAreListedFromTheDnsServer()
		{
			Browser isp = Isp().Get("ispadmin/services/DNS/ListZones.aspx");
			Assert.Equal(500, isp.Status);
			Assert.Contains("MSGID_457", isp.Page);
			Assert.Equal(0, Step("GetZones on msdns on localhost").LogLevel);

			isp.Get("ispadmin/services/DNS/revlist.aspx?RevZoneName=1.168.192.in-addr.arpa");
			Assert.Equal(500, isp.Status);
			Assert.Contains("MSGID_689", isp.Page);
			Assert.Equal(0, Step("GetAllDNSRecords on msdns on localhost").LogLevel);
		}

		[Fact]
		public void AReverseZoneIsAddedForANetworkOnly()
		{
			string add = "ispadmin/services/DNS/AddZone.aspx";
			Browser isp = Isp().Get(add);
			isp.Post(add, isp.Field("Zone"), "10.1.168.192", isp.Button("Add"), "Add");
			Assert.Contains("Could not add the zone: Enter only the network part of the address", isp.Text);
			isp.Get(add).Post(add, isp.Field("Zone"), "1.168.192", isp.Button("Add"), "Add");
			Assert.Contains("Could not add the zone: DNS (WMI) error", isp.Text);
			Assert.Equal(0, Step("AddDNSRevZone on msdns on localhost").LogLevel);
		}

		[Fact]
		public void APtrRecordIsAddedForAnAddressOfTheZone()
		{
			Browser isp = Isp().Get("ispadmin/services/DNS/revlist.aspx?RevZoneName=2.168.192.in-addr.arpa");
			string add = "ispadmin/services/DNS/AddRecord.aspx?type=PTR";
			isp.Get(add);
			Assert.Contains("Add a PTR Record to 2.168.192.in-addr.arpa IP Address(the last number in 2.168.192.in-addr.arpa)", isp.Text);
			isp.Post(add, isp.Field("IPAddr"), "300", isp.Field("Host"), "www.dns.test", isp.Button("Add"), "Add");
			Assert.Contains("Could not add the PTR record: Error: Invalid IP Address", isp.Text);
			isp.Get(add).Post(add, isp.Field("IPAddr"), "7", isp.Field("Host"), "www.dns.test", isp.Button("Add"), "Add");
			Assert.Contains("Could not add the PTR record: Internal DNS error", isp.Text);
			Assert.Equal(0, Step("AddDNSPtr on msdns on localhost").LogLevel);
		}

		[Fact]
		public void ASitesZonePagesReachTheEngine()
		{
			IProvEngineConn isp = web.Engine("admin", "minonex");
			isp.AddSite(EngineFixture.Site("pages.dns.test", "msdns"), EngineFixture.Admin("pages"));

			// the site's home offers the DNS plug-in's shortcuts
			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-pages&password=pw").Get("siteadmin/shortcuts.aspx");
			Assert.Contains("DNS Add Zone List Zones", admin.Text);
			string add = HttpUtility.HtmlDecode(Regex.Match(admin.Page, "href=\"/admin/(siteadmin/services/DNS/AddZone.aspx[^\"]*)\"").Groups[1].Value);
			admin.Get(add);
			Assert.Contains("Add a Zone (1 of 5 zones used)", admin.Text);
			admin.Post(add, admin.Field("Zone"), "bad_zone", admin.Button("Add"), "Add");
			Assert.Contains("Could not add the zone: Error: Error: Input contains invalid characters", admin.Text);
			admin.Get(add).Post(add, admin.Field("Zone"), "shop", admin.Button("Add"), "Add");
			Assert.Contains("Could not add the zone: The plug-in for msdns is not installed", admin.Text);

			// the zone's records and SOA record, which the plug-in would read from the DNS server; a record's
			// name and the SOA fields are checked by the pages first
			Assert.EndsWith("list_zones.aspx", admin.Get("siteadmin/services/DNS/list.aspx?ZoneName=pages.dns.test").Location);
			string record = "siteadmin/services/DNS/add_record.aspx?type=A";
			admin.Get(record).Post(record, admin.Field("Host"), "www.shop", admin.Field("IPAddr"), "10.0.0.1", admin.Button("Add"), "Add");
			Assert.Contains("Could not add the record: Error: Input contains invalid characters", admin.Text);
			admin.Get(record).Post(record, admin.Field("Host"), "www", admin.Field("IPAddr"), "10.0.0.1", admin.Button("Add"), "Add");
			Assert.Contains("Could not add the record: The plug-in for msdns is not installed", admin.Text);
			string soa = "siteadmin/services/DNS/edit_soa.aspx";
			admin.Get(soa).Post(soa, admin.Field("AdminEmail"), "hostmaster.", admin.Field("RefreshInterval"), "60", admin.Field("RetryInterval"), "10",
				admin.Field("ExpireInterval"), "7", admin.Field("MinimumTTL"), "3600", admin.Button("Save"), "Save");
			Assert.Contains("Could not save the SOA record: Error: Responsible person cannot start or end with period(.)", admin.Text);
			admin.Get(soa).Post(soa, admin.Field("AdminEmail"), "hostmaster.pages.dns.test", admin.Field("RefreshInterval"), "60", admin.Field("RetryInterval"), "10",
				admin.Field("ExpireInterval"), "7", admin.Field("MinimumTTL"), "3600", admin.Button("Save"), "Save");
			Assert.Contains("Could not save the SOA record: The plug-in for msdns is not installed", admin.Text);
			isp.DeleteSite(new OUKey("pages.dns.test"), false);
		}
	}
}
