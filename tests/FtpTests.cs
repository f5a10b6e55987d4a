using System;
using System.Collections;
using System.IO;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.Services.msftpsvc;
using Minonex.Services.msftpsvc.Backend;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.WVH.ServicePlugin;
using SyteFen;
using Xunit;

namespace Minonex.Tests
{
	// The FTP plug-in's back end: the site's and the user's plug-ins as the engine's framework
	// creates and wires them, with the site's hosting (WebHosting's exports) given by the test. Their own
	// rules come first; the real work is the IIS FTP metabase and Windows accounts and ACLs, reached through
	// msftpBackendServer, where each call fails with the platform's error.
	public class FtpBackendTests
	{
		// The users the engine lists for the site.
		static VirtualServiceComponentUserData[] s_Users = new VirtualServiceComponentUserData[0];

		// What WebHosting's virtual service exports to the site's components, and the engine's user list.
		public class Hosting
		{
			public string Home;
			public bool IpBased;

			[Export]
			public string homedir { get { return Home; } }

			[Export]
			public bool IsIpbased { get { return IpBased; } }

			[Export]
			public string ip { get { return "127.0.0.1"; } }

			[Export]
			public bool GlobalChangeIPNotification { get { return false; } }

			[Export]
			public VirtualServiceComponentUserData[] ListGlobalVirtualServiceComponentUserData(SearchObject search, ServiceComponentKey component)
			{
				return s_Users;
			}
		}

		static msftpVirtualServiceComponent FtpSite(EDictionary config, bool ipBased)
		{
			PluginWiring wiring = new PluginWiring();
			Hosting hosting = new Hosting();
			hosting.Home = Path.Combine(Path.GetTempPath(), "ftp.site.test");
			hosting.IpBased = ipBased;
			wiring.AddExporter("WebHosting", hosting);
			wiring.AddExporter("ConfigManager", hosting);
			VirtualServiceComponentData data = new VirtualServiceComponentData();
			data.ComponentName = "msftpsvc";
			data.ServerName = "localhost";
			data.OUID = new OUKey(21);
			data.config = config;
			SiteData site = new SiteData();
			site.Name = "ftp.site.test";
			site.ShortName = "ftp";
			site.OUID = new OUKey(21);
			site.AdminUserName = "adm-ftp";
			msftpVirtualServiceComponent ftp = (msftpVirtualServiceComponent) wiring.Create("msftpsvc", typeof(msftpVirtualServiceComponent), data, null, site);
			wiring.Wire(ftp);
			return ftp;
		}

		// A site's FTP is provisioned on the server as the site's anonymous Windows account, a new IIS FTP site and
		// its folders; the port of the default FTP site (21) is only for an IP-based site.
		[Fact]
		public void ProvisionRefusesPort21ForANameBasedSiteAndElseFailsAtTheSitesWindowsGroup()
		{
			EDictionary config = new EDictionary();
			config["FtpPort"] = 21;
			Assert.Throws<FTPOrgProvisionInvalidPortException>(() => FtpSite(config, false).Provision());

			config["FtpPort"] = 0;
			FTPOrgProvisionException failed = Assert.Throws<FTPOrgProvisionException>(() => FtpSite(config, false).Provision());
			Assert.Equal("Unable to create anonymous user for the ftp site", failed.ExcDetails.Args[0]);
			Assert.Equal("uploaders#21", config["UploaderGrpName"]);
			// (the account is made, then joining the site's Allusers@ group fails: no site was added; it is taken
			// away, so that the site the engine numbers 21 can have it)
			new MinonexServiceBackend().DeleteUser("F#21");
		}

		// A virtual directory's content folder, made or changed, must lie inside the site's folder and its name have
		// at most 255 characters; the list, a directory's path and the log schedule are read and written in the IIS
		// metabase, where the site's FTP site (903: no site of the run has that number) is not made: each fails as IIS fails a missing key.
		[Fact]
		public void AVirtualDirectoryOutsideTheSiteIsRefusedAndTheJobsOfAMissingFtpSiteFail()
		{
			EDictionary config = new EDictionary();
			config["Index"] = 903;
			msftpVirtualServiceComponent ftp = FtpSite(config, true);
			Exception outside = Assert.Throws<ArgumentException>(() => ftp.CreateVirtualDirectory(VirtualDir("pub", "../../etc")));
			Assert.Contains("within the site folder", outside.Message);
			Hashtable longName = new Hashtable();
			longName["Name"] = new string('d', 256);
			Assert.Contains("255 characters", Assert.Throws<Exception>(() => new msftpBackendServer().CreateVirtualDirectory(longName)).Message);

			Missing(() => ftp.ListVirtualDirectory(""));
			Missing(() => ftp.GetVirtualDirectoryPath("", "pub"));
			Missing(() => ftp.GetLogSchedule(903));
			Assert.Throws<ArgumentException>(() => ftp.SetVirtualDirectoryPath(VirtualDir("/pub", "../../etc")));
			Missing(() => ftp.SetLogSchedule(903, 1, 20));
		}

