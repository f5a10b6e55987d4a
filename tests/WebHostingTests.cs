using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.PEConnection;
using Minonex.Remoting.WebHosting;
using Minonex.Services.WebHosting.Backend;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.WVH.ServicePlugin;
using SyteFen;
using Xunit;

namespace Minonex.Tests
{
	// The WebHosting plug-in: its back end run by the engine stand-in through the remoting host's
	// WebHostingRemoteService, from README's start (the default catalogue).
	[Collection("Web")]
	public class WebHostingTests
	{
		private WebFixture web;

		public WebHostingTests(WebFixture web)
		{
			this.web = web;
		}

		WebHostingInterface Server()
		{
			// A remoting proxy; the host is first contacted on the first call made through it.
			return (WebHostingInterface) Activator.GetObject(typeof(WebHostingInterface), web.HostUrl + "WebHosting");
		}

		// Adding a site provisions its hosting through WebHostingRemoteService: the site's folder under the data
		// path the registry names, its administrator's disk quota on the system drive (WMI); deleting the site
		// takes them away.
		[Fact]
		public void AddingASiteMakesItsHomeAndQuotaAndDeletingItRemovesThem()
		{
			ProvEngineConn admin = web.Engine("admin", "minonex");
			admin.AddSite(EngineFixture.Site("wh1.site.test", "WebHosting"), EngineFixture.Admin("wh1"));
			string domain = Path.Combine(Path.Combine(Server().GetWvhDataPath(), "Domains"), "wh1.site.test");
			Assert.True(Directory.Exists(Path.Combine(domain, "ROOT")));
			// The quota is keyed by the site administrator's user name.
			Assert.NotNull(web.Store("quotas").SelectSingleNode("/quotas/quota[@user='adm-wh1']"));

			admin.DeleteSite(new OUKey("wh1.site.test"), false);
			Assert.False(Directory.Exists(Path.Combine(domain, "ROOT")));
			Assert.Null(web.Store("quotas").SelectSingleNode("/quotas/quota[@user='adm-wh1']"));

			// the access lists of its folders went with them (forgotten by the next use of the permissions: a site's)
			admin.AddSite(EngineFixture.Site("wh1b.site.test", "WebHosting"), EngineFixture.Admin("wh1b"));
			Assert.NotNull(web.Store("acls").SelectSingleNode("/acls/path[contains(@name, 'wh1b.site.test')]"));
			// "wh1.site.test" is not contained in "wh1b.site.test", so this finds only the deleted
			// site's paths.
			Assert.Null(web.Store("acls").SelectSingleNode("/acls/path[contains(@name, 'wh1.site.test')]"));
			admin.DeleteSite(new OUKey("wh1b.site.test"), false);
		}

		// An IP-based site with no address chosen takes a free one from the engine's IP scopes and puts it on
		// the network adapter (WMI); deleting the site takes the address off.
		[Fact]
		public void AnIpBasedSiteTakesAFreeAddressOfTheServersSubnetUntilItIsDeleted()
		{
			ProvEngineConn admin = web.Engine("admin", "minonex");
			SiteInfo site = EngineFixture.Site("wh3.site.test", "WebHosting");
			site.Services[0].VirtualService = new VirtualServiceData();
			site.Services[0].VirtualService.config = new EDictionary();
			site.Services[0].VirtualService.config["IsIpbased"] = true;
			admin.AddSite(site, EngineFixture.Admin("wh3"));

			string ip = (string) admin.GetSiteInfo(new OUKey("wh3.site.test")).Services[0].VirtualService.config["ip"];
			Assert.Contains("\"" + ip + "\"", web.Store("network").OuterXml);
			admin.DeleteSite(new OUKey("wh3.site.test"), false);
			Assert.DoesNotContain("\"" + ip + "\"", web.Store("network").OuterXml);
		}

