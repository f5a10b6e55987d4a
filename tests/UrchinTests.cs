using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.PEConnection;
using Minonex.Remoting.Urchin;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.WVH.ServicePlugin;
using UrchinBackEnd = Minonex.Services.Urchin.backend.PE.UrchinVirtualServiceComponent;
using W3svcVirtualServiceComponent = Minonex.Services.w3svc.Backend.W3svcVirtualServiceComponent;
using Xunit;

namespace Minonex.Tests
{
	// The Urchin plug-in: its back end wired as the engine wires it (w3svc's log exports, the site's
	// home and main administrator), and UrchinBackendServer, which keeps a site's Urchin profile, log sources and
	// user through Urchin's uconf-driver, from the Urchin install the start command seeds (its stand-in, keeping
	// Urchin's tables in the stand-ins' store).
	public class UrchinTests
	{
		// What the WebHosting plug-in and the engine's configuration manager export to the Urchin back end.
		public class SiteOwner
		{
			/// <summary>
			/// These fixed values are what the assertions expect. The password "secret" ends up as
			/// the user's cu_password.
			/// </summary>
			[Export]
			public string homedir
			{
				get { return @"D:\Sites\web.urchin.test"; }
			}

			[Export]
			public UserData GetMainAdminData(OUKey ouid)
			{
				UserData admin = new UserData();
				admin.UserName = "adm-urchin";
				admin.Password = "secret";
				return admin;
			}
		}

		// The Urchin back end of the site "<name>.urchin.test", its administrator "adm-<name>", its web site IIS's
		// W3SVC7 logging in NCSA's format.
		static UrchinBackEnd Site(string name)
		{
			// w3svc and both exporters must be in the wiring before the back end is created. Wire
			// must then report nothing for it.
			PluginWiring wiring = new PluginWiring();
			VirtualServiceComponentData web = new VirtualServiceComponentData();
			web.ComponentName = "w3svc";
			web.ServerName = "localhost";
			web.config = new EDictionary();
			// Index 7 gives the log folder W3SVC7 under IISLogDir, and the NCSA type gives the
			// prefix nc: ...\LogFiles\W3SVC7\nc*.log.
			web.config["Index"] = 7;
			web.config["IISLogDir"] = @"D:\Sites\web.urchin.test\LogFiles";
			web.config["LogType"] = "NCSA Common Log File Format";
			web.config["SubDomainList"] = "";
			wiring.Create("w3svc", typeof(W3svcVirtualServiceComponent), web, null, new SiteData());
			SiteOwner owner = new SiteOwner();
			wiring.AddExporter("WebHosting", owner);
			wiring.AddExporter("ConfigManager", owner);
			SiteData site = new SiteData();
			site.Name = name + ".urchin.test";
			site.AdminUserName = "adm-" + name;
			site.ContactName = "Ann Urchin";
			site.OUID = new OUKey(42);
			VirtualServiceComponentData data = new VirtualServiceComponentData();
			data.ComponentName = "urchin";
			data.ServerName = "localhost";
			data.SiteName = site.Name;
			data.OUID = site.OUID;
			data.config = new EDictionary();
			UrchinBackEnd urchin = (UrchinBackEnd) wiring.Create("urchin", typeof(UrchinBackEnd), data, null, site);
			Assert.Empty(wiring.Wire(urchin));
			return urchin;
		}

		// Urchin's record of a table by its name, or null.
		static XmlElement Record(string table, string name)
		{
			// The name is spliced into the XPath literal, so it must not contain an apostrophe.
			return (XmlElement) WebFixture.ReadStore(null, "urchin").SelectSingleNode("/urchin/" + table + "[@name='" + name + "']");
		}

		// Provision adds the site to Urchin from w3svc's exports: its log source (its log folder W3SVC<index>, files
		// of the log type), its profile reading it and its user; removing Urchin from the site deletes them.
		[Fact]
		public void ASiteIsAddedToUrchinAndRemoved()
		{
			UrchinBackEnd urchin = Site("on");
			urchin.Provision();
			Assert.Equal(@"D:\Sites\web.urchin.test\LogFiles\W3SVC7\nc*.log", Record("logfile", "on.urchin.test").GetAttribute("cs_logpath"));
			Assert.Equal("ncsa", Record("logfile", "on.urchin.test").GetAttribute("cs_logformat"));
			Assert.Equal("on.urchin.test", Record("profile", "on.urchin.test").GetAttribute("cr_logfile_list"));
			Assert.Equal("adm-on", Record("profile", "on.urchin.test").GetAttribute("cr_user_list"));
			Assert.Equal("secret", Record("user", "adm-on").GetAttribute("cu_password"));
			// a second Provision of the site is refused by Urchin: its log source is there
			Assert.Contains("exists already", Assert.Throws<UrchinProvisionException>(() => urchin.Provision()).InnerException.InnerException.Message);

			// Destroy must remove all three records Provision made, the user included.
			urchin.Destroy();
			Assert.Null(Record("logfile", "on.urchin.test"));
			Assert.Null(Record("profile", "on.urchin.test"));
			Assert.Null(Record("user", "adm-on"));
		}