		// A change of the site's FTP settings: port 21 is refused for a name-based site, an empty port keeps the
		// old one, and the changes go on to the FTP site in the metabase.
		[Fact]
		public void ASettingsChangeKeepsAnEmptyPortAndFailsAtTheMissingFtpSite()
		{
			EDictionary config = new EDictionary();
			config["Index"] = 903;
			config["FtpPort"] = 21;
			System.Reflection.MethodInfo update = typeof(msftpVirtualServiceComponent).GetMethod("UpdateItems",
				System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null,
				new Type[] { typeof(string[]), typeof(IPluginConfig) }, null);
			EDictionary old = new EDictionary();
			old["FtpPort"] = 10003;
			IPluginConfig oldConfig = (IPluginConfig) old.GetMapper(typeof(MSFTPVSCConfig));
			msftpVirtualServiceComponent ftp = FtpSite(config, false);
			Exception refused = Assert.Throws<System.Reflection.TargetInvocationException>(() =>
				update.Invoke(ftp, new object[] { new string[] { "FtpPort" }, oldConfig })).InnerException;
			Assert.IsType<FTPOrgProvisionInvalidPortException>(refused);

			config["FtpPort"] = 0;
			config["Timeout"] = 60;
			Exception failed = Assert.Throws<System.Reflection.TargetInvocationException>(() =>
				update.Invoke(ftp, new object[] { new string[] { "FtpPort", "Timeout" }, oldConfig })).InnerException;
			Assert.StartsWith("The system cannot find the path specified. (IIS://localhost/msftpsvc/903)", (string) ((FTPOrgUpdateException) failed).ExcDetails.Args[0]);
			Assert.Equal(10003, config["FtpPort"]);
		}

		// The metabase's refusal of a key that is not there.
		static void Missing(Action call)
		{
			System.Runtime.InteropServices.COMException failed = Assert.ThrowsAny<System.Runtime.InteropServices.COMException>(call);
			Assert.Equal(unchecked((int) 0x80070003), failed.ErrorCode);
		}