		// The ISP's change of an IP-based site's address on its hosting's edit page is saved without effect:
		// WebHosting's UpdateItems moves the address only when the caller also sets ChangeIPNotification (as
		// SimpleConnection does for the server's address), which the edit page (WebHostingForm, Modify) has no
		// field for, and otherwise puts back the old address and IP choice (absent here). The site keeps its
		// address on the adapter (WMI) and in its IIS bindings.
		[Fact]
		public void AnIpBasedSitesAddressChangedOnItsEditPageStaysAsItWas()
		{
			ProvEngineConn admin = web.Engine("admin", "minonex");
			SiteInfo site = EngineFixture.Site("wh5.site.test", "WebHosting", "w3svc");
			site.Services[0].VirtualService = new VirtualServiceData();
			site.Services[0].VirtualService.config = new EDictionary();
			site.Services[0].VirtualService.config["IsIpbased"] = true;
			admin.AddSite(site, EngineFixture.Admin("wh5"));
			VirtualServiceInfo hosting = admin.GetSiteInfo(new OUKey("wh5.site.test")).Services[0];
			string old = (string) hosting.VirtualService.config["ip"];

			Browser isp = web.Isp().Get("ispadmin/sites/service_list.aspx?siteName=wh5.site.test");
			string edit = "ispadmin/sites/org_service_edit.aspx?serviceID=" + hosting.ServiceID.ID + "&returnTo=service_list.aspx";
			isp.Get(edit);
			isp.Post(edit, AsShown(isp, isp.Field("ip"), "127.0.1.200", isp.Field("IPSelection"), "1", isp.Button("Save"), "Save"));
			// The save runs in the background behind the status page, so its result is awaited
			// through the action log.
			Assert.Contains("logs/async_status.aspx", isp.Location);
			ActionLogEntryData update = null;
			// Up to 50 tries 100 ms apart, about 5 s. An EndTime in year 1 is DateTime's default,
			// meaning the step has not ended.
			for (int i = 0; i < 50 && update == null; i++)
			{
				System.Threading.Thread.Sleep(100);
				foreach (ActionLogEntryData entry in admin.GetActionLogList(new SearchObject()).entries)
				{
					if (entry.Description.StartsWith("UpdateItems WebHosting for wh5.site.test:") && entry.EndTime.Year != 1)
						update = entry;
				}
			}
			Assert.True(String.IsNullOrEmpty(update.Exception), update.Exception);
			Assert.Equal(old, admin.GetSiteInfo(new OUKey("wh5.site.test")).Services[0].VirtualService.config["ip"]);
			Assert.Contains("\"" + old + "\"", web.Store("network").OuterXml);
			Assert.DoesNotContain("127.0.1.200", web.Store("network").OuterXml);
			// IIS binding form address:port:host header.
			Assert.Contains(old + ":80:wh5.site.test", web.Store("metabase").OuterXml);
			admin.DeleteSite(new OUKey("wh5.site.test"), false);
		}

		/// <summary>
		/// The page's form as a browser posts it: these fields with these values, then its other text boxes,
		/// ticked boxes and chosen radio buttons as the page shows them.
		/// </summary>
		static string[] AsShown(Browser page, params string[] given)
		{
			ArrayList fields = new ArrayList(given);
			foreach (System.Text.RegularExpressions.Match input in System.Text.RegularExpressions.Regex.Matches(page.Page, "<input [^>]*>"))
			{
				string type = Attribute(input.Value, "type");
				string name = Attribute(input.Value, "name");
				// Skips unnamed inputs, fields already given, and anything other than text boxes
				// or checked boxes and radio buttons. Hidden fields are left out because Post adds
				// them.
				if (name == null || fields.Contains(name) || (type != "text" && !((type == "checkbox" || type == "radio") && input.Value.Contains("checked=\"checked\""))))
					continue;
				string value = Attribute(input.Value, "value");
				fields.Add(name);
				// As browsers do, a text box without a value posts "" and a checked box without
				// one posts "on".
				fields.Add(value == null ? (type == "text" ? "" : "on") : System.Web.HttpUtility.HtmlDecode(value));
			}
			return (string[]) fields.ToArray(typeof(string));
		}

		static string Attribute(string tag, string name)
		{
			// The leading space keeps "id" from matching inside another attribute such as
			// "clientid".
			System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(tag, " " + name + "=\"([^\"]*)\"");
			return m.Success ? m.Groups[1].Value : null;
		}

