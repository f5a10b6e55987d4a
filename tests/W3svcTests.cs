using System;
using System.Collections;
using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.PEConnection;
using Minonex.ResourceManager;
using Minonex.Services.PHP.backend.PE;
using Minonex.Services.w3svc;
using Minonex.Services.w3svc.Backend;
using W3svcVirtualServiceComponent = Minonex.Services.w3svc.Backend.W3svcVirtualServiceComponent;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.CP;
using Xunit;

namespace Minonex.Tests
{
	// The w3svc back end (issue 22): the site's plug-in as the engine's framework creates and wires it
	// (PHP importing its index, subdomains and events), its rules before the IIS metabase is reached,
	// and the service-component and server-level plug-ins run by the engine stand-in. The IIS metabase
	// does not exist here: each call that reaches it fails with the platform's error.
	[Collection("Engine")]
	public class W3svcTests
	{
		private EngineFixture engine;

		public W3svcTests(EngineFixture engine)
		{
			this.engine = engine;
		}

		static W3svcVirtualServiceComponent WebSite(PluginWiring wiring, EDictionary config)
		{
			VirtualServiceComponentData data = new VirtualServiceComponentData();
			data.ComponentName = "w3svc";
			data.ServerName = "localhost";
			data.config = config;
			SiteData site = new SiteData();
			site.Name = "web.w3svc.test";
			site.ShortName = "web";
			site.OUID = new OUKey(42);
			return (W3svcVirtualServiceComponent) wiring.Create("w3svc", typeof(W3svcVirtualServiceComponent), data, null, site);
		}

		internal static ServiceComponentKey W3svcComponent(ProvEngineConn admin)
		{
			ServiceKey key = new ServiceKey();
			key.Name = "WebHosting";
			foreach (ServiceComponentData component in admin.GetServiceInfo(key).ServiceComponents)
			{
				if (component.ComponentName == "w3svc")
					return component.ServiceComponentID;
			}
			return null;
		}

		[Fact]
		public void ProvisionIsWiredToTheOtherPluginsAndFailsAtTheIISMetabase()
		{
			PluginWiring wiring = new PluginWiring();
			EDictionary config = new EDictionary();
			W3svcVirtualServiceComponent web = WebSite(wiring, config);
			VirtualServiceComponentData phpData = new VirtualServiceComponentData();
			phpData.ComponentName = "php";
			phpData.ServerName = "localhost";
			object php = wiring.Create("php", typeof(PHPVirtualServiceComponent), phpData, null, new SiteData());
			Assert.Empty(wiring.Wire(php));
			Assert.Empty(wiring.Wire(web));

			Exception failed = Assert.ThrowsAny<Exception>(() => web.Provision());
			Assert.Contains("System.DirectoryServices.DirectoryEntry", failed.StackTrace);
			Assert.Equal("W#42", config["AnonymousUserName"]);
			Assert.EndsWith(@"web.w3svc.test\Inetpub\wwwroot", (string) config["HomeDir"]);
			Assert.Equal("", config["SubDomainList"]);
		}

		[Fact]
		public void SubdomainsStopAtTheLimitAndOnlyTheSitesOwnAreTouched()
		{
			EDictionary config = new EDictionary();
			config["Index"] = 7;
			config["SubDomainList"] = "8";
			config["CurrentSubDomainCount"] = 1;
			config["MaxSubDomains"] = 1;
			W3svcVirtualServiceComponent web = WebSite(new PluginWiring(), config);
			SubDomainInfo sub = new SubDomainInfo();
			sub.Name = "blog";
			Exception full = Assert.Throws<Exception>(() => web.CreateSubDomain(EDictionary.Class2EDictionary(sub)));
			Assert.Contains("its limit", full.Message);
			Assert.Contains("not a subdomain", Assert.Throws<Exception>(() => web.DeleteSubDomain("9")).Message);
			Assert.Contains("not a web site", Assert.Throws<Exception>(() => web.SetLogSchedule(9, 1, 0)).Message);
			Assert.Equal("8", config["SubDomainList"]);
		}

		[Fact]
		public void ParkedDomainsAreListedPerWorkingDomainAndNeedTheHostsWebSite()
		{
			ProvEngineConn admin = engine.Admin();
			ServiceComponentKey w3svc = W3svcComponent(admin);
			Assert.Equal(0, ((IDictionary) admin.InvokeSvcMethodOnServiceComponent(w3svc, "ListParkedDomains", "isp")).Count);
			SDPException refused = Assert.Throws<SDPException>(() =>
				admin.InvokeSvcMethodOnServiceComponent(w3svc, "AddParkedDomain", "localhost", "nosite.test", "parked.test", "isp"));
			Assert.Contains("has no web site", ((ExceptionDetails) refused.ExcDetails.suberrors[0]).Format);
		}

