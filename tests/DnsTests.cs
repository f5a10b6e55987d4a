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
	// The DNS back end: its rules for zone and record names, zones and records, the SOA fields
	// and reverse zones, and each site job's call as the engine makes it, on the DNS server of this machine
	// (WMI's root\MicrosoftDNS, the System.Management stand-in).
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
				m_Info.VirtualService.config["IsIpbased"] = false;
				m_Info.VirtualService.config["ip"] = "10.0.0.1";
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
			// The site name is what the component takes as ParentDomain, under which subdomain
			// zones are named.
			data.SiteName = "dns.test";
			data.config = config;
			SiteData site = new SiteData();
			site.Name = "dns.test";
			site.ContactEmail = "admin@dns.test";
			// Made through PluginWiring, so the component gets its data and site as the engine
			// hands them over.
			return (DNSVirtualServiceComponent) new PluginWiring().Create("msdns", typeof(DNSVirtualServiceComponent), data, new Site(), site);
		}

		static EDictionary Config(int used, int limit, params string[] zones)
		{
			EDictionary config = new EDictionary();
			// Only subdomains are allowed, so every zone added is named under dns.test.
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
			// No label is longer than 60 characters, yet the whole 65-character name is refused.
			Assert.False(DNSGeneraicValidator.ZoneNameValidate(new string('a', 60) + ".test", out why));
			Assert.Equal("Input should be less than 63 characters", why);

			Assert.True(DNSGeneraicValidator.RecordNameValidate("www-2", out why));
			// A record name is a single label, so a dot is refused.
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
			// 4294967295 is the largest unsigned 32-bit value and is accepted; one more is
			// refused.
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
				// Each case changes one field of a valid form, so the refusal can come only from
				// that field.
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
			// Two zones in use out of a limit of 3.
			EDictionary config = Config(2, 3, "dns.test", "shop.dns.test");
			DNSVirtualServiceComponent dns = Dns(config);
			Assert.Equal("dns.test", config["ParentDomain"]);
			// "Shop" is lower-cased and placed under dns.test, which gives shop.dns.test, already
			// in the list.
			Assert.Equal("shop.dns.test", Assert.Throws<DNSZoneExistsException>(() => dns.AddZone(Zone("Shop"), false)).ExcDetails.Args[0]);
			// A name already ending in the site's domain is not suffixed a second time.
			Assert.Equal("dns.test", Assert.Throws<DNSZoneExistsException>(() => dns.AddZone(Zone("dns.test"), false)).ExcDetails.Args[0]);

			Assert.Equal(0, dns.AddZone(Zone("blog"), false));
			Assert.Equal(3, ((ArrayList) config["ZoneList"]).Count);
			// A successful add updates both the list and the count: 3 of 3.
			Assert.Equal(3, config["UsedNumDNSZones"]);
			// a zone the DNS server holds already is another site's
			Assert.Equal("blog.dns.test", Assert.Throws<DNSZoneExistsException>(() => Dns(Config(0, 5)).AddZone(Zone("blog"), false)).ExcDetails.Args[0]);

			// Now at 3 of 3, the count is checked before the name, so the limit is reported
			// instead of the existing zone.
			Assert.Equal("3", Assert.Throws<DNSZoneQuotaReachedException>(() => dns.AddZone(Zone("blog"), false)).ExcDetails.Args[0]);
			config["NumDNSZones"] = 2;
			DNSGenericException lower = Assert.Throws<DNSGenericException>(() =>
				PluginLoader.UpdateItems(dns, new string[] { "NumDNSZones" }, Config(3, 3)));
			Assert.Equal("MSGID_DNS_12DDD6C0", lower.ExcDetails.Args[0]);
			// The DNS server is shared, so the zone made here is removed for the other tests.
			dns.DeleteZone("blog.dns.test");
		}

		// Provisioning starts the site's zone list afresh with the site's own zone, which the DNS server makes
		// with its SOA and NS records, and the site's address; the site's own zone is never deleted on its own,
		// nor a foreign zone's records listed; Destroy takes the zone away.
		[Fact]
		public void ProvisionMakesTheSitesOwnZoneAtTheDnsServer()
		{
			// The stale list and a count of 4 are both replaced by Provision.
			EDictionary config = Config(4, 5, "old.dns.test");
			DNSVirtualServiceComponent dns = Dns(config);
			dns.Provision();
			Assert.Equal(new ArrayList(new string[] { "dns.test" }), config["ZoneList"]);
			Assert.Equal(1, config["UsedNumDNSZones"]);
			string[] records = dns.GetAllDNSRecords("dns.test");
			Assert.Contains("dns.test|A|10.0.0.1", records);
			// The second record listed is expected to be the NS record.
			Assert.Contains("dns.test|NS|", records[1]);

			Assert.Equal("MSGID_DNS_300CE897", Assert.Throws<DNSGenericException>(() => dns.DeleteZone("dns.test")).ExcDetails.Args[0]);
			Assert.Throws<DNSRecordListException>(() => dns.GetAllDNSRecords("other.test"));
			dns.Destroy();
			Assert.False(dns.ZoneExist("dns.test"));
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
			// The owner differs only in case, which is no change, so nothing reaches the server.
			dns.ModifyDNSRecord("dns.test", old, Record("A", "dns.test", "WWW.dns.test", "10.0.0.1"));
		}

		// Each site job's call, with the arguments its page's wrapper (DNSVSCBackend) gives, run as the engine
		// runs a [SvcMethod], to its result on the DNS server: the zones list, add and delete, the records list,
		// add, edit and delete; a record that exists is refused, as is deleting a zone the server lacks.
		[Fact]
		public void EachSiteJobRunsToItsResultOnTheDnsServer()
		{
			DNSVirtualServiceComponent dns = Dns(Config(0, 5));
			// Goes through InvokeSvcMethod as the engine does, rather than calling the methods
			// directly.
			Assert.Equal(0, Invoke(dns, "AddZone", Zone("jobs"), false));
			Assert.Equal(new string[] { "jobs.dns.test" }, Invoke(dns, "GetZones"));
			EDictionary www = Record("A", "jobs.dns.test", "www.jobs.dns.test", "10.0.0.1");
			Invoke(dns, "AddDNSRecord", "jobs.dns.test", www);
			// DNSWMIException derives from SDPException; ThrowsAny accepts it and IsType pins the
			// exact type.
			Assert.IsType<DNSWMIException>(Assert.ThrowsAny<SDPException>(() => Invoke(dns, "AddDNSRecord", "jobs.dns.test", www)));
			Invoke(dns, "ModifyDNSRecord", "jobs.dns.test", www, Record("A", "jobs.dns.test", "www.jobs.dns.test", "10.0.0.2"));
			// The arguments are owner, type, data and zone, in that order.
			Assert.Equal("10.0.0.2", ((EDictionary) Invoke(dns, "GetDNSRecord", "www.jobs.dns.test", "A", "10.0.0.2", "jobs.dns.test"))["IPAddr"]);
			Assert.Contains("www.jobs.dns.test|A|10.0.0.2", (string[]) Invoke(dns, "GetAllDNSRecords", "jobs.dns.test"));
			Invoke(dns, "DeleteDNSRecord", "www.jobs.dns.test", "A", "10.0.0.2", "jobs.dns.test");
			Assert.Null(Invoke(dns, "GetDNSRecord", "www.jobs.dns.test", "A", "10.0.0.2", "jobs.dns.test"));
			Assert.Equal(0, Invoke(dns, "DeleteZone", "jobs.dns.test"));
			Assert.Equal(new string[0], Invoke(dns, "GetZones"));
			Assert.Equal(0, dns.PauseZone("jobs.dns.test"));
		}

		static object Invoke(DNSVirtualServiceComponent dns, string method, params object[] args)
		{
			return PluginLoader.InvokeSvcMethod(dns, method, args);
		}

		// The SOA record as the back end reads the DNS server's text: the responsible party from the zone's
		// admin e-mail, the intervals in minutes and days; an edit is read back with the serial moved on.
		[Fact]
		public void TheSoaRecordIsReadFromTheDnsServersTextInItsUnits()
		{
			DNSVirtualServiceComponent dns = Dns(Config(0, 5));
			EDictionary zone = Zone("soa");
			// The @ of the address becomes a dot in the SOA's responsible party: admin.dns.test.
			zone["AdminEmail"] = "admin@dns.test";
			dns.AddZone(zone, false);
			SOARecord soa = new SOARecord();
			EDictionary.EDictionary2Class(dns.GetSOARecord("soa.dns.test"), soa);
			Assert.Equal("admin.dns.test", soa.AdminEmail);
			// The zone's defaults are 15 minutes refresh, 10 minutes retry, 1 day expiry and a TTL
			// of 3600.
			Assert.Equal(15L, soa.RefreshInterval);
			Assert.Equal(10L, soa.RetryInterval);
			Assert.Equal(1L, soa.ExpireInterval);
			Assert.Equal(3600L, soa.MinimumTTL);
			int serial = soa.SerialNumber;

			soa.AdminEmail = "hostmaster.soa.dns.test";
			soa.RefreshInterval = 60;
			soa.ExpireInterval = 7;
			dns.SetSOARecord("soa.dns.test", EDictionary.Class2EDictionary(soa));
			SOARecord changed = new SOARecord();
			EDictionary.EDictionary2Class(dns.GetSOARecord("soa.dns.test"), changed);
			Assert.Equal("hostmaster.soa.dns.test", changed.AdminEmail);
			Assert.Equal(60L, changed.RefreshInterval);
			Assert.Equal(7L, changed.ExpireInterval);
			// Each SOA edit moves the serial on by one.
			Assert.Equal(serial + 1, changed.SerialNumber);
			dns.DeleteZone("soa.dns.test");
		}

		// An MX record as the back end reads the DNS server's text (preference, then the exchange); the same
		// one again is refused.
		[Fact]
		public void AnMxRecordIsReadAsItsPreferenceAndMailDomain()
		{
			DNSVirtualServiceComponent dns = Dns(Config(0, 5));
			dns.AddZone(Zone("mx"), false);
			EDictionary mx = Record("MX", "mx.dns.test", "mx.dns.test", "mail.mx.dns.test");
			mx["Preference"] = 10;
			dns.AddDNSRecord("mx.dns.test", mx);
			// The data text is " 10 mail.mx.dns.test.", with a leading space and a trailing dot.
			// GetDNSRecord is given exactly that text.
			Assert.Contains("mx.dns.test|MX| 10 mail.mx.dns.test.", dns.GetAllDNSRecords("mx.dns.test"));
			EDictionary read = dns.GetDNSRecord("mx.dns.test", "MX", " 10 mail.mx.dns.test.", "mx.dns.test");
			Assert.Equal("mail.mx.dns.test", read["MailDomain"]);
			Assert.Equal(10, read["DeliveryPrecedence"]);
			Assert.Equal("MX Record can't be added A record with the same name may exists.",
				Assert.Throws<DNSWMIException>(() => dns.AddDNSRecord("mx.dns.test", mx)).ExcDetails.Args[0]);
			dns.DeleteZone("mx.dns.test");
		}

		// An address record asked to update the reverse zone gets its PTR record in the reverse zone of its
		// network (made from the address's first three numbers), which the reverse check then finds.
		[Fact]
		public void AnAddressRecordsPtrGoesToTheReverseZoneOfItsNetwork()
		{
			EDictionary config = Config(0, 5);
			config["AllowReverseZone"] = true;
			DNSVirtualServiceComponent dns = Dns(config);
			dns.AddZone(Zone("rev"), false);
			// With true the name is a network written backwards: "3.2.10" gives
			// 3.2.10.in-addr.arpa, the network of 10.2.3.x.
			dns.AddZone(Zone("3.2.10"), true);
			EDictionary www = Record("A", "rev.dns.test", "www.rev.dns.test", "10.2.3.4");
			www["UpdateReverse"] = true;
			dns.AddDNSRecord("rev.dns.test", www);
			Assert.True(dns.CheckDNSPtr("4.3.2.10.in-addr.arpa", "www.rev.dns.test.", "3.2.10.in-addr.arpa"));
			dns.DeleteZone("3.2.10.in-addr.arpa");
			dns.DeleteZone("rev.dns.test");
		}
	}

	// The DNS server's plug-in of the default catalogue, run by the engine stand-in.
	[Collection("Engine")]
	public class DnsEngineTests
	{
		private EngineFixture engine;

		public DnsEngineTests(EngineFixture engine)
		{
			this.engine = engine;
		}

		// The ISP's reverse zones: the network is checked by the server's DNS plug-in, then the DNS server makes
		// the zone, refuses it a second time and lists it under its network.
		[Fact]
		public void AReverseZoneIsCheckedThenMadeOnceOnTheDnsServer()
		{
			IProvEngineConn admin = engine.Admin();
			ServiceKey key = new ServiceKey();
			key.Name = "msdns";
			// The first component of the msdns service.
			ServiceComponentKey component = admin.GetServiceInfo(key).ServiceComponents[0].ServiceComponentID;
			ResourceData server = EngineFixture.Server(admin, "msdns");
			SDPException refused = Assert.Throws<SDPException>(() => admin.InvokeSvcMethodOnServer(server, component, "AddDNSRevZone", "1.-168.192"));
			Assert.Equal("MSGID_DNS_27D6E9DC", ((ExceptionDetails) refused.ExcDetails.suberrors[0]).Format);
			// A zone once made is refused on the second add, so it is deleted at the end for
			// reruns.
			Assert.Equal(true, admin.InvokeSvcMethodOnServer(server, component, "AddDNSRevZone", "9.16.172"));
			SDPException exists = Assert.Throws<SDPException>(() => admin.InvokeSvcMethodOnServer(server, component, "AddDNSRevZone", "9.16.172"));
			Assert.Equal("Minonex.WVH.DNSAddZoneException", exists.ExcDetails.Type);
			// Listing by "16.172" finds the zone of network 9.16.172.
			Assert.Equal(new string[] { "9.16.172.in-addr.arpa" }, admin.InvokeSvcMethodOnServer(server, component, "ListDNSRevZones", "16.172"));
			admin.InvokeSvcMethodOnServer(server, component, "DeleteZone", "9.16.172.in-addr.arpa");
		}
	}
}