		// The site's users' disk usage: each FTP user's home directory, in bytes.
		[Fact]
		public void TheUsersDiskUsageIsWhatTheirHomesHold()
		{
			string home = Path.Combine(Path.GetTempPath(), "ftp-user-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(home, "docs"));
			File.WriteAllBytes(Path.Combine(home, "a.txt"), new byte[300]);
			File.WriteAllBytes(Path.Combine(home, "docs/b.txt"), new byte[700]);
			try
			{
				VirtualServiceComponentUserData user = new VirtualServiceComponentUserData();
				user.UserName = "ann";
				user.config = new EDictionary();
				user.config["homedir"] = home;
				s_Users = new VirtualServiceComponentUserData[] { user };
				EDictionary usage = FtpSite(new EDictionary(), true).GetUserDiskUsage();
				Assert.Equal(1, usage.Count);
				Assert.Equal(1000L, usage["ann"]);
			}
			finally
			{
				s_Users = new VirtualServiceComponentUserData[0];
				Directory.Delete(home, true);
			}
		}

		// The FTP site's folders: its anonymous account may read ftproot (that folder only) and pass through
		// Users\Public and the folders that come below it; its uploaders' group has full control of wwwroot and
		// what it holds. (The accounts are Windows accounts, made through the server's agent; without Mono's path
		// mapping in this process, each Windows path the server joins is one folder's name.)
		[Fact]
		public void TheSitesFoldersAreOpenedToItsAnonymousAccountAndItsUploaders()
		{
			string id = Guid.NewGuid().ToString("N").Substring(0, 8);
			MinonexServiceBackend agent = new MinonexServiceBackend();
			agent.CreateUser("anon-" + id, "Pw-" + id, "", 0x10200);
			agent.CreateGroup("uploaders#" + id, "");
			string root = Path.Combine(Path.GetTempPath(), "ftp-acl-" + id);
			string site = Path.Combine(root, "site");
			foreach (string folder in new string[] { @"\Inetpub\ftproot", @"\Users\Public", @"\Inetpub\wwwroot" })
				Directory.CreateDirectory(site + folder);
			File.WriteAllText(Path.Combine(site + @"\Inetpub\wwwroot", "index.html"), "");
			try
			{
				new msftpBackendServer().SetSitePermissions(site, "anon-" + id, "uploaders#" + id);
				Directory.CreateDirectory(Path.Combine(site + @"\Users\Public", "docs"));

				FSPermissions acl = new FSPermissions();
				PermissionsInfo ftproot = Assert.Single(acl.GetFSPermissions(site + @"\Inetpub\ftproot"));
				Assert.Equal("anon-" + id, ftproot.trusteename);
				Assert.Equal(SyteFen.AccessMask.Read | SyteFen.AccessMask.Execute, ftproot.accessmask);
				Assert.Equal(InheritanceFlags.Thisfolderonly, ftproot.inheritanceflags);
				PermissionsInfo docs = Assert.Single(acl.GetFSPermissions(Path.Combine(site + @"\Users\Public", "docs")));
				Assert.Equal("anon-" + id, docs.trusteename);
				Assert.True(docs.isinherited);
				Assert.Equal((uint) Microsoft.Win32.Security.FileAccessType.FILE_TRAVERSE, (uint) docs.accesstype);
				PermissionsInfo upload = Assert.Single(acl.GetFSPermissions(Path.Combine(site + @"\Inetpub\wwwroot", "index.html")));
				Assert.Equal("uploaders#" + id, upload.trusteename);
				Assert.Equal(SyteFen.AccessMask.FullControl, upload.accessmask);
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}

		// A user's FTP is a virtual directory of the site's FTP site, made in the metabase; the site's user
		// count only grows when it is made.
		[Fact]
		public void AUsersProvisionFailsAtTheMetabaseAndTheSiteCountsNoUser()
		{
			EDictionary siteConfig = new EDictionary();
			siteConfig["Index"] = 903;
			siteConfig["CurrentUsersCount"] = 0L;
			msftpVirtualServiceComponent ftp = FtpSite(siteConfig, true);
			PluginWiring wiring = new PluginWiring();
			Hosting hosting = new Hosting();
			hosting.Home = Path.Combine(Path.GetTempPath(), "ftp.site.test");
			wiring.AddExporter("WebHosting", hosting);
			VirtualServiceComponentUserData data = new VirtualServiceComponentUserData();
			data.ComponentName = "msftpsvc";
			data.ServerName = "localhost";
			data.SiteName = "ftp.site.test";
			data.config = new EDictionary();
			UserData user = new UserData();
			user.UserName = "ann";
			object ftpUser = wiring.Create("msftpsvc", typeof(msftpVirtualServiceComponent).Assembly.GetType("Minonex.Services.msftpsvc.Backend.msftpVirtualServiceComponentUser"),
				data, ftp, null, null, user);
			wiring.Wire(ftpUser);
			FtpUserProvisionException failed = Assert.Throws<FtpUserProvisionException>(() => ((VirtualServiceComponentUser) ftpUser).Provision());
			Assert.Equal("ann", failed.ExcDetails.Args[1]);
			Assert.Equal(0L, Convert.ToInt64(siteConfig["CurrentUsersCount"]));
		}

		static EDictionary VirtualDir(string name, string homedir)
		{
			VirtualDirectoryInfo info = new VirtualDirectoryInfo();
			info.ParentPath = "";
			info.Name = name;
			info.HomeDir = homedir;
			info.IISPermRead = true;
			return new EDictionary(info.ToHashtable());
		}
	}
}

namespace Minonex.Tests
{
	// FTP on a site, from README's start (the default catalogue): the site's FTP plug-in provisions it.
	[Collection("Web")]
	public class FtpProvisionTests
	{
		private WebFixture web;

		public FtpProvisionTests(WebFixture web)
		{
			this.web = web;
		}