		[Fact]
		public void TheServersComponentListStartsEmptyAndAnUnknownOneIsNotRemoved()
		{
			ProvEngineConn admin = engine.Admin();
			ServiceComponentKey w3svc = W3svcComponent(admin);
			SearchObject servers = new SearchObject();
			servers.AddComparison("ServiceName", "WebHosting");
			ResourceData server = admin.ListResources(servers, false, false, false).items[0].Resource;
			Assert.Equal(0, ((IDictionary) admin.InvokeSvcMethodOnServer(server, w3svc, "ListStandardComponents")).Count);
			Assert.Equal(false, admin.InvokeSvcMethodOnServer(server, w3svc, "removeStandardComponent", "nothere.dll"));

			// the ISP's SSL list reads the server's certificate store through crypt32, which Mono lacks
			SDPException ssl = Assert.Throws<SDPException>(() => admin.InvokeSvcMethodOnServer(server, w3svc, "SSLEnumerateCertificateForSite"));
			ExceptionDetails cause = (ExceptionDetails) ssl.ExcDetails.suberrors[0];
			Assert.Equal("System.DllNotFoundException", cause.Type);
			Assert.StartsWith("crypt32.dll", cause.Format);
		}
	}
}

namespace Minonex.Tests
{
	// The w3svc pages of a site's administrator, from sign-in, on a site with the web server component.
	[Collection("Web")]
	public class W3svcPagesTests
	{
		private WebFixture web;

		public W3svcPagesTests(WebFixture web)
		{
			this.web = web;
		}

		// A site with WebHosting's web server component, its administrator signed in; vscid: the component's key.
		Browser WebSite(string name, out int vscid)
		{
			IProvEngineConn isp = web.Engine("admin", "minonex");
			SiteInfo site = new SiteInfo();
			site.Site = new SiteData();
			site.Site.Name = name + ".w3svc.test";
			VirtualServiceInfo service = new VirtualServiceInfo();
			service.Name = "WebHosting";
			VirtualServiceComponentData w3svc = new VirtualServiceComponentData();
			w3svc.ComponentName = "w3svc";
			service.VirtualServiceComponents = new VirtualServiceComponentData[] { w3svc };
			site.Services = new VirtualServiceInfo[] { service };
			UserData siteAdmin = new UserData();
			siteAdmin.UserName = "adm-" + name;
			siteAdmin.Password = "pw";
			siteAdmin.Enabled = true;
			isp.AddSite(site, siteAdmin);
			vscid = 0;
			foreach (VirtualServiceComponentData data in isp.GetSiteInfo(new OUKey(site.Site.Name)).Services[0].VirtualServiceComponents)
			{
				if (data.ComponentName == "w3svc")
					vscid = data.VirtualServiceComponentID.ID;
			}
			return new Browser(web.Base).Get("login/testlogin.aspx?user=adm-" + name + "&password=pw");
		}

		// The ISP's parked domains (the service component's list): none yet, and none can be added
		// while no site's web server hosts parked domains (UseAsPDH).
		[Fact]
		public void TheParkedDomainsListAndAddWithoutAHostSite()
		{
			IProvEngineConn isp = web.Engine("admin", "minonex");
			ServiceKey key = new ServiceKey();
			key.Name = "WebHosting";
			int scid = 0;
			foreach (ServiceComponentData component in isp.GetServiceInfo(key).ServiceComponents)
			{
				if (component.ComponentName == "w3svc")
					scid = component.ServiceComponentID.ID;
			}
			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=admin&password=minonex");
			string list = admin.Get("ispadmin/services/w3svc/list_parkeddomains.aspx?scid=" + scid).Text;
			Assert.Contains("Add Parked Domain", list);
			Assert.Contains("Host Site", list);
			admin.Get("ispadmin/services/w3svc/create_parkeddomain.aspx?scid=" + scid);
			Assert.EndsWith("list_parkeddomains.aspx", admin.Location);
			Assert.Contains("There is no site that can host parked domains", admin.Get(admin.Location.Substring("/admin/".Length) + "?scid=" + scid).Text);
		}

		// The ISP signed in; query: the web server component on this server as the server's component
		// list links it (server and w3svc: the same, for the engine).
		Browser IspOnServer(out string query, out ResourceData server, out ServiceComponentKey w3svc)
		{
			ProvEngineConn isp = web.Engine("admin", "minonex");
			w3svc = W3svcTests.W3svcComponent(isp);
			SearchObject servers = new SearchObject();
			servers.AddComparison("ServiceName", "WebHosting");
			server = isp.ListResources(servers, false, false, false).items[0].Resource;
			query = "SelectedResourceID=" + server.id + "&SelectedServiceComponentID=" + w3svc.ID;
			return new Browser(web.Base).Get("login/testlogin.aspx?user=admin&password=minonex");
		}