namespace Minonex.Tests
{
	// The DNS pages from sign-in, on the DNS server of the WMI stand-in: the ISP's reverse zones and PTR records
	// (the server's DNS plug-in) and a site's zone and records (the site's).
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
			// The first postback link on the overview is the DNS component's row.
			Match row = Regex.Match(isp.Page, "__doPostBack\\('([^']*)',''\\)");
			// Drops the names of the page's own hidden event fields, so the values posted next are
			// the only ones for those names.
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
			// The description doubles as the failure message when no entry matches.
			Assert.True(log.totalCount > 0, description);
			return log.entries[0];
		}

		// The ISP's reverse zones: a network's zone is added (an address or one the server holds is refused)
		// and listed; its PTR records are added for an address of the zone (a bad address refused) and listed.
		[Fact]
		public void AReverseZoneAndItsPtrRecordsAreAddedAndListed()
		{
			string add = "ispadmin/services/DNS/AddZone.aspx";
			Browser isp = Isp().Get(add);
			// A full address is refused; only the network part is accepted.
			isp.Post(add, isp.Field("Zone"), "10.1.168.192", isp.Button("Add"), "Add");
			Assert.Contains("Could not add the zone: Enter only the network part of the address", isp.Text);
			isp.Get(add).Post(add, isp.Field("Zone"), "1.168.192", isp.Button("Add"), "Add");
			Assert.Contains("1.168.192.in-addr.arpa", isp.Get("ispadmin/services/DNS/ListZones.aspx").Text);
			isp.Get(add).Post(add, isp.Field("Zone"), "1.168.192", isp.Button("Add"), "Add");
			Assert.Contains("Could not add the zone: Could not add the DNS zone given (it may exist already).", isp.Text);

			isp.Get("ispadmin/services/DNS/revlist.aspx?RevZoneName=1.168.192.in-addr.arpa");
			string ptr = "ispadmin/services/DNS/AddRecord.aspx?type=PTR";
			isp.Get(ptr);
			Assert.Contains("Add a PTR Record to 1.168.192.in-addr.arpa IP Address(the last number in 1.168.192.in-addr.arpa)", isp.Text);
			// 300 is outside 0 to 255, so it is not a valid last number.
			isp.Post(ptr, isp.Field("IPAddr"), "300", isp.Field("Host"), "www.dns.test", isp.Button("Add"), "Add");
			Assert.Contains("Could not add the PTR record: Error: Invalid IP Address", isp.Text);
			isp.Get(ptr).Post(ptr, isp.Field("IPAddr"), "7", isp.Field("Host"), "www.dns.test", isp.Button("Add"), "Add");
			// Address 7 in network 1.168.192 gets the owner 7.1.168.192.in-addr.arpa.
			Assert.Contains("7.1.168.192.in-addr.arpa www.dns.test.", isp.Get("ispadmin/services/DNS/revlist.aspx?RevZoneName=1.168.192.in-addr.arpa").Text);
		}

		// The postback target of the record list's row with this host and type.
		static string Row(Browser admin, string host, string type)
		{
			Match row = Regex.Match(admin.Page, "id=\"(dnsrecords_ctl03_ctl\\d+_ctl00)_\\d+\"[^>]*/></td><td><span>"
				+ Regex.Escape(host) + "</span></td><td><span>" + type + "</span>");
			Assert.True(row.Success, host);
			// ASP.NET client ids use '_' where the postback target needs '$'.
			return row.Groups[1].Value.Replace('_', '$');
		}

		// A site with Web Hosting, its web server and DNS gets its zone on the DNS server with its SOA and NS records
		// and its address; its administrator adds A, CNAME, MX and NS records from the zone's pages (a bad name and a
		// record the zone holds refused), edits and removes them and edits the SOA; deleting the site removes the zone.
		[Fact]
		public void ASitesZoneAndRecordsAreKeptFromItsPages()
		{
			IProvEngineConn isp = web.Engine("admin", "minonex");
			SiteInfo site = EngineFixture.Site("pages.dns.test", "WebHosting", "w3svc");
			// Adds the site's DNS service alongside Web Hosting, so the site gets a zone.
			site.Services = new VirtualServiceInfo[] { site.Services[0], EngineFixture.Site("pages.dns.test", "msdns", "msdns").Services[0] };
			isp.AddSite(site, EngineFixture.Admin("pages"));

			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-pages&password=pw").Get("siteadmin/shortcuts.aspx");
			// The href is HTML-encoded, so entities such as &amp; are decoded before it is used as
			// a path.
			admin.Get(HttpUtility.HtmlDecode(Regex.Match(admin.Page, "href=\"/admin/(siteadmin/services/DNS/list_zones.aspx[^\"]*)\"").Groups[1].Value));
			Assert.Contains("Zone pages.dns.test", admin.Text);
			string list = "siteadmin/services/DNS/list.aspx?ZoneName=pages.dns.test";
			Assert.Contains("pages.dns.test A 127.0.0.1 pages.dns.test NS ", admin.Get(list).Text);

			string add = "siteadmin/services/DNS/add_record.aspx?type=";
			// A dot in the host name is refused: a record name is one label.
			admin.Get(add + "A").Post(add + "A", admin.Field("Host"), "www.shop", admin.Field("IPAddr"), "10.0.0.5", admin.Button("Add"), "Add");
			Assert.Contains("Could not add the record: Error: Input contains invalid characters", admin.Text);
			admin.Get(add + "A").Post(add + "A", admin.Field("Host"), "www", admin.Field("IPAddr"), "10.0.0.5", admin.Button("Add"), "Add");
			Assert.EndsWith(list, admin.Location);
			admin.Get(add + "A").Post(add + "A", admin.Field("Host"), "www", admin.Field("IPAddr"), "10.0.0.5", admin.Button("Add"), "Add");
			Assert.Contains("Could not add the record: DNS (WMI) error: Could not add the host (A) record; a record of that name may exist already.", admin.Text);
			admin.Get(add + "CNAME").Post(add + "CNAME", admin.Field("Host"), "ftp", admin.Field("Alias"), "www.pages.dns.test", admin.Button("Add"), "Add");
			// An empty host puts the MX record on the zone's own name.
			admin.Get(add + "MX").Post(add + "MX", admin.Field("Host"), "", admin.Field("MailDomain"), "mail.pages.dns.test",
				admin.Field("DeliveryPrecedence"), "10", admin.Button("Add"), "Add");
			admin.Get(add + "NS").Post(add + "NS", admin.Field("Host"), "sub", admin.Field("NameServerZone"), "ns1.other.test", admin.Button("Add"), "Add");
			string text = admin.Get(list).Text;
			Assert.Contains("www.pages.dns.test A 10.0.0.5", text);
			Assert.Contains("ftp.pages.dns.test CNAME www.pages.dns.test.", text);
			Assert.Contains("pages.dns.test MX [10] mail.pages.dns.test.", text);
			Assert.Contains("sub.pages.dns.test NS ns1.other.test.", text);

			admin.PostBack(list, Row(admin, "www.pages.dns.test", "A"), "edit");
			string edit = "siteadmin/services/DNS/edit_record.aspx";
			admin.Get(edit).Post(edit, admin.Field("Host"), "www", admin.Field("IPAddr"), "10.0.0.6", admin.Button("Save"), "Save");
			Assert.Contains("www.pages.dns.test A 10.0.0.6", admin.Get(list).Text);
			admin.PostBack(list, Row(admin, "ftp.pages.dns.test", "CNAME"), "remove");
			Assert.DoesNotContain("ftp.pages.dns.test", admin.Get(list).Text);

			string soa = "siteadmin/services/DNS/edit_soa.aspx";
			admin.Get(soa).Post(soa, admin.Field("AdminEmail"), "hostmaster.pages.dns.test", admin.Field("RefreshInterval"), "60",
				admin.Field("RetryInterval"), "10", admin.Field("ExpireInterval"), "7", admin.Field("MinimumTTL"), "3600", admin.Button("Save"), "Save");
			Assert.Contains("Responsible Person: hostmaster.pages.dns.test Refresh Interval: 60 min Retry Interval: 10 min Expire After: 7 days",
				admin.Get("siteadmin/services/DNS/overview_soa.aspx").Text);

			isp.DeleteSite(new OUKey("pages.dns.test"), false);
			// Deleting the site removes its zone from the DNS server's store.
			Assert.Null(web.Store("dns").SelectSingleNode("/dns/zone[@name='pages.dns.test']"));
		}

		// The site's other plug-ins add their records through DNS's exports: the engine provisions the site's zone
		// before FTP's and mail's site plug-ins, whose ftp. host and mail exchanger land in it.
		[Fact]
		public void FtpAndMailAddTheirRecordsToTheSitesZone()
		{
			IProvEngineConn isp = web.Engine("admin", "minonex");
			SiteInfo site = EngineFixture.Site("exp.dns.test", "WebHosting", "w3svc", "msftpsvc");
			// DNS is listed last, yet the engine provisions its zone before FTP's and mail's
			// plug-ins add records to it.
			site.Services = new VirtualServiceInfo[] { site.Services[0], EngineFixture.Site("exp.dns.test", "mail", "mail").Services[0],
				EngineFixture.Site("exp.dns.test", "msdns", "msdns").Services[0] };
			isp.AddSite(site, EngineFixture.Admin("expdns"));
			System.Xml.XmlNode zone = web.Store("dns").SelectSingleNode("/dns");
			Assert.NotNull(zone.SelectSingleNode("record[@zone='exp.dns.test' and @type='A' and @owner='ftp.exp.dns.test']"));
			// The MX data is stored as " 10 mail.exp.dns.test.", the same form the server's text
			// takes elsewhere.
			Assert.Equal(" 10 mail.exp.dns.test.", ((System.Xml.XmlElement) zone.SelectSingleNode("record[@zone='exp.dns.test' and @type='MX']")).GetAttribute("data"));
			isp.DeleteSite(new OUKey("exp.dns.test"), true);
		}
	}
}