		// The site's Urchin account as the report page reads it: the site's administrator (on an appliance), the
		// main administrator's password, and the site on the port of Urchin's report server from its settings.
		[Fact]
		public void TheReportAccountIsTheSitesAdministratorOnUrchinsPort()
		{
			UrchinBackEnd urchin = Site("rep");
			Assert.Equal("adm-rep", urchin.GetUrchinUser()["user"]);
			Assert.Equal("secret", urchin.GetUrchinPassword()["user"]);
			object url = urchin.GetUrchinUrl()["url"];
			// The port is read from the seeded settings record, so the expected URL follows
			// whatever port the install gave.
			Assert.Equal("rep.urchin.test:" + Record("settings", "urchin").GetAttribute("cs_webport"), url);
			// suspending a site that Urchin does not know fails at Urchin: no such user
			Assert.Contains("action=delete table=user name=\"adm-rep\": uconf-driver: no user record adm-rep", Assert.Throws<Exception>(() => urchin.Stop()).Message);
		}

		// The server's names and paths: a subdomain's logs lie under LogFiles in the site's home, read by the
		// file prefix of the IIS log type; a log type Urchin does not read is refused before the tool is run.
		[Fact]
		public void TheServerReadsSubdomainLogsFromTheSitesHomeByLogType()
		{
			// The folder is the home plus LogFiles\W3SVC<index>: D:\Sites\a.test with 12 gives
			// D:\Sites\a.test\LogFiles\W3SVC12.
			Assert.Equal(@"D:\Sites\a.test\LogFiles\W3SVC12", UrchinBackendServer.SubDomainLogDir(@"D:\Sites\a.test", 12));
			// The IIS log type picks the file prefix: Microsoft IIS gives in*.log, W3C Extended
			// ex*.log, NCSA nc*.log.
			Assert.Equal(@"D:\L\W3SVC12\in*.log", UrchinBackendServer.LogFiles(@"D:\L\W3SVC12", "Microsoft IIS Log File Format"));
			UrchinBackendServer server = new UrchinBackendServer();
			Assert.Throws<ArgumentException>(() => server.AddSubDomainLogs(12, "a.test", "adm", "pw", "Ann", @"D:\Sites\a.test", "ODBC Logging"));
			server.AddSubDomainLogs(12, "a.test", "adm", "pw", "Ann", @"D:\Sites\a.test", "W3C Extended Log File Format");
			Assert.Equal(@"D:\Sites\a.test\LogFiles\W3SVC12\ex*.log", Record("logfile", "W3SVC12").GetAttribute("cs_logpath"));
			// A subdomain's log source is named W3SVC<index> and its profile <site>-W3SVC<index>,
			// so several subdomains of one site get distinct records.
			Assert.Equal("W3SVC12", Record("profile", "a.test-W3SVC12").GetAttribute("cr_logfile_list"));
			// a subdomain's log source is renamed by its index, the site's by its name
			server.UpdateLogFileName(12, null, @"D:\L\W3SVC12", "Microsoft IIS Log File Format", true);
			Assert.Equal("iis", Record("logfile", "W3SVC12").GetAttribute("cs_logformat"));
			server.DeleteSubDomainLogs(12, "a.test", @"D:\Sites\a.test");
			Assert.Null(Record("logfile", "W3SVC12"));
			// DeleteOrganization reports a failure as an UrchinError (code 1 and the tool's
			// message) instead of throwing. Here the site's profile was never made.
			UrchinError removed = server.DeleteOrganization("a.test", "adm", @"D:\Sites\a.test");
			Assert.Equal(1, removed.ErrorCode);
			Assert.StartsWith("uconf-driver action=delete table=profile name=\"a.test\": uconf-driver: no profile record a.test", removed.ErrorMessage);
		}
	}
}

namespace Minonex.Tests
{
	// Urchin's jobs from README's start: the default catalogue names its three classes, so a site with Web
	// Hosting, the web server and Urchin is added to Urchin (uconf-driver's stand-in keeps its tables in the
	// stand-ins' store), and the site admin's report page reaches the back end.
	[Collection("Web")]
	public class UrchinPagesTests
	{
		private WebFixture web;

		public UrchinPagesTests(WebFixture web)
		{
			this.web = web;
		}

		// Urchin's record of a table by its name, or null.
		XmlElement Record(string table, string name)
		{
			// Same lookup as UrchinTests.Record, read through the running web host's store. The
			// name must not contain an apostrophe.
			return (XmlElement) web.Store("urchin").SelectSingleNode("/urchin/" + table + "[@name='" + name + "']");
		}