		// Adding a site with Web Hosting, the web server and FTP makes its FTP site in the metabase, run as the
		// site's anonymous Windows account, and its uploaders' group.
		[Fact]
		public void EnablingFtpOnASiteMakesItsFtpSiteAndItsAccounts()
		{
			web.Engine("admin", "minonex").AddSite(EngineFixture.Site("ftp1.site.test", "WebHosting", "w3svc", "msftpsvc"), EngineFixture.Admin("ftp1"));

			System.Xml.XmlElement site = (System.Xml.XmlElement) web.Store("metabase").SelectSingleNode(
				"//key[@class='IIsFtpServer'][property[@name='ServerComment']/string='ftp1.site.test']");
			Assert.NotNull(site);
			string anonymous = site.SelectSingleNode("property[@name='AnonymousUserName']/string").InnerText;
			System.Xml.XmlDocument accounts = web.Store("accounts");
			Assert.NotNull(accounts.SelectSingleNode("/accounts/user[@name='" + anonymous + "']"));
			Assert.NotNull(accounts.SelectSingleNode("/accounts/group[@name='uploaders#" + anonymous.Substring(2) + "']"));
			web.Engine("admin", "minonex").DeleteSite(new OUKey("ftp1.site.test"), false);
			Assert.Null(web.Store("accounts").SelectSingleNode("/accounts/user[@name='" + anonymous + "']"));
		}
	}
}

namespace Minonex.Tests
{
	// The FTP pages of a site's administrator, from sign-in, on a site with the FTP component, which the
	// default catalogue's FTP plug-in provisions.
	[Collection("Web")]
	public class FtpPagesTests
	{
		private WebFixture web;

		public FtpPagesTests(WebFixture web)
		{
			this.web = web;
		}

		// A site with WebHosting's FTP component, its administrator signed in; query: the component's keys.
		Browser FtpSite(string name, out string query)
		{
			VirtualServiceComponentData ftp = new VirtualServiceComponentData();
			ftp.ComponentName = "msftpsvc";
			ftp.config = new EDictionary();
			ftp.config["Timeout"] = 600;
			ftp.config["SiteLogs"] = true;
			ftp.config["LogType"] = "Microsoft IIS Log File Format";
			ftp.config["IISPermRead"] = true;
			ftp.config["IISPermWrite"] = false;
			ftp.config["MessageWelcome"] = "Hello";
			ftp.config["MessageExit"] = "Bye";
			ftp.config["MessageMaxClients"] = "Full";
			query = "vscid=" + web.AddSite(name + ".ftp.test", name, ftp).ID;
			return new Browser(web.Base).Get("login/testlogin.aspx?user=adm-" + name + "&password=pw");
		}

		// The site's FTP settings as its configuration holds them, on the overview and in the edit form (which,
		// in its edit mode, MSFTPForm shows without buttons).
		[Fact]
		public void TheSitesFtpSettingsAreShownOnTheOverviewAndInTheEditForm()
		{
			string query;
			Browser admin = FtpSite("fcfg", out query);
			string overview = admin.Get("siteadmin/services/msftpsvc/overview.aspx?" + query).Text;
			Assert.Contains("FTP Overview", overview);
			Assert.Contains("Connection Timeout (seconds): 600", overview);
			Assert.Contains("Log Format: Microsoft IIS Log File Format", overview);
			Assert.Contains("Login Message: Hello", overview);

			admin.Get("siteadmin/services/msftpsvc/edit.aspx?" + query);
			Assert.Contains("Edit FTP Settings", admin.Text);
			Assert.Contains("value=\"600\" name=\"" + admin.Field("ConnectionTimeout") + "\"", admin.Page);
			Assert.Contains("<option selected=\"selected\" value=\"Microsoft IIS Log File Format\"", admin.Page);
			Remove("fcfg");
		}

		[Fact]
		public void TheVirtualDirectoryListAndAPathOutsideTheSiteRefused()
		{
			string query;
			Browser admin = FtpSite("fvd", out query);
			admin.Get("siteadmin/services/msftpsvc/ListVirtualDir.aspx?" + query);
			Assert.Contains("Add Virtual Directory Edit Remove Name Content Directory", admin.Text);

			string create = "siteadmin/services/msftpsvc/CreateVirtualDir.aspx?dir=&" + query;
			admin.Get(create);
			Assert.Contains("The virtual directory is added under the FTP site's root", admin.Text);
			admin.Post(create, admin.Field("Name"), "pub", admin.Field("HomeDir"), "../../etc", admin.Field("IISPermRead"), "on",
				admin.Button("Add"), "Add");
			Assert.Null(admin.Location);
			Assert.Contains("Failed to add the virtual directory", admin.Text);
			Assert.Contains("Virtual directory path must be within the site folder", admin.Text);
			Remove("fvd");
		}