		// The platform's error behind an engine call's failure.
		static ExceptionDetails Cause(System.Action call)
		{
			SDPException failed = Assert.Throws<SDPException>(() => call());
			return (ExceptionDetails) failed.ExcDetails.suberrors[0];
		}

		// Bandwidth sampling: the server's interval shown, set on the configure page (a zero refused)
		// and on the bandwidth page, which sets it on each server that runs the web server.
		[Fact]
		public void TheBandwidthSamplingIntervalIsShownAndConfigured()
		{
			string query;
			ResourceData server;
			ServiceComponentKey w3svc;
			Browser isp = IspOnServer(out query, out server, out w3svc);
			Assert.Contains("Sampling Interval: 3", isp.Get("ispadmin/services/w3svc/overviewW3SVC.aspx?" + query).Text);
			ServiceKey key = new ServiceKey();
			key.Name = "WebHosting";
			ProvEngineConn engine = web.Engine("admin", "minonex");
			string bandwidth = "ispadmin/services/w3svc/bwidthConfigure.aspx?sid=" + engine.GetServiceInfo(key).Service.ServiceID.ID;
			isp.Get(bandwidth);
			isp.Post(bandwidth, isp.Field("timeInterval"), "4", isp.Button("Save"), "Save");
			Assert.EndsWith("bwidthConfigure.aspx?mode=overview&value=4", isp.Location);
			Assert.Equal(4, engine.InvokeSvcMethodOnServer(server, w3svc, "GetBWTimeInterval"));
			Assert.Contains("Sampling Interval: 4", isp.Get("ispadmin/services/w3svc/overviewW3SVC.aspx?" + query).Text);
		}

		// An application pool's settings are read from the IIS metabase, which is not here.
		[Fact]
		public void AnApplicationPoolsSettingsStopAtTheIISMetabase()
		{
			string query;
			ResourceData server;
			ServiceComponentKey w3svc;
			Browser isp = IspOnServer(out query, out server, out w3svc);
			isp.Get("ispadmin/services/w3svc/configureAppPools.aspx?poolName=DefaultAppPool&" + query);
			Assert.Equal(500, isp.Status);
			ExceptionDetails cause = Cause(delegate { web.Engine("admin", "minonex").InvokeSvcMethodOnServer(server, w3svc, "GetApplicationPoolProperties", "DefaultAppPool"); });
			Assert.Equal("System.NotImplementedException", cause.Type);
		}

		// The ISP's SSL: a request whose country code is not of two letters is refused, a good one goes
		// to the certificate enrollment (CEnroll, COM); the certificate lists read the machine's store
		// through crypt32: both are Windows-only, the lists then show none.
		[Fact]
		public void TheIspsSslRequestAndCertificatesStopAtTheWindowsCertificateServices()
		{
			string query;
			ResourceData server;
			ServiceComponentKey w3svc;
			Browser isp = IspOnServer(out query, out server, out w3svc);
			string generate = "ispadmin/services/w3svc/ssl_generate.aspx";
			isp.Get(generate + "?" + query);
			string[] subject = new string[] { isp.Field("State"), "WA", isp.Field("City"), "Seattle", isp.Field("Company"), "Isp",
				isp.Field("Organization"), "Web", isp.Field("Email"), "admin@isp.test" };
			isp.Submit(generate, "Submit", Concat(subject, isp.Field("CountryCode"), "USA"));
			Assert.Contains("Country code has to be exact 2 characters.", isp.Text);
			isp.Submit(generate, "Submit", Concat(subject, isp.Field("CountryCode"), "US"));
			Assert.Contains("Failed to generate the certificate request:", isp.Text);
			ProvEngineConn engine = web.Engine("admin", "minonex");
			EDictionary request = new EDictionary();
			request["CountryCode"] = "US";
			ExceptionDetails enrollment = Cause(delegate { engine.InvokeSvcMethodOnServer(server, w3svc, "SSLGenerateRequest", request, "Default Web Site", 1); });
			Assert.Equal("System.DllNotFoundException", enrollment.Type);
			Assert.StartsWith("ole32.dll", enrollment.Format);

			// the lists are empty: the store's certificates are not readable here (crypt32)
			Assert.Contains("Domain Name Issuer Valid From Valid Till 5 10", isp.Get("ispadmin/services/w3svc/ssl_assign.aspx").Text);
			Assert.Contains("Domain Name Issuer Valid From Valid Till 5 10", isp.Get("ispadmin/services/w3svc/ssl_uninstall.aspx").Text);
			Assert.Equal("System.DllNotFoundException", Cause(delegate { engine.InvokeSvcMethodOnServer(server, w3svc, "SSLEnumerateCertificateForSite"); }).Type);
			// the site's current certificate is read from the IIS metabase
			Assert.Contains("Certificate Not Available", isp.Get("ispadmin/services/w3svc/ssl_view.aspx").Text);
			Assert.Equal("System.UriFormatException", Cause(delegate { engine.InvokeSvcMethodOnServer(server, w3svc, "SSLGetSiteCertInfo", "Default Web Site", 1); }).Type);
		}