		// Deleting a site fires the engine's events before and after it; the hosting service's handlers,
		// subscribed when the engine loads it, log that they ran.
		[Fact]
		public void DeletingASiteFiresTheEventsTheHostingServiceListensTo()
		{
			ProvEngineConn admin = web.Engine("admin", "minonex");
			SiteInfo site = new SiteInfo();
			site.Site = new SiteData();
			site.Site.Name = "wh9.site.test";
			UserData siteAdmin = new UserData();
			siteAdmin.UserName = "adm-wh9";
			siteAdmin.Password = "pw";
			admin.AddSite(site, siteAdmin);
			admin.DeleteSite(new OUKey("wh9.site.test"), false);

			ActionLogEntryData deleted = EngineFixture.Step(admin, "DeleteSite wh9.site.test");
			ActionLogEntryData pre = Last(admin, "PreDeleteOrgEvent dummyservicePreDeleteOrgEvent");
			ActionLogEntryData post = Last(admin, "PostDeleteOrgEvent dummyservicePostDeleteOrgEvent");
			// The order is read from the log entries' IDs: pre-event, deletion, then post-event.
			Assert.True(pre.ID.ID < deleted.ID.ID && deleted.ID.ID < post.ID.ID);
			// Each handler's own entry is logged as a child of its event's entry.
			Assert.Equal(pre.ID.ID, Last(admin, "Into PreDeleteOrgEventHandler").ParentID.ID);
			Assert.Equal(post.ID.ID, Last(admin, "Into PostDeleteOrgEventHandler").ParentID.ID);
		}

		// The latest step of the engine's action log with this description (each site's deletion logs its events).
		static ActionLogEntryData Last(ProvEngineConn admin, string description)
		{
			SearchObject search = new SearchObject();
			search.AddComparison("Description", description);
			ActionLogEntryData last = null;
			foreach (ActionLogEntryData entry in admin.GetActionLogList(search).entries)
			{
				// Earlier deletions log the same descriptions, so the highest ID is taken as the
				// latest.
				if (last == null || entry.ID.ID > last.ID.ID)
					last = entry;
			}
			return last;
		}

		// The ISP's usage by reseller: the service plug-in (WebHostingService) sums this month's web and
		// FTP traffic of the reseller named, the ISP's own when none is; an unknown reseller is refused.
		[Fact]
		public void TheServicePluginGivesAResellersTrafficByKind()
		{
			ProvEngineConn admin = web.Engine("admin", "minonex");
			ServiceKey service = new ServiceKey();
			service.Name = "WebHosting";
			// An empty reseller name stands for the ISP's own usage.
			EDictionary traffic = (EDictionary) admin.InvokeSvcMethodOnService(service, "GetResellerBandwidthUsage", "");
			Assert.Equal(2, traffic.Count);
			// Compared as long, the type the usage is returned in.
			Assert.Equal(0L, traffic["Web traffic"]);
			Assert.Equal(0L, traffic["FTP traffic"]);
			SDPException unknown = Assert.Throws<SDPException>(() => admin.InvokeSvcMethodOnService(service, "GetResellerBandwidthUsage", "nosuch"));
			Assert.Equal("Minonex.WVH.DBNoMatchException", unknown.ExcDetails.Type);
		}

		// The server's own file-system rules: a user's home is made before its ACL fails (an account the machine lacks);
		// disk usage is given in megabytes to two decimals.
		[Fact]
		public void TheRemoteServiceMakesUserHomesAndMeasuresDiskUsage()
		{
			WebHostingInterface server = Server();
			string home = Path.Combine(Path.Combine(server.GetWvhDataPath(), "Domains"), "wh2.site.test");
			Hashtable user = new Hashtable();
			user["userhomedir"] = home + "\\ROOT\\Users\\ann";
			user["username"] = "wh2-ann";
			// Fails because the machine has no account wh2-ann, yet the home already exists by
			// then.
			Assert.ThrowsAny<Exception>(() => server.ProvisionWebHostingUser(ref user));
			Assert.True(Directory.Exists(Path.Combine(home, "ROOT/Users/ann")));

			File.WriteAllBytes(Path.Combine(home, "ROOT/Users/ann/a.bin"), new byte[1572864]);
			File.WriteAllBytes(Path.Combine(home, "ROOT/b.bin"), new byte[10486]);
			// 1572864 bytes are 1.5 MB and 10486 bytes about 0.01 MB; together they round to 1.51.
			Assert.Equal(1.51, server.GetDiskUsage(home + "\\ROOT"));
			server.DestroyWebHostingUser(ref user);
			Assert.False(Directory.Exists(Path.Combine(home, "ROOT/Users/ann")));
			// Only b.bin, about 0.01 MB, is left once the user's home is gone.
			Assert.Equal(0.01, server.GetDiskUsage(home + "\\ROOT"));
		}
	}

	// The site's WebHosting back end (WebHostingVirtualService) run in this process, as an appliance's engine runs it.
	public class WebHostingBackendTests
	{
		/// <summary>
		/// Stands in for the site's other components: there are none, and its users are whatever
		/// List holds.
		/// </summary>
		class Users : VSCInstantiator
		{
			public Hashtable List = new Hashtable();
			public override IComponent[] GetComponents(IVirtualService vs, bool all) { return new IComponent[0]; }
			public override IDictionary GetUsers(IVirtualService vs) { return List; }
		}