		[Fact]
		public void TheLogPagesAndTheUsersDiskUsage()
		{
			string query;
			Browser admin = FtpSite("flog", out query);
			string logs = admin.Get("siteadmin/services/msftpsvc/viewlogs.aspx?" + query).Text;
			Assert.Contains("To view the FTP log files", logs);
			admin.Get("siteadmin/services/msftpsvc/managelogs.aspx?" + query);
			Assert.Contains("Log Schedule Start a New Log File: Hourly Daily Weekly Monthly", admin.Text);
			Assert.Contains("checked=\"checked\"", admin.Page);
			// the users' disk usage, from the site's FTP menu
			string usage = System.Text.RegularExpressions.Regex.Match(admin.Get("siteadmin/shortcuts.aspx").Page,
				"href=\"([^\"]*/msftpsvc/listUserDiskUsage.aspx[^\"]*)\"").Groups[1].Value;
			admin.Get(System.Web.HttpUtility.HtmlDecode(usage));
			Assert.Contains("User Name Disk Usage", admin.Text);
			Remove("flog");
		}

		/// <summary>A user of the site to add, password "pw", with FTP (its log kept, reading but not writing).</summary>
		static UserInfo FtpUser(string name)
		{
			UserInfo info = EngineFixture.User(name, "WebHosting", "msftpsvc");
			EDictionary ftp = info.Services[0].Components[0].config;
			ftp["UserLog"] = true;
			ftp["IISPermRead"] = true;
			ftp["IISPermWrite"] = false;
			return info;
		}

		// A user of the site with FTP: the user's overview and edit form (without buttons in its edit mode, as
		// the site's) show the user's settings, the log page its link to the file manager.
		[Fact]
		public void AUsersFtpOverviewEditAndLogs()
		{
			string query;
			FtpSite("fusr", out query);
			UserInfo info = FtpUser("fusr-ann");
			info.Services[0].Components[0].config["URL"] = "ftp://fusr.ftp.test";
			info.Services[0].Components[0].config["port"] = 10021;
			IProvEngineConn site = web.Engine("adm-fusr", "pw");
			site.AddUser(info);
			SearchObject search = new SearchObject();
			search.AddComparison("UserName", "fusr-ann");
			UserInfo added = site.GetUserInfoList(search, true).users[0];
			string user = "vscuid=" + added.Services[0].Components[0].VirtualServiceComponentUserID.ID + "&" + query;

			Browser ann = new Browser(web.Base).Get("login/testlogin.aspx?user=fusr-ann&password=pw");
			ann.Get("useradmin/services/msftpsvc/overview.aspx?" + user);
			Assert.Contains("FTP Overview Settings Log Access:", ann.Text);
			Assert.Contains("src=\"/admin/images/check.gif\"", ann.Page);
			ann.Get("useradmin/services/msftpsvc/edit.aspx?" + user);
			Assert.Contains("Edit FTP Settings FTP Account", ann.Text);
			Assert.Contains("value=\"" + added.Services[0].Components[0].config["port"] + "\" name=\"" + ann.Field("port") + "\"", ann.Page);
			Assert.Contains("href=\"/FMWeb/\">View Log", ann.Get("useradmin/services/msftpsvc/viewlogs.aspx?" + user).Page);
			Remove("fusr");
		}