		static string[] Concat(string[] fields, params string[] more)
		{
			string[] all = new string[fields.Length + more.Length];
			fields.CopyTo(all, 0);
			more.CopyTo(all, fields.Length);
			return all;
		}

		[Fact]
		public void TheWebConfigIsShownAndEditedAndABadTimeoutRefused()
		{
			int vscid;
			Browser admin = WebSite("cfg", out vscid);
			string overview = admin.Get("siteadmin/services/w3svc/config_overview.aspx?vscid=" + vscid).Text;
			Assert.Contains("Web Server Configuration", overview);
			Assert.Contains("Log Format: W3C Extended Log File Format", overview);

			string edit = "siteadmin/services/w3svc/config_edit.aspx?vscid=" + vscid;
			admin.Get(edit);
			admin.Post(edit, admin.Field("Timeout"), "soon", admin.Field("DefaultDocument"), "index.php", admin.Field("Read"), "on", admin.Button("Save"), "Save");
			Assert.Null(admin.Location);
			admin.Get(edit);
			admin.Post(edit, admin.Field("Timeout"), "600", admin.Field("DefaultDocument"), "index.php", admin.Field("Read"), "on",
				admin.Field("Write"), "on", admin.Button("Save"), "Save");
			Assert.EndsWith("config_overview.aspx", admin.Location);
			EDictionary config = web.Engine("admin", "minonex").GetVirtualServiceComponent(new VirtualServiceComponentKey(vscid)).config;
			Assert.Equal(600, config["Timeout"]);
			Assert.Equal("index.php", config["DefaultDocument"]);
			Assert.Equal(true, config["IISPermWrite"]);
		}
	}
}

namespace Minonex.Tests
{
	// programs/DefaultCertInstaller (027) run as a process, in a folder of its own that holds the
	// DefaultCertificateImporter.exe it starts: SSLManager writes the openssl config, openssl makes the
	// default certificate and its PFX; the certificate-store and IIS steps then fail here (crypt32 and
	// the metabase are Windows-only), which the program ignores as it does every error.
	public class DefaultCertInstallerTests
	{
		[Fact]
		public void TheInstallerMakesTheDefaultCertificateWithOpenssl()
		{
			string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dci-" + Guid.NewGuid().ToString("N"));
			System.IO.Directory.CreateDirectory(dir);
			try
			{
				string programs = System.IO.Path.Combine(ProgramTests.Root, "programs");
				System.IO.File.Copy(System.IO.Path.Combine(programs, "DefaultCertificateImporter/bin/Debug/net48/DefaultCertificateImporter.exe"),
					System.IO.Path.Combine(dir, "DefaultCertificateImporter.exe"));
				System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo("mono",
					"\"" + System.IO.Path.Combine(programs, "DefaultCertInstaller/bin/Debug/net48/DefaultCertInstaller.exe") + "\"");
				info.UseShellExecute = false;
				info.RedirectStandardOutput = true;
				info.RedirectStandardError = true;
				info.WorkingDirectory = dir;
				System.Diagnostics.Process process = System.Diagnostics.Process.Start(info);
				process.StandardError.ReadToEnd();
				process.WaitForExit();
				Assert.Equal(0, process.ExitCode);
				// Environment.SystemDirectory is empty on Mono: the files are named "\site.cnf"... in the working folder
				Assert.Contains("CN                     = Default Web Site", System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "\\site.cnf")));
				Assert.Contains("BEGIN CERTIFICATE", System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "\\cacert.pem")));
				Assert.True(new System.IO.FileInfo(System.IO.Path.Combine(dir, "\\file.pfx")).Length > 0);
			}
			finally
			{
				System.IO.Directory.Delete(dir, true);
			}
		}
	}
}

namespace Minonex.Tests
{
	// w3svcBackendServer served by the remoting host at the URI the w3svc back end asks for.
	public class W3svcRemotingTests : IClassFixture<RemotingHostFixture>
	{
		private RemotingHostFixture m_Host;

		public W3svcRemotingTests(RemotingHostFixture host)
		{
			m_Host = host;
		}

		[Fact]
		public void TheHostServesTheWebServerAtItsUri()
		{
			w3svcRemotingInterface server = (w3svcRemotingInterface) Activator.GetObject(typeof(w3svcRemotingInterface), m_Host.Url + "w3svc");
			Assert.Equal("127.0.0.1", server.GetIPAddress());
			// a site is found by its comment in the metabase, which is not here: none is found
			Assert.Equal(-1, server.GetSiteIndex("web.w3svc.test"));
		}
	}
}