		class User : VirtualServiceUser
		{
			public User(IVirtualService vs, UserData user) : base(new VirtualServiceUserInfo(), vs, user, null) { }
		}

		// Another plug-in of the site (the mail one imports it so) that hears of a change of the user count.
		class MaxUsersListener
		{
			public int Heard;

			[Import("ChangeMaxUserCount", PluginType.VSC, "WebHosting")]
			void ChangeMaxUserCount() { Heard++; }
		}

		static WebHostingVirtualService Site(PluginWiring wiring, EDictionary config, Users users)
		{
			VirtualServiceInfo info = new VirtualServiceInfo();
			info.Name = "WebHosting";
			info.VirtualService = new VirtualServiceData();
			info.VirtualService.config = config;
			SiteData site = new SiteData();
			site.AdminUserName = "adm-whq";
			// The administrator name "adm-whq" is the account the quota test later makes.
			return (WebHostingVirtualService) wiring.Create("WebHosting", typeof(WebHostingVirtualService), info, site, users);
		}

		// The site administrator's Windows account, as the WinNT:// stand-in keeps the machine's accounts
		// (accounts.xml in the stand-ins' store), which a site's provisioning makes.
		static void WindowsAccount(string name)
		{
			// The file is created with an <accounts> root when absent. Each call appends a user,
			// even one already listed.
			Directory.CreateDirectory(Store());
			string file = Path.Combine(Store(), "accounts.xml");
			XmlDocument accounts = new XmlDocument();
			if (File.Exists(file))
				accounts.Load(file);
			else
				accounts.AppendChild(accounts.CreateElement("accounts"));
			XmlElement user = accounts.CreateElement("user");
			user.SetAttribute("name", name);
			accounts.DocumentElement.AppendChild(user);
			accounts.Save(file);
		}

		// The stand-ins' store folder of this test run.
		static string Store()
		{
			string store = Environment.GetEnvironmentVariable("MINONEX_HOST_STORE");
			return store == null || store == "" ? Path.Combine(ProgramTests.Root, "run/hosts") : store;
		}