		// A user of the site given FTP: the user's Windows account, home under the site's Users folder and the FTP
		// site's virtual directory for the user; the user's password changed from the site's user pages is the
		// account's; deleting the user removes the account and the directory.
		[Fact]
		public void AUsersAccountHomeAndFtpDirectoryAreMadeAndRemovedWithTheUser()
		{
			string query;
			Browser admin = FtpSite("fu2", out query);
			UserInfo info = FtpUser("fu2-bob");
			IProvEngineConn site = web.Engine("adm-fu2", "pw");
			site.AddUser(info);
			string directory = "//key[@class='IIsFtpServer'][property[@name='ServerComment']/string='fu2.ftp.test']/key[@name='ROOT']/key[@name='fu2-bob']";
			Assert.NotNull(web.Store("metabase").SelectSingleNode(directory));
			Assert.True(Directory.Exists(Path.Combine(ProgramTests.Wvh, "sitedata/Domains/fu2.ftp.test/ROOT/Users/fu2-bob")));
			string account = "/accounts/user[@name='fu2-bob']";
			Assert.NotNull(web.Store("accounts").SelectSingleNode(account));

			string id = site.GetUserInfo(new UserKey("fu2-bob")).User.UserID.ID.ToString();
			string url = "siteadmin/users/change_password.aspx?userid=" + id;
			admin.Get(url).Post(url, admin.Field("password"), "new-pw", admin.Field("confirm"), "new-pw", admin.Button("Save"), "Save");
			Assert.Equal("new-pw", ((System.Xml.XmlElement) web.Store("accounts").SelectSingleNode(account)).GetAttribute("password"));

			site.DeleteUser(new UserKey("fu2-bob"), false);
			Assert.Null(web.Store("accounts").SelectSingleNode(account));
			Assert.Null(web.Store("metabase").SelectSingleNode(directory));
			Remove("fu2");
		}

		// The ISP's FTP pages on this server's FTP component: the bandwidth sampling interval its plug-in keeps,
		// shown on the overview and set on the configure page (zero refused) and on the bandwidth page, which
		// sets it on each server that runs FTP.
		[Fact]
		public void TheIspsFtpOverviewConfigureAndBandwidthSampling()
		{
			Minonex.PEConnection.ProvEngineConn engine = web.Engine("admin", "minonex");
			ServiceKey hosting = new ServiceKey();
			hosting.Name = "WebHosting";
			ServiceInfo service = engine.GetServiceInfo(hosting);
			ServiceComponentKey ftp = null;
			foreach (ServiceComponentData component in service.ServiceComponents)
			{
				if (component.ComponentName == "msftpsvc")
					ftp = component.ServiceComponentID;
			}
			Minonex.ResourceManager.ResourceData server = EngineFixture.Server(engine, "WebHosting");
			string query = "?SelectedResourceID=" + server.id + "&SelectedServiceComponentID=" + ftp.ID;
			Browser isp = web.Isp();
			// (the configure page with no server chosen says so)
			Assert.Contains("Status: The web server is not configured on this server", isp.Get("ispadmin/services/msftpsvc/configureMSFTPSVC.aspx").Text);
			Assert.Contains("Sampling Interval: 3", isp.Get("ispadmin/services/msftpsvc/overviewMSFTPSVC.aspx" + query).Text);
			string configure = "ispadmin/services/msftpsvc/configureMSFTPSVC.aspx" + query;
			isp.Get(configure).Post(configure, isp.Field("ServerSamplingInterval"), "0", isp.Button("Save"), "Save");
			Assert.Contains("Please enter a number", isp.Text);
			isp.Get(configure).Post(configure, isp.Field("ServerSamplingInterval"), "5", isp.Button("Save"), "Save");
			Assert.EndsWith("overviewMSFTPSVC.aspx", isp.Location);
			Assert.Contains("Sampling Interval: 5", isp.Get("ispadmin/services/msftpsvc/overviewMSFTPSVC.aspx" + query).Text);

			string sampling = "ispadmin/services/msftpsvc/bwidthConfigure.aspx?sid=" + service.Service.ServiceID.ID;
			isp.Get(sampling);
			Assert.Contains("Bandwidth Sampling Sampling Interval:", isp.Text);
			isp.Post(sampling, isp.Field("timeInterval"), "0", isp.Button("Save"), "Save");
			Assert.Contains("Please enter a number", isp.Text);
			isp.Post(sampling, isp.Field("timeInterval"), "4", isp.Button("Save"), "Save");
			Assert.EndsWith("bwidthConfigure.aspx?mode=overview&value=4", isp.Location);
			Assert.Equal(4, engine.InvokeSvcMethodOnServer(server, ftp, "GetBWTimeInterval"));
		}

		// Removes the test's site, so that the other tests' paged lists keep their rows.
		void Remove(string name)
		{
			web.Engine("admin", "minonex").DeleteSite(new OUKey(name + ".ftp.test"), true);
		}
	}
}
