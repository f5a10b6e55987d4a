using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml;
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
	// user through Urchin's uconf-driver. Urchin is not installed here: each job runs up to that tool and fails
	// with the platform's error.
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

		static UrchinBackEnd Site(PluginWiring wiring)
		{
			SiteOwner owner = new SiteOwner();
			wiring.AddExporter("WebHosting", owner);
			wiring.AddExporter("ConfigManager", owner);
			SiteData site = new SiteData();
			site.Name = "web.urchin.test";
			site.AdminUserName = "adm-urchin";
			site.ContactName = "Ann Urchin";
			site.OUID = new OUKey(42);
			VirtualServiceComponentData data = new VirtualServiceComponentData();
			data.ComponentName = "urchin";
			data.ServerName = "localhost";
			data.SiteName = site.Name;
			data.OUID = site.OUID;
			data.config = new EDictionary();
			return (UrchinBackEnd) wiring.Create("urchin", typeof(UrchinBackEnd), data, null, site);
		}

		// Provision adds the site to Urchin from w3svc's exports (its log folder W3SVC<index>, log type): the
		// server runs uconf-driver from Urchin's install path, which this machine lacks.
		[Fact]
		public void ProvisionReachesTheServerAndStopsWhereUrchinsToolIsMissing()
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
			UrchinBackEnd urchin = Site(wiring);
			Assert.Empty(wiring.Wire(urchin));

			UrchinProvisionException failed = Assert.Throws<UrchinProvisionException>(() => urchin.Provision());
			// the back end wraps its own UrchinProvisionException once more in its catch-all
			string said = failed.InnerException.InnerException.Message;
			Assert.StartsWith(@"uconf-driver action=add table=logfile name=""web.urchin.test"" cs_logpath=""D:\Sites\web.urchin.test\LogFiles\W3SVC7\nc*.log"" cs_logformat=""ncsa"": ", said);
			Assert.Contains(@"\util\uconf-driver.exe", said);
			Assert.Contains("Cannot find the specified file", said);
		}

		// The site's Urchin account as the report page reads it: the site's administrator (on an appliance),
		// the main administrator's password, and the site on Urchin's default port while its own cannot be read.
		[Fact]
		public void TheReportAccountIsTheSitesAdministratorOnUrchinsDefaultPort()
		{
			UrchinBackEnd urchin = Site(new PluginWiring());
			Assert.Equal("adm-urchin", urchin.GetUrchinUser()["user"]);
			Assert.Equal("secret", urchin.GetUrchinPassword()["user"]);
			Assert.Equal("web.urchin.test:9999", urchin.GetUrchinUrl()["url"]);
			// suspending the site removes its Urchin user, which fails at the tool as well
			Assert.Contains("action=delete table=user name=\"adm-urchin\"", Assert.Throws<Exception>(() => urchin.Stop()).Message);
		}

		// The server's names and paths: a subdomain's logs lie under LogFiles in the site's home, read by the
		// file prefix of the IIS log type; a log type Urchin does not read is refused before the tool is run.
		[Fact]
		public void TheServerReadsSubdomainLogsFromTheSitesHomeByLogType()
		{
			Assert.Equal(@"D:\Sites\a.test\LogFiles\W3SVC12", UrchinBackendServer.SubDomainLogDir(@"D:\Sites\a.test", 12));
			Assert.Equal(@"D:\L\W3SVC12\ex*.log", UrchinBackendServer.LogFiles(@"D:\L\W3SVC12", "W3C Extended Log File Format"));
			Assert.Equal(@"D:\L\W3SVC12\in*.log", UrchinBackendServer.LogFiles(@"D:\L\W3SVC12", "Microsoft IIS Log File Format"));
			Assert.Equal("a.test-W3SVC12", UrchinBackendServer.SubDomainProfile("a.test", 12));
			UrchinBackendServer server = new UrchinBackendServer();
			Assert.Throws<ArgumentException>(() => server.AddSubDomainLogs(12, "a.test", "adm", "pw", "Ann", @"D:\Sites\a.test", "ODBC Logging"));
			Exception missing = Assert.Throws<Exception>(() => server.AddSubDomainLogs(12, "a.test", "adm", "pw", "Ann", @"D:\Sites\a.test", "W3C Extended Log File Format"));
			Assert.StartsWith(@"uconf-driver action=add table=logfile name=""W3SVC12"" cs_logpath=""D:\Sites\a.test\LogFiles\W3SVC12\ex*.log""", missing.Message);
			// a subdomain's log source is renamed by its index, the site's by its name
			Assert.StartsWith(@"uconf-driver action=set_parameter table=logfile name=""W3SVC12"" cs_logpath=""D:\L\W3SVC12\in*.log"" cs_logformat=""iis""",
				Assert.Throws<Exception>(() => server.UpdateLogFileName(12, null, @"D:\L\W3SVC12", "Microsoft IIS Log File Format", true)).Message);
			UrchinError removed = server.DeleteOrganization("a.test", "adm", @"D:\Sites\a.test");
			Assert.Equal(-99, removed.ErrorCode);
			Assert.StartsWith("uconf-driver action=delete table=profile name=\"a.test\": ", removed.ErrorMessage);
		}
	}
}
