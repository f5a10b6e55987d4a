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
	// The Urchin plug-in (issue 17): its back end wired as the engine wires it (w3svc's log exports, the site's
	// home and main administrator), and UrchinBackendServer, which keeps a site's Urchin profile, log sources and
	// user through Urchin's uconf-driver, from the Urchin install the start command seeds (its stand-in, keeping
	// Urchin's tables in the stand-ins' store).
	public class UrchinTests
	{
		// What the WebHosting plug-in and the engine's configuration manager export to the Urchin back end.
		public class SiteOwner
		{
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
			PluginWiring wiring = new PluginWiring();
			VirtualServiceComponentData web = new VirtualServiceComponentData();
			web.ComponentName = "w3svc";
			web.ServerName = "localhost";
			web.config = new EDictionary();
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

			urchin.Destroy();
			Assert.Null(Record("logfile", "on.urchin.test"));
			Assert.Null(Record("profile", "on.urchin.test"));
			Assert.Null(Record("user", "adm-on"));
		}

		// The site's Urchin user is removed while the site is suspended and added again (the profile opened to it)
		// when it is resumed.
		[Fact]
		public void TheSitesUserIsRemovedAndAddedToUrchin()
		{
			UrchinBackEnd urchin = Site("user");
			urchin.Provision();
			try
			{
				urchin.Stop();
				Assert.Null(Record("user", "adm-user"));
				urchin.Start();
				Assert.Equal("Ann Urchin", Record("user", "adm-user").GetAttribute("cu_realname"));
				Assert.Equal("adm-user", Record("profile", "user.urchin.test").GetAttribute("cr_user_list"));
			}
			finally
			{
				urchin.Destroy();
			}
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
			Assert.Equal("rep.urchin.test:" + Record("settings", "urchin").GetAttribute("cs_webport"), url);
			// suspending a site that Urchin does not know fails at Urchin: no such user
			Assert.Contains("action=delete table=user name=\"adm-rep\": uconf-driver: no user record adm-rep", Assert.Throws<Exception>(() => urchin.Stop()).Message);
		}

		// The server's names and paths: a subdomain's logs lie under LogFiles in the site's home, read by the
		// file prefix of the IIS log type; a log type Urchin does not read is refused before the tool is run.
		[Fact]
		public void TheServerReadsSubdomainLogsFromTheSitesHomeByLogType()
		{
			Assert.Equal(@"D:\Sites\a.test\LogFiles\W3SVC12", UrchinBackendServer.SubDomainLogDir(@"D:\Sites\a.test", 12));
			Assert.Equal(@"D:\L\W3SVC12\in*.log", UrchinBackendServer.LogFiles(@"D:\L\W3SVC12", "Microsoft IIS Log File Format"));
			UrchinBackendServer server = new UrchinBackendServer();
			Assert.Throws<ArgumentException>(() => server.AddSubDomainLogs(12, "a.test", "adm", "pw", "Ann", @"D:\Sites\a.test", "ODBC Logging"));
			server.AddSubDomainLogs(12, "a.test", "adm", "pw", "Ann", @"D:\Sites\a.test", "W3C Extended Log File Format");
			Assert.Equal(@"D:\Sites\a.test\LogFiles\W3SVC12\ex*.log", Record("logfile", "W3SVC12").GetAttribute("cs_logpath"));
			Assert.Equal("W3SVC12", Record("profile", "a.test-W3SVC12").GetAttribute("cr_logfile_list"));
			// a subdomain's log source is renamed by its index, the site's by its name
			server.UpdateLogFileName(12, null, @"D:\L\W3SVC12", "Microsoft IIS Log File Format", true);
			Assert.Equal("iis", Record("logfile", "W3SVC12").GetAttribute("cs_logformat"));
			server.DeleteSubDomainLogs(12, "a.test", @"D:\Sites\a.test");
			Assert.Null(Record("logfile", "W3SVC12"));
			UrchinError removed = server.DeleteOrganization("a.test", "adm", @"D:\Sites\a.test");
			Assert.Equal(1, removed.ErrorCode);
			Assert.StartsWith("uconf-driver action=delete table=profile name=\"a.test\": uconf-driver: no profile record a.test", removed.ErrorMessage);
		}
	}
}

namespace Minonex.Tests
{
	// The Urchin report page of a site's administrator, from sign-in, as README's start runs it: the default
	// catalogue names no Urchin back end (its Provision fails on this machine, which would undo the site), so
	// the page opens with the engine's answer in place of the Urchin account.
	[Collection("Web")]
	public class UrchinPagesTests
	{
		private WebFixture web;

		public UrchinPagesTests(WebFixture web)
		{
			this.web = web;
		}

		[Fact]
		public void TheReportPageOpensForASiteWithUrchin()
		{
			VirtualServiceComponentData urchin = new VirtualServiceComponentData();
			urchin.ComponentName = "urchin";
			int vscid = web.AddSite("rep.urchin.test", "urchinrep", urchin).ID;

			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-urchinrep&password=pw");
			string page = admin.Get("siteadmin/services/Urchin/Reports.aspx?vscid=" + vscid).Text;
			Assert.Equal(200, admin.Status);
			Assert.Contains("The Urchin reports are not available", page);
			Assert.Contains("The Urchin account of your site could not be read: The plug-in for urchin is not installed", page);
		}
	}
}

namespace Minonex.Tests
{
	// The engine stand-in with a copy of the catalogue that names the Urchin back end (UrchinServiceComponent,
	// ...Instance, UrchinVirtualServiceComponent), over a registry of its own seeded as README's start seeds it.
	public class UrchinEngineFixture : CatalogueHostFixture
	{
		protected override void Name(XmlDocument catalogue)
		{
			XmlElement urchin = (XmlElement) catalogue.SelectSingleNode("/engine/service[@name='WebHosting']/component[@name='urchin']");
			urchin.SetAttribute("component", "Minonex.Services.Urchin.backend.PE.UrchinServiceComponent");
			urchin.SetAttribute("instance", "Minonex.Services.Urchin.backend.PE.UrchinServiceComponentInstance");
			urchin.SetAttribute("vsc", "Minonex.Services.Urchin.backend.PE.UrchinVirtualServiceComponent");
		}
	}

	public class UrchinEngineTests : IClassFixture<UrchinEngineFixture>
	{
		private UrchinEngineFixture engine;

		public UrchinEngineTests(UrchinEngineFixture engine)
		{
			this.engine = engine;
		}

		// Enabling Urchin on a new site runs its back end's Provision as a step of the action log. The catalogue
		// names no w3svc back end (its Provision needs the IIS metabase), so the site's IIS log folder is not
		// exported and Provision stops before the server; the engine undoes the site.
		[Fact]
		public void EnablingUrchinOnASiteRunsItsProvisionWhichNeedsTheWebServersLogExports()
		{
			ProvEngineConn admin = engine.Admin();
			SDPException failed = Assert.Throws<SDPException>(() => admin.AddSite(EngineFixture.Site("on.urchin.test", "WebHosting", "urchin"), EngineFixture.Admin("urchinon")));
			Assert.Equal("IIS LogDirectory for on.urchin.test not exported", ((ExceptionDetails) failed.ExcDetails.suberrors[0]).Format);

			ActionLogEntryData step = EngineFixture.Step(admin, "Provision urchin for on.urchin.test");
			Assert.Equal(0, step.LogLevel);
			Assert.Throws<SDPException>(() => admin.GetSiteInfo(new OUKey("on.urchin.test")));
		}
	}
}