		// A site added with Urchin has its log source (the IIS site's W3C logs), its profile and its user; the site
		// admin's report page opens Urchin's report server on its port.
		[Fact]
		public void ASiteWithUrchinHasItsProfileLogsAndUserAndItsReportPage()
		{
			int vscid = FrontPagePagesTests.AddSite(web, "urchinrep.urchin.test", "urchinrep", "urchin").ID;
			// The W3SVC index is whatever IIS site the engine picked, hence the pattern. The ex
			// prefix follows from the W3C log type.
			Assert.Matches(@"\\Domains\\urchinrep\.urchin\.test\\ROOT\\LogFiles\\W3SVC\d+\\ex\*\.log$", Record("logfile", "urchinrep.urchin.test").GetAttribute("cs_logpath"));
			Assert.Equal("w3c", Record("logfile", "urchinrep.urchin.test").GetAttribute("cs_logformat"));
			Assert.Equal("urchinrep.urchin.test", Record("profile", "urchinrep.urchin.test").GetAttribute("cr_logfile_list"));
			Assert.Equal("adm-urchinrep", Record("profile", "urchinrep.urchin.test").GetAttribute("cr_user_list"));
			Assert.NotNull(Record("user", "adm-urchinrep"));

			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-urchinrep&password=pw");
			string page = admin.Get("siteadmin/services/Urchin/Reports.aspx?vscid=" + vscid).Text;
			Assert.Equal(200, admin.Status);
			Assert.Contains("Log in to Urchin as<b>\"adm-urchinrep\" </b>with the password of your control panel account.", admin.Page);
			Assert.Contains("The Urchin reports of your site: http://urchinrep.urchin.test:" + Record("settings", "urchin").GetAttribute("cs_webport"), page);
			// The fixed site name is deleted at the end so it can be added again on the next run.
			// Its profile goes with it.
			web.Engine("admin", "minonex").DeleteSite(new OUKey("urchinrep.urchin.test"), true);
			Assert.Null(Record("profile", "urchinrep.urchin.test"));
		}

		// The site's Urchin user is removed while the site is suspended and added again when it is resumed.
		[Fact]
		public void TheSitesUserLeavesUrchinWhileTheSiteIsSuspended()
		{
			FrontPagePagesTests.AddSite(web, "urchinsus.urchin.test", "urchinsus", "urchin");
			ProvEngineConn isp = web.Engine("admin", "minonex");
			// Suspension is checked through the user record alone.
			isp.SuspendSiteServices(new OUKey("urchinsus.urchin.test"));
			Assert.Null(Record("user", "adm-urchinsus"));
			isp.ResumeSiteServices(new OUKey("urchinsus.urchin.test"));
			Assert.NotNull(Record("user", "adm-urchinsus"));
			isp.DeleteSite(new OUKey("urchinsus.urchin.test"), true);
		}

		// Removing Urchin from a site deletes its profile, log source and user; the site stays.
		[Fact]
		public void RemovingUrchinFromASite()
		{
			FrontPagePagesTests.AddSite(web, "urchinoff.urchin.test", "urchinoff", "urchin");
			FrontPagePagesTests.Remove(web, "urchinoff.urchin.test", "urchin");
			ProvEngineConn isp = web.Engine("admin", "minonex");
			Assert.Null(Record("logfile", "urchinoff.urchin.test"));
			Assert.Null(Record("profile", "urchinoff.urchin.test"));
			Assert.Null(Record("user", "adm-urchinoff"));
			// The site itself stays: its first service still lists two components.
			Assert.Equal(2, isp.GetSiteInfo(new OUKey("urchinoff.urchin.test")).Services[0].VirtualServiceComponents.Length);
			isp.DeleteSite(new OUKey("urchinoff.urchin.test"), true);
		}

		// The ISP's usage collection on a server with a FrontPage site and an Urchin site asks each of their
		// plug-ins for the sites' figures.
		[Fact]
		public void TheUsageCollectionAsksFrontPageAndUrchin()
		{
			FrontPagePagesTests.AddSite(web, "urchinuse.urchin.test", "urchinuse", "urchin");
			FrontPagePagesTests.AddSite(web, "fpuse.fp.test", "fpuse", "frontpage");
			// The metering page redirects to a status page, which must read Completed before the
			// engine's steps are checked.
			Browser isp = web.Isp().Get("ispadmin/usage/start_metering.aspx");
			Assert.Contains("CollectUsage Status: Completed", ReportScreensTests.Status(isp, isp.Location).Text);
			ProvEngineConn admin = web.Engine("admin", "minonex");
			foreach (string step in new string[] { "GetUsageAndAllocations urchin for urchinuse.urchin.test", "GetUsageAndAllocations frontpage for fpuse.fp.test" })
				Assert.Null(EngineFixture.Step(admin, step).Exception);
			admin.DeleteSite(new OUKey("urchinuse.urchin.test"), true);
			admin.DeleteSite(new OUKey("fpuse.fp.test"), true);
		}
	}
}