		// The site's folders are given to the machine's administrators, SYSTEM, the site's admins group and its
		// administrator, with full control that passes down to what they hold and what comes later; a user's home
		// is given to the user too. (The accounts are Windows accounts, made through the server's agent.)
		[Fact]
		public void TheSitesFoldersAreItsAdministratorsAndAUsersHomeTheUsersToo()
		{
			// Eight characters of a new GUID keep the accounts and group distinct from those of
			// other runs.
			string id = Guid.NewGuid().ToString("N").Substring(0, 8);
			MinonexServiceBackend agent = new MinonexServiceBackend();
			agent.CreateGroup("Admins@wp" + id, "");
			agent.CreateUser("adm-" + id, "Pw-" + id, "", 0x10200);
			agent.CreateUser("ann-" + id, "Pw-" + id, "", 0x10200);
			string root = Path.Combine(Path.GetTempPath(), "wh-acl-" + id);
			Directory.CreateDirectory(Path.Combine(root, "Users/ann"));
			File.WriteAllText(Path.Combine(root, "index.html"), "");
			try
			{
				Minonex.Services.WebHosting.WebHostingRemoteService server = new Minonex.Services.WebHosting.WebHostingRemoteService();
				server.SetSitePermissions(root, "wp" + id, "adm-" + id, null);
				server.SetUserPermissions(Path.Combine(root, "Users/ann"), "ann-" + id);
				// Made after the permissions are set, so its entries show what new files inherit.
				File.WriteAllText(Path.Combine(root, "Users/ann/later.txt"), "");

				string[] site = new string[] { "Administrators", "SYSTEM", "Admins@wp" + id, "adm-" + id };
				// index.html existed before the permissions were set, so its entries are explicit,
				// and their order is part of the check.
				Assert.Equal(site, Trustees(Path.Combine(root, "index.html"), false));
				Assert.Equal(new string[] { site[0], site[1], site[2], site[3], "ann-" + id }, Trustees(Path.Combine(root, "Users/ann/later.txt"), true));
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}

		/// <summary>The trustees of the path's access list, each with full control, inherited or not.</summary>
		static string[] Trustees(string path, bool inherited)
		{
			ArrayList names = new ArrayList();
			foreach (PermissionsInfo entry in new FSPermissions().GetFSPermissions(path))
			{
				// Every entry must grant full control.
				Assert.Equal(SyteFen.AccessMask.FullControl, entry.accessmask);
				Assert.Equal(inherited, entry.isinherited);
				names.Add(entry.trusteename);
			}
			return (string[]) names.ToArray(typeof(string));
		}

		// The site's users' disk usage: each user's home, which the user's plug-in makes under the site's
		// Users folder, in megabytes. (Without Mono's path mapping in this process, the Windows path the
		// back end joins is one folder's name.)
		[Fact]
		public void TheUsersDiskUsageIsWhatTheirHomesUnderUsersHold()
		{
			string root = Path.Combine(Path.GetTempPath(), "wh-users-" + Guid.NewGuid().ToString("N")) + "\\ROOT";
			Directory.CreateDirectory(root + "\\Users\\ann");
			// 1572864 bytes, exactly 1.5 MB.
			File.WriteAllBytes(Path.Combine(root + "\\Users\\ann", "a.bin"), new byte[1572864]);
			EDictionary config = new EDictionary();
			config["homedir"] = root;
			Users users = new Users();
			WebHostingVirtualService vs = Site(new PluginWiring(), config, users);
			UserData ann = new UserData();
			ann.UserName = "ann";
			users.List["ann"] = new User(vs, ann);
			EDictionary usage = vs.GetUserDiskUsage();
			Directory.Delete(root + "\\Users\\ann", true);
			Assert.Equal(1.5, usage["ann"]);
		}

		// Changing the site's user count tells the site's other plug-ins through the exported event; a disk quota
		// below what the site's home holds is refused, another is set on the disk for the site's administrator
		// (WMI's Win32_DiskQuota), whose Windows account it must be.
		[Fact]
		public void ChangingTheUserCountTellsTheOtherPluginsAndTheDiskQuotaGoesToTheDisk()
		{
			string home = Path.Combine(Path.GetTempPath(), "wh-quota-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(home);
			// 2097152 bytes, exactly 2 MB: a quota of 1 is below it, a quota of 2 is not.
			File.WriteAllBytes(Path.Combine(home, "a.bin"), new byte[2097152]);
			EDictionary config = new EDictionary();
			config["homedir"] = home;
			PluginWiring wiring = new PluginWiring();
			WebHostingVirtualService vs = Site(wiring, config, new Users());
			MaxUsersListener mail = new MaxUsersListener();
			wiring.Wire(mail);
			// Taken before any change; every UpdateItems call below compares against these
			// unchanged values.
			EDictionary old = (EDictionary) config.Clone();

			config["MaxUsers"] = 8L;
			PluginLoader.UpdateItems(vs, new string[] { "MaxUsers" }, old);
			// Exactly once for the one change.
			Assert.Equal(1, mail.Heard);
			config["DiskQuota"] = 1;
			Exception low = Assert.ThrowsAny<Exception>(() => PluginLoader.UpdateItems(vs, new string[] { "DiskQuota" }, old));
			Assert.Equal("Disk Quota must be greater than the current disk usage of the organization.", low.Message);
			config["DiskQuota"] = 2;
			// Two passes the usage check but fails while adm-whq has no Windows account. The next
			// step gives it one.
			Assert.Equal("Not found ", Assert.ThrowsAny<Exception>(() => PluginLoader.UpdateItems(vs, new string[] { "DiskQuota" }, old)).Message);
			WindowsAccount("adm-whq");
			PluginLoader.UpdateItems(vs, new string[] { "DiskQuota" }, old);
			XmlDocument quotas = new XmlDocument();
			quotas.Load(Path.Combine(Store(), "quotas.xml"));
			// The limit is stored in bytes: 2 MB is 2097152.
			Assert.Equal("2097152", ((XmlElement) quotas.SelectSingleNode("/quotas/quota[@user='adm-whq']")).GetAttribute("limit"));
			Directory.Delete(home, true);
		}

		// A name-based site made IP-based with its own address: the back end puts the address on the server's
		// network adapter (WMI's EnableStatic), from where the server's DeleteIPAddress takes it once.
		[Fact]
		public void AnAddressChosenForTheSiteGoesOntoTheNetworkAdapter()
		{
			EDictionary config = new EDictionary();
			config["IsIpbased"] = false;
			config["IPSelection"] = false;
			config["ip"] = "10.7.7.6";
			WebHostingVirtualService vs = Site(new PluginWiring(), config, new Users());
			EDictionary old = (EDictionary) config.Clone();
			// Without this flag the address is not moved (see the edit-page test above).
			config["ChangeIPNotification"] = true;
			config["IPSelection"] = true;
			config["ip"] = "10.7.7.7";
			PluginLoader.UpdateItems(vs, new string[] { "ChangeIPNotification", "ip", "IPSelection" }, old);
			// The back end switches the site to IP-based because it now has its own address.
			Assert.Equal(true, config["IsIpbased"]);

			Minonex.Services.WebHosting.WebHostingRemoteService server = new Minonex.Services.WebHosting.WebHostingRemoteService();
			server.DeleteIPAddress("10.7.7.7");
			// The address was already taken off, so a second removal fails.
			Assert.ThrowsAny<Exception>(() => server.DeleteIPAddress("10.7.7.7"));
		}
	}

	// The ISP's WebHosting usage screens, driven as a user would through the web host.
	[Collection("Web")]
	public class WebHostingScreensTests
	{
		private WebFixture web;

		public WebHostingScreensTests(WebFixture web)
		{
			this.web = web;
		}

		Browser Isp()
		{
			return new Browser(web.Base).Get("login/testlogin.aspx?user=admin&password=minonex");
		}

		// Bandwidth by reseller: the resellers' list links each to its bandwidth over a date range;
		// a range that ends before it starts is refused.
		[Fact]
		public void TheIspSeesAResellersBandwidthOverADateRange()
		{
			CreateResellerInfo info = new CreateResellerInfo();
			info.Reseller = new ResellerData();
			info.Reseller.Name = "whres1";
			info.Reseller.DisplayName = "Reseller whres1";
			UserData admin = new UserData();
			admin.UserName = "adm-whres1";
			admin.Password = "pw";
			web.Engine("admin", "minonex").AddReseller(info, admin);

			Browser isp = Isp().Get("ispadmin/services/WebHosting/reseller.aspx");
			isp.Post("ispadmin/services/WebHosting/reseller.aspx", isp.Field("SearchText"), "whres1", isp.Field("DoSearch"), "");
			Assert.Contains("Reseller whres1 whres1", isp.Text);
			Assert.Contains("bandwidth.aspx?roleid=whres1", isp.Page);
			isp.Get("ispadmin/services/WebHosting/bandwidth.aspx?roleid=whres1");
			Assert.Contains("Bandwidth Usage of Reseller whres1", isp.Text);
			isp.Post("ispadmin/services/WebHosting/bandwidth.aspx?roleid=whres1", isp.Field("fromDate"), "01/01/2026",
				isp.Field("toDate"), "12/31/2026", isp.Button("Submit"), "Submit");
			Assert.Contains("Bandwidth Usage HTTP In: 0 Gb HTTP Out: 0 Gb FTP In: 0 Gb FTP Out: 0 Gb Total Usage: 0 Gb", isp.Text);

			isp.Post("ispadmin/services/WebHosting/bandwidth.aspx?roleid=whres1", isp.Field("fromDate"), "12/31/2026",
				isp.Field("toDate"), "01/01/2026", isp.Button("Submit"), "Submit");
			Assert.Contains("The From date must not be later than the To date.", isp.Text);
		}

		// Bandwidth by site: the sites' list links each to its bandwidth form, which shows today's
		// range; Submit gives its usage; a site that doesn't exist gives the error.
		[Fact]
		public void TheIspSeesASitesBandwidthOfToday()
		{
			web.AddSite("whbw1");
			Browser isp = Isp().Get("ispadmin/services/WebHosting/organization.aspx");
			Assert.Contains("Sites", isp.Text);
			Assert.Matches("sitebandwidth.aspx\\?name=[^\"]*\\.test", isp.Page);
			isp.Get("ispadmin/services/WebHosting/sitebandwidth.aspx?name=whbw1.site.test");
			Assert.Contains("Bandwidth Data Collection Settings For \"whbw1.site.test\"", isp.Text);
			// The current culture's short date, the same format the page writes.
			Assert.Contains("From Date: " + DateTime.Today.ToShortDateString(), isp.Text);
			isp.Post("ispadmin/services/WebHosting/sitebandwidth.aspx?name=whbw1.site.test", isp.Button("Submit"), "Submit");
			Assert.Contains("Bandwidth Usage HTTP In: 0 Gb HTTP Out: 0 Gb FTP In: 0 Gb FTP Out: 0 Gb Total Usage: 0 Gb", isp.Text);

			isp.Get("ispadmin/services/WebHosting/sitebandwidth.aspx?name=nosuch.site.test");
			isp.Post("ispadmin/services/WebHosting/sitebandwidth.aspx?name=nosuch.site.test", isp.Button("Submit"), "Submit");
			Assert.Contains("Unable to get the bandwidth usage.", isp.Text);
		}

		// A site's own usage: its home links the hosting's details (quotas, name-based, the server's address), disk
		// usage against the quota and bandwidth usage pages (none while the site has neither web server nor FTP);
		// the site's bandwidth over a range comes from the engine's statistics.
		[Fact]
		public void ASitesHostingDetailsDiskAndBandwidthUsage()
		{
			VirtualServiceComponentData odbc = new VirtualServiceComponentData();
			odbc.ComponentName = "odbc";
			web.AddSite("whsu1.site.test", "whsu1", odbc);
			Browser site = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-whsu1&password=pw").Get("siteadmin/shortcuts.aspx");
			// The query of the details link is reused for every other page of the site's hosting.
			string query = System.Text.RegularExpressions.Regex.Match(site.Page, "WebHosting/ServiceDetails.aspx\\?([^\"]*)\"").Groups[1].Value;
			Assert.Contains("WebHosting/BWUsage.aspx?" + query, site.Page);
			Assert.Contains("Web Hosting Details Bandwidth Quota: 1024 MB per month Disk Quota: 25 MB Hosting Type: Name-based (shared IP address) IP Address: 127.0.0.1",
				site.Get("siteadmin/services/WebHosting/ServiceDetails.aspx?" + query).Text);
			Assert.Contains("Disk Quota 0 / 25 MB 0 MB (0%)", site.Get("siteadmin/services/WebHosting/DiskUsage.aspx?" + query).Text);
			Assert.Contains("Bandwidth usage data is availabe only if atleast one of the FTP or W3Svc service components are provisioned for this site.",
				site.Get("siteadmin/services/WebHosting/BWUsage.aspx?" + query).Text);

			string bandwidth = "siteadmin/services/WebHosting/bandwidth.aspx?" + query;
			site.Get(bandwidth).Post(bandwidth, site.Field("fromDate"), "01/01/2026", site.Field("toDate"), "12/31/2026", site.Button("Submit"), "Submit");
			Assert.Contains("Bandwidth Usage HTTP In: 0 Gb HTTP Out: 0 Gb FTP In: 0 Gb FTP Out: 0 Gb Total Usage: 0 Gb", site.Text);
			web.Engine("admin", "minonex").DeleteSite(new OUKey("whsu1.site.test"), false);
		}

		// The add-site wizard's Web Hosting options: the IP choice a browser posts (the radio button's value)
		// is the one the site's hosting keeps, with the IP address given.
		[Fact]
		public void TheAddSiteWizardKeepsTheHostingsIpChoice()
		{
			const string ADD_ORG = "ispadmin/sites/add_org.aspx";
			Browser isp = SiteWizardTests.SiteAndAdmin(Isp(), "whip1.test", "whip1adm");
			SiteWizardTests.Next(isp, ADD_ORG, "serviceID1", "on");
			// The radio button's value is read from the page rather than assumed.
			string below = System.Text.RegularExpressions.Regex.Match(isp.Page, "IPSelection_1\" type=\"radio\" name=\"[^\"]*\" value=\"([^\"]*)\"").Groups[1].Value;
			SiteWizardTests.Next(isp, ADD_ORG, "IPSelection", below, "ip", "10.0.0.5",
				SiteWizardTests.Component(isp, "Web Server", false), "on");
			Assert.Null(new SiteWizardTests(web).Finished(SiteWizardTests.Step(isp, ADD_ORG, "Finish")).Exception);

			EDictionary config = web.Engine("admin", "minonex").GetSiteInfo(new OUKey("whip1.test")).Services[0].VirtualService.config;
			// Converted so the check holds whatever numeric type the config stores.
			Assert.Equal(1, Convert.ToInt32(config["IPSelection"]));
			// (the address given counts for an IP-based site only, a type the wizard does not offer: the site is
			// name-based, and its hosting's Provision gives it the server's shared address)
			Assert.Equal("127.0.0.1", config["ip"]);
			web.Engine("admin", "minonex").DeleteSite(new OUKey("whip1.test"), true);
		}

		// The add-site wizard with Web Hosting, the web server and FTP: the site's IIS web site and FTP site in the
		// metabase, its administrator's account and disk quota; the site's overview shows them; the name is
		// then taken.
		[Fact]
		public void TheAddSiteWizardMakesASiteWithItsWebAndFtpSites()
		{
			const string ADD_ORG = "ispadmin/sites/add_org.aspx";
			Browser isp = SiteWizardTests.SiteAndAdmin(Isp(), "whw1.test", "whw1adm");
			SiteWizardTests.Next(isp, ADD_ORG, "serviceID1", "on");
			SiteWizardTests.Next(isp, ADD_ORG, SiteWizardTests.Component(isp, "Web Server", false), "on",
				SiteWizardTests.Component(isp, "FTP Server", false), "on");
			Assert.Null(new SiteWizardTests(web).Finished(SiteWizardTests.Step(isp, ADD_ORG, "Finish")).Exception);

			XmlDocument metabase = web.Store("metabase");
			Assert.NotNull(metabase.SelectSingleNode("//key[@class='IIsWebServer'][property[@name='ServerComment']/string='whw1.test']"));
			Assert.NotNull(metabase.SelectSingleNode("//key[@class='IIsFtpServer'][property[@name='ServerComment']/string='whw1.test']"));
			Assert.NotNull(web.Store("accounts").SelectSingleNode("/accounts/user[@name='whw1adm']"));
			Assert.NotNull(web.Store("quotas").SelectSingleNode("/quotas/quota[@user='whw1adm']"));
			Assert.Contains("Web Server Web sites Unlimited 1", isp.Get("ispadmin/sites/overview.aspx?siteName=whw1.test").Text);
			// a second site of that name is refused
			isp.Get(ADD_ORG);
			// Same name, new short name and administrator. The wizard lets it through and the
			// engine's step fails, as the log entry shows.
			SiteWizardTests.Next(isp, ADD_ORG, "displayname", "Site whw1 again", "name", "whw1.test", "shortname", "whw2",
				"contact_email", "c@whw1.test");
			SiteWizardTests.Next(isp, ADD_ORG, "adminname", "Ann", "username", "whw2adm", "password", "pw1", "confirm", "pw1",
				"adminemail", "a@whw1.test");
			SiteWizardTests.Next(isp, ADD_ORG, "serviceID1", "on");
			SiteWizardTests.Next(isp, ADD_ORG, SiteWizardTests.Component(isp, "Web Server", false), "on");
			ActionLogEntryData taken = new SiteWizardTests(web).Finished(SiteWizardTests.Step(isp, ADD_ORG, "Finish"));
			Assert.Contains("Minonex.WVH.DuplicateShortnameException", taken.Exception);
			web.Engine("admin", "minonex").DeleteSite(new OUKey("whw1.test"), true);
			// Deleting the site also takes its FTP site out of the metabase.
			Assert.Null(web.Store("metabase").SelectSingleNode("//key[@class='IIsFtpServer'][property[@name='ServerComment']/string='whw1.test']"));
		}

		// The reseller's bandwidth: this month's traffic by kind from WebHostingService, for the period chosen.
		[Fact]
		public void TheIspSeesItsBandwidthForThePeriodItChooses()
		{
			ServiceKey key = new ServiceKey();
			key.Name = "WebHosting";
			int sid = web.Engine("admin", "minonex").GetServiceInfo(key).ServiceID.ID;
			Browser isp = Isp().Get("ispadmin/services/WebHosting/ResBWUsage.aspx?sid=" + sid);
			Assert.Contains("Current Bandwidth Usage Bandwidth used: 0 Bytes Usage by Service Web traffic 0% FTP traffic 0% Bandwidth Usage History", isp.Text);
			Assert.Contains("<option selected=\"selected\" value=\"billingcycle\">", isp.Page);
			Assert.Contains("common/widgets/BarChartPage.aspx?width=600&amp;height=400", isp.Page);

			string selection = System.Text.RegularExpressions.Regex.Match(isp.Page, "<select name=\"([^\"]*)\"").Groups[1].Value;
			// Posting the list's own name as the event target does what its automatic postback
			// does when the choice changes.
			isp.Post("ispadmin/services/WebHosting/ResBWUsage.aspx?sid=" + sid, "__EVENTTARGET", selection, selection, "day");
			Assert.Contains("<option selected=\"selected\" value=\"day\">", isp.Page);
			Assert.Contains("Bandwidth used: 0 Bytes", isp.Text);
		}
	}
}
