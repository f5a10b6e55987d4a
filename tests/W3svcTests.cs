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
	// The w3svc back end: the site's plug-in as the engine's framework creates and wires it
	// (PHP importing its index, subdomains and events), its rules and its jobs on the site's IIS web site
	// (the IIS metabase stand-in), and the service-component and server-level plug-ins run by the engine
	// stand-in.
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

		// Provision makes the site's anonymous account, then grants it account rights through the LSA
		// (advapi32), which is not here: Provision stops with its own message.
		[Fact]
		public void ProvisionIsWiredToTheOtherPluginsAndStopsAtTheAccountRights()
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
			Assert.Equal("MSGID_WVH_31A88D9A", failed.Message);
			Assert.Equal("W#42", new System.DirectoryServices.DirectoryEntry("WinNT://" + Environment.MachineName + "/W#42").Name);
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

		// The error a job fails with: its type and message.
		static string Fails(System.Action job)
		{
			Exception failed = Assert.ThrowsAny<Exception>(() => job());
			return failed.GetType().FullName + ": " + failed.Message;
		}

		// The site's IIS web site as w3svc's Provision makes it (the site's key at the free index, its ROOT
		// on the home folder), made through the agent: Provision itself stops at the account rights (LSA).
		static W3svcVirtualServiceComponent IisSite(EDictionary config, string homedir)
		{
			SyteFen.MinonexServiceBackend agent = new SyteFen.MinonexServiceBackend();
			int index = agent.FindAvailableSiteID("w3svc", "IIsWebServer");
			agent.CreateMetaObject("IIS://localhost/w3svc", index.ToString(), "IIsWebServer");
			agent.CreateMetaObject("IIS://localhost/w3svc/" + index, "ROOT", "IIsWebVirtualDir");
			agent.SetProperty("IIS://localhost/w3svc/" + index + "/ROOT", "Path", homedir);
			config["Index"] = index;
			config["HomeDir"] = homedir;
			return WebSite(new PluginWiring(), config);
		}

		// The site's folder as the server checks content paths (SiteDataPath\site), with a folder in it.
		static string SiteFolder(string sub)
		{
			string dir = Minonex.Services.WebHosting.WVHConfig.SiteDataPath + "\\web.w3svc.test\\" + sub;
			System.IO.Directory.CreateDirectory(dir);
			return dir;
		}

		// A site's web jobs as W3SvcVSCBackend calls them, on the site's own IIS site: the server's own rules
		// come first (a virtual directory needs its folder, an error page's URL must be one of the site's, an
		// uploaded error file is kept under the site's CustomErrorFiles and not overwritten).
		[Fact]
		public void TheSitesWebJobsFollowTheServersRules()
		{
			string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "w3svc-" + Guid.NewGuid().ToString("N"));
			System.IO.Directory.CreateDirectory(dir);
			try
			{
				EDictionary config = new EDictionary();
				W3svcVirtualServiceComponent web = IisSite(config, System.IO.Path.Combine(dir, "wwwroot"));
				Assert.Equal("System.Exception: The specified content directory does not exist.", Fails(delegate { web.CreateVirtualDirectory("", "docs", "docs"); }));
				Assert.Equal("System.Exception: Invalid custom error URL specified", Fails(delegate { web.SetCustomError("404", "URL", "/missing.htm"); }));
				// SSL: the enrollment control refuses a request whose name has an empty country code; the site has
				// registered no certificate and has none in the metabase
				Assert.Equal("System.Runtime.InteropServices.COMException: The string contains an invalid X500 name attribute key, oid, value or delimiter.",
					Fails(delegate { web.SSLGenerateRequest(new EDictionary()); }));
				Assert.Empty(web.SSLEnumerateCertificateForSite());
				Assert.Null(web.SSLGetSiteCertInfo()["Hash"]);

				// Windows paths: the folder and file names hold the backslashes here
				web.UploadCustomErrorFile(new byte[] { 60, 104, 49, 62 }, "404.htm");
				Assert.Equal("<h1>", System.IO.File.ReadAllText((string) config["HomeDir"] + @"\CustomErrorFiles\404.htm"));
				Assert.Equal("System.Exception: File Already Exist with this name.", Fails(delegate { web.UploadCustomErrorFile(new byte[] { 1 }, "404.htm"); }));
			}
			finally
			{
				System.IO.Directory.Delete(dir, true);
			}
		}

		// Host headers are the site's bindings: added, listed, refused twice, removed.
		[Fact]
		public void AHostHeaderIsAddedListedAndRemoved()
		{
			W3svcVirtualServiceComponent web = IisSite(new EDictionary(), @"C:\Inetpub\hh");
			HostHeaderInfo header = new HostHeaderInfo();
			header.Name = "shop.web.w3svc.test";
			header.Port = "80";
			web.AddHostHeader(EDictionary.Class2EDictionary(header));
			string binding = Minonex.Services.WebHosting.WVHConfig.ServerIP + ":80:shop.web.w3svc.test";
			Assert.Equal(new string[] { binding }, ToStrings(web.ListHostHeader().Keys));
			Assert.Equal("System.Exception: Specified Domain Alias name is already being used as any of subdomain/hostheader/parked domain.",
				Fails(delegate { web.AddHostHeader(EDictionary.Class2EDictionary(header)); }));
			web.RemoveHostHeader(EDictionary.Class2EDictionary(header));
			Assert.Empty(web.ListHostHeader().Keys);
		}

		static string[] ToStrings(ICollection keys)
		{
			string[] all = new string[keys.Count];
			keys.CopyTo(all, 0);
			Array.Sort(all);
			return all;
		}

		static MimeTypeInfo Mime(string extension, string type)
		{
			MimeTypeInfo mime = new MimeTypeInfo();
			mime.Extension = extension;
			mime.Mimetype = type;
			return mime;
		}

		// MIME types: IIS's MIME map of the site's root; an extension is mapped once.
		[Fact]
		public void MimeTypesAreAddedListedAndRemoved()
		{
			W3svcVirtualServiceComponent web = IisSite(new EDictionary(), @"C:\Inetpub\mime");
			web.AddMimeType(EDictionary.Class2EDictionary(Mime(".w3t", "text/plain")));
			web.AddMimeType(EDictionary.Class2EDictionary(Mime(".w3u", "text/x-w3u")));
			Assert.Equal("System.Exception: This MIMEType is already exist", Fails(delegate { web.AddMimeType(EDictionary.Class2EDictionary(Mime(".w3t", "text/html"))); }));
			EDictionary list = web.ListMimeType();
			Assert.Equal(new string[] { ".w3t", ".w3u" }, ToStrings(list.Keys));
			Assert.Equal("text/x-w3u", ((MimeTypeInfo) list[".w3u"]).Mimetype);
			web.RemoveMimeType(EDictionary.Class2EDictionary(Mime(".w3t", "text/plain")));
			Assert.Equal(new string[] { ".w3u" }, ToStrings(web.ListMimeType().Keys));
			web.RemoveMimeType(EDictionary.Class2EDictionary(Mime(".w3u", "text/x-w3u")));
			Assert.Empty(ToStrings(web.ListMimeType().Keys));
		}

		// A virtual directory of the site: made (an application) on a folder of the site, listed with its
		// path, refused twice as IIS refuses an existing key, removed; a missing one's path is not found.
		[Fact]
		public void AVirtualDirectoryIsMadeListedAndRemoved()
		{
			W3svcVirtualServiceComponent web = IisSite(new EDictionary(), @"C:\Inetpub\vd");
			string docs = SiteFolder("docs");
			try
			{
				web.CreateVirtualDirectory("", "docs", docs);
				Assert.Equal(new object[] { "docs" }, new ArrayList(web.ListVirtualDirectory("/").Values).ToArray());
				Assert.Equal(docs, web.GetVirtualDirectoryPath("", "docs"));
				System.Runtime.InteropServices.COMException taken = Assert.Throws<System.Runtime.InteropServices.COMException>(() => web.CreateVirtualDirectory("", "DOCS", docs));
				Assert.Equal(unchecked((int) 0x800700B7), taken.ErrorCode);
				web.RemoveVirtualDirectory("", "docs");
				Assert.Empty(web.ListVirtualDirectory("/"));
				System.Runtime.InteropServices.COMException missing = Assert.Throws<System.Runtime.InteropServices.COMException>(() => web.GetVirtualDirectoryPath("", "docs"));
				Assert.Equal(unchecked((int) 0x80070003), missing.ErrorCode);
			}
			finally
			{
				System.IO.Directory.Delete(docs);
			}
		}

		// A custom error: an error code sent to a page of the site (URL), listed with the default message,
		// then back to the default.
		[Fact]
		public void ACustomErrorIsSetListedAndReset()
		{
			string root = SiteFolder("errors");
			System.IO.File.WriteAllText(root + "/gone.htm", "<h1>");
			try
			{
				W3svcVirtualServiceComponent web = IisSite(new EDictionary(), root);
				web.SetCustomError("404,*", "URL", "/gone.htm");
				CustomErrorInfo error = (CustomErrorInfo) web.ListCustomErrors()["404"];
				Assert.Equal(ErrorMessageType.URL, error.m_MessageType);
				Assert.Equal("/gone.htm", error.m_Path);
				Assert.Equal("Not found", error.m_Description);
				web.SetCustomError("404,*", "DEFAULT", "");
				Assert.Equal(ErrorMessageType.Default, ((CustomErrorInfo) web.ListCustomErrors()["404"]).m_MessageType);
			}
			finally
			{
				System.IO.Directory.Delete(root, true);
			}
		}

		// The log schedule: how the site's log files roll over, set and read back.
		[Fact]
		public void TheLogScheduleIsSetAndRead()
		{
			EDictionary config = new EDictionary();
			W3svcVirtualServiceComponent web = IisSite(config, @"C:\Inetpub\log");
			int index = (int) config["Index"];
			web.SetLogSchedule(index, 0, 1048576);
			Assert.Equal(0, web.GetLogSchedule(index));
			Assert.Equal(1048576, web.GetLogFileSize(index));
		}

		// A subdomain is an IIS site of its own (at the next free index) bound to name.site, listed by the
		// site and removed with its key.
		[Fact]
		public void ASubdomainIsMadeListedAndRemoved()
		{
			EDictionary config = new EDictionary();
			config["MaxSubDomains"] = 1;
			config["SubDomainList"] = "";
			W3svcVirtualServiceComponent web = IisSite(config, @"C:\Inetpub\sub");
			SubDomainInfo sub = new SubDomainInfo();
			sub.Name = "blog";
			sub.HomeDir = @"C:\Inetpub\sub-blog";
			web.CreateSubDomain(EDictionary.Class2EDictionary(sub));
			string index = (string) config["SubDomainList"];
			Assert.Equal("blog.web.w3svc.test", ((SubDomainInfo) web.ListSubDomains()[index]).Name);
			Assert.Equal(sub.HomeDir, web.GetSubDomainInfo(index)["HomeDir"]);
			Assert.Equal(new string[] { Minonex.Services.WebHosting.WVHConfig.ServerIP + ":80:blog.web.w3svc.test" },
				(string[]) new SyteFen.MinonexServiceBackend().Bindings2ArrayList("w3svc", Convert.ToInt32(index), "ServerBindings").ToArray(typeof(string)));
			web.DeleteSubDomain(index);
			Assert.Empty(web.ListSubDomains().Keys);
			Assert.Throws<System.Runtime.InteropServices.COMException>(() => new SyteFen.MinonexServiceBackend().GetProperty("IIS://localhost/w3svc/" + index, "ServerComment"));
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
			ResourceData server = EngineFixture.Server(admin, "WebHosting");
			Assert.Equal(0, ((IDictionary) admin.InvokeSvcMethodOnServer(server, w3svc, "ListStandardComponents")).Count);
			Assert.Equal(false, admin.InvokeSvcMethodOnServer(server, w3svc, "removeStandardComponent", "nothere.dll"));

			// the ISP's SSL list: the certificates of the server's store (the machine's personal store), certificate0...
			int count = new SSL.SSLManager().EnumerateCertForReseller().Count;
			IDictionary ssl = (IDictionary) admin.InvokeSvcMethodOnServer(server, w3svc, "SSLEnumerateCertificateForSite");
			Assert.Equal(count, ssl.Count);
			for (int i = 0; i < count; i++)
				Assert.IsType<W3SVCSSLCertificate>(ssl["certificate" + i]);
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
		// The site's IIS web site as the metabase stand-in keeps it (by its comment, the site's name), as XML.
		string IisSite(string name)
		{
			System.Xml.XmlNode site = web.Store("metabase").SelectSingleNode("//key[@class='IIsWebServer'][property[@name='ServerComment']/string='" + name + "']");
			Assert.NotNull(site);
			return site.OuterXml;
		}

		Browser WebSite(string name, out int vscid)
		{
			VirtualServiceComponentData w3svc = new VirtualServiceComponentData();
			w3svc.ComponentName = "w3svc";
			vscid = web.AddSite(name + ".w3svc.test", name, w3svc).ID;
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
			server = EngineFixture.Server(isp, "WebHosting");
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
			// (the configure page with no server chosen says so)
			Assert.Contains("Status: The web server is not configured on this server", isp.Get("ispadmin/services/w3svc/configureW3SVC.aspx").Text);
			Assert.Contains("Sampling Interval: 3", isp.Get("ispadmin/services/w3svc/overviewW3SVC.aspx?" + query).Text);
			string configure = "ispadmin/services/w3svc/configureW3SVC.aspx?" + query;
			isp.Get(configure).Post(configure, isp.Field("ServerSamplingInterval"), "0", isp.Button("Save"), "Save");
			Assert.Contains("Please enter a number", isp.Text);
			isp.Get(configure).Post(configure, isp.Field("ServerSamplingInterval"), "5", isp.Button("Save"), "Save");
			Assert.EndsWith("overviewW3SVC.aspx", isp.Location);
			Assert.Contains("Sampling Interval: 5", isp.Get("ispadmin/services/w3svc/overviewW3SVC.aspx?" + query).Text);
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

		// The server's application pools, read from the IIS metabase: the default pool is listed, its settings are
		// shown and changed on its page (a count of worker processes out of range refused), and read back.
		[Fact]
		public void TheApplicationPoolsAreListedAndAPoolsSettingsChanged()
		{
			string query;
			ResourceData server;
			ServiceComponentKey w3svc;
			Browser isp = IspOnServer(out query, out server, out w3svc);
			Assert.Contains("DefaultAppPool", isp.Get("ispadmin/services/w3svc/listAppPools.aspx?" + query).Text);
			string configure = "ispadmin/services/w3svc/configureAppPools.aspx?poolName=DefaultAppPool";
			isp.Get(configure);
			Assert.Contains("Network Service", isp.Text);
			isp.Submit(configure, "Save", isp.Field("MaxProcesses"), "0");
			Assert.Contains("Maximum number of worker processes should be between 1 and 4000000", isp.Text);
			isp.Get(configure).Submit(configure, "Save", isp.Field("MaxProcesses"), "2");
			Assert.EndsWith("listAppPools.aspx", isp.Location);
			IDictionary pool = (IDictionary) web.Engine("admin", "minonex").InvokeSvcMethodOnServer(server, w3svc, "GetApplicationPoolProperties", "DefaultAppPool");
			Assert.Equal(2, pool["MaxProcesses"]);
		}

		// The server's "require SSL" flag: the Default Web Site's (its ROOT's AccessSSLFlags), set and read back
		// through the server's component.
		[Fact]
		public void TheServersRequireSslFlagIsSetAndRead()
		{
			string query;
			ResourceData server;
			ServiceComponentKey w3svc;
			IspOnServer(out query, out server, out w3svc);
			ProvEngineConn engine = web.Engine("admin", "minonex");
			Assert.Equal(false, engine.InvokeSvcMethodOnServer(server, w3svc, "GetRequiresSSLFlag"));
			engine.InvokeSvcMethodOnServer(server, w3svc, "SetRequiresSSLFlag", true);
			Assert.Equal(true, engine.InvokeSvcMethodOnServer(server, w3svc, "GetRequiresSSLFlag"));
			engine.InvokeSvcMethodOnServer(server, w3svc, "SetRequiresSSLFlag", false);
			Assert.Equal(false, engine.InvokeSvcMethodOnServer(server, w3svc, "GetRequiresSSLFlag"));
		}

		// The certificate a CA of the test's own (openssl) issues for the request (PEM): the certificate itself
		// or, pkcs7, a PKCS #7 holding it and the CA's.
		static string Issue(string request, bool pkcs7)
		{
			string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ssl-" + Guid.NewGuid().ToString("N"));
			System.IO.Directory.CreateDirectory(dir);
			try
			{
				System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "req.pem"), request);
				OpenSsl(dir, "req -x509 -newkey rsa:2048 -nodes -keyout ca.key -out ca.pem -days 2 -subj \"/CN=Minonex Test CA\"");
				OpenSsl(dir, "x509 -req -in req.pem -CA ca.pem -CAkey ca.key -days 2 -out cert.pem -set_serial " + new Random().Next(1, int.MaxValue));
				OpenSsl(dir, "crl2pkcs7 -nocrl -certfile cert.pem -certfile ca.pem -out cert.p7b");
				return System.IO.File.ReadAllText(System.IO.Path.Combine(dir, pkcs7 ? "cert.p7b" : "cert.pem"));
			}
			finally
			{
				System.IO.Directory.Delete(dir, true);
			}
		}

		static void OpenSsl(string dir, string args)
		{
			System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo("openssl", args);
			info.UseShellExecute = false;
			info.RedirectStandardError = true;
			info.WorkingDirectory = dir;
			using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(info))
			{
				string error = process.StandardError.ReadToEnd();
				process.WaitForExit();
				Assert.True(process.ExitCode == 0, error);
			}
		}

		// The request the generate page shows after its form is sent.
		static string Request(Browser browser, string generate)
		{
			System.Text.RegularExpressions.Match request = System.Text.RegularExpressions.Regex.Match(browser.Get(generate).Page,
				"-----BEGIN CERTIFICATE REQUEST-----[^<]*-----END CERTIFICATE REQUEST-----");
			Assert.True(request.Success, browser.Text);
			return System.Web.HttpUtility.HtmlDecode(request.Value);
		}

		// The ISP's SSL of the server's own site (Default Web Site): a request refused without a field or with a
		// country code not of two letters, made; the issued certificate (a PKCS #7) installed, text that is no
		// certificate refused and so is the same certificate again (its request is used); listed and assigned
		// (the site's hash and secure binding in the metabase), viewed, and uninstalled from the server's store.
		[Fact]
		public void TheIspsCertificateIsRequestedInstalledAssignedAndUninstalledOnItsPages()
		{
			string query;
			ResourceData server;
			ServiceComponentKey w3svc;
			Browser isp = IspOnServer(out query, out server, out w3svc);
			// the Default Web Site has its default certificate, as the installation gives it (its pages read it)
			DefaultCertInstallerTests.Install();
			string name = "isp" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".ssl.test";
			try
			{
				string generate = "ispadmin/services/w3svc/ssl_generate.aspx";
				isp.Get(generate + "?" + query);
				string[] subject = new string[] { isp.Field("City"), "Seattle", isp.Field("Company"), "Isp", isp.Field("Organization"), "Web",
					isp.Field("Email"), "admin@isp.test", isp.Field("CommonName"), name };
				isp.Submit(generate, "Submit", Concat(subject, isp.Field("CountryCode"), "US", isp.Field("State"), ""));
				Assert.Contains("State: is required.", isp.Text);
				isp.Submit(generate, "Submit", Concat(subject, isp.Field("CountryCode"), "USA", isp.Field("State"), "WA"));
				Assert.Contains("Country code has to be exact 2 characters.", isp.Text);
				isp.Submit(generate, "Submit", Concat(subject, isp.Field("CountryCode"), "US", isp.Field("State"), "WA"));
				string certificate = Issue(Request(isp, generate), true);

				string save = "ispadmin/services/w3svc/ssl_save.aspx";
				isp.Get(save).Post(save, isp.Field("CertificateText"), "-----BEGIN CERTIFICATE-----", isp.Button("Save"), "Save");
				Assert.Contains("Error The certificate text is not valid", isp.Text);
				isp.Get(save).Post(save, isp.Field("CertificateText"), certificate, isp.Button("Save"), "Save");
				Assert.EndsWith("ssl_assign.aspx", isp.Location);
				isp.Get(save).Post(save, isp.Field("CertificateText"), certificate, isp.Button("Save"), "Save");
				Assert.Contains("Error The certificate text is not valid", isp.Text);

				string assign = "ispadmin/services/w3svc/ssl_assign.aspx";
				Assert.Contains(name + " Minonex Test CA", isp.Get(assign).Text);
				MailPagesTests.OnRow(isp, assign, name, "add");
				Assert.EndsWith("ssl_view.aspx", isp.Location);
				Assert.Equal(name, new SSL.SSLManager().GetSiteCertInfo(1)["CommonName"]);
				Assert.Equal(Minonex.Services.WebHosting.WVHConfig.ServerIP + ":443:",
					DefaultCertInstallerTests.DefaultWebSite().SelectSingleNode("property[@name='SecureBindings']").InnerText);
				Assert.Contains("Domain Name: " + name + " Email:: Issuer: Minonex Test CA", isp.Get("ispadmin/services/w3svc/ssl_view.aspx").Text);

				string uninstall = "ispadmin/services/w3svc/ssl_uninstall.aspx";
				MailPagesTests.OnRow(isp.Get(uninstall), uninstall, name, "remove");
				Assert.DoesNotContain(name, isp.Get(uninstall).Text);
				Assert.Contains("Certificate Not Available", isp.Get("ispadmin/services/w3svc/ssl_view.aspx").Text);
			}
			finally
			{
				DefaultCertInstallerTests.Restore();
				new SSL.SSLManager().DeleteDefaultCertificate("1");
				// (one a failure left would stay in the machine's store, which the ISP's lists show ten to a page)
				System.Security.Cryptography.X509Certificates.X509Store store = new System.Security.Cryptography.X509Certificates.X509Store(
					System.Security.Cryptography.X509Certificates.StoreName.My, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine);
				store.Open(System.Security.Cryptography.X509Certificates.OpenFlags.ReadWrite);
				foreach (System.Security.Cryptography.X509Certificates.X509Certificate2 left in store.Certificates)
				{
					if (left.GetNameInfo(System.Security.Cryptography.X509Certificates.X509NameType.SimpleName, false) == name)
					{
						store.Remove(left);
						break;
					}
				}
				store.Close();
			}
		}

		// A site administrator's SSL: a request for the site's name made, the issued certificate installed (kept
		// for the site), listed and assigned (the site's IIS site gets its hash and secure binding, and requires
		// SSL), viewed; on the edit page SSL is no longer required and the certificate revoked; then uninstalled.
		[Fact]
		public void ASitesCertificateIsRequestedInstalledAssignedAndRemovedOnItsPages()
		{
			int vscid;
			Browser admin = WebSite("ssl", out vscid);
			string generate = "siteadmin/services/w3svc/ssl_generate.aspx?vscid=" + vscid;
			admin.Get(generate).Submit(generate, "Generate", admin.Field("CountryCode"), "US", admin.Field("State"), "WA", admin.Field("City"), "Seattle",
				admin.Field("Company"), "Ssl", admin.Field("Organization"), "Web", admin.Field("Email"), "admin@ssl.w3svc.test");
			string certificate = Issue(Request(admin, generate), false);
			string save = "siteadmin/services/w3svc/ssl_save.aspx";
			admin.Get(save).Post(save, admin.Field("CertificateText"), certificate, admin.Button("Save"), "Save");
			Assert.EndsWith("ssl_assign.aspx", admin.Location);

			string assign = "siteadmin/services/w3svc/ssl_assign.aspx";
			MailPagesTests.OnRow(admin.Get(assign), assign, "ssl.w3svc.test", "add");
			Assert.EndsWith("ssl_view.aspx", admin.Location);
			string site = "//key[@class='IIsWebServer'][property[@name='ServerComment']/string='ssl.w3svc.test']";
			Assert.NotNull(web.Store("metabase").SelectSingleNode(site + "/property[@name='SSLCertHash']"));
			Assert.Equal(Minonex.Services.WebHosting.WVHConfig.ServerIP + ":443:", web.Store("metabase").SelectSingleNode(site + "/property[@name='SecureBindings']").InnerText);
			string ssl = site + "/key[@name='ROOT']/property[@name='AccessSSLFlags']";
			Assert.Equal("8", web.Store("metabase").SelectSingleNode(ssl).InnerText);
			Assert.Contains("Common Name: ssl.w3svc.test E-mail: Issuer: Minonex Test CA", admin.Get("siteadmin/services/w3svc/ssl_view.aspx").Text);

			string edit = "siteadmin/services/w3svc/ssl_edit.aspx";
			admin.Get(edit).Post(edit, admin.Button("Save"), "Save");
			Assert.Equal("0", web.Store("metabase").SelectSingleNode(ssl).InnerText);
			admin.Get(edit).Post(edit, admin.Button("Revoke"), "Revoke");
			Assert.Null(web.Store("metabase").SelectSingleNode(site + "/property[@name='SSLCertHash']"));

			string uninstall = "siteadmin/services/w3svc/ssl_uninstall.aspx";
			MailPagesTests.OnRow(admin.Get(uninstall), uninstall, "ssl.w3svc.test", "remove");
			Assert.DoesNotContain("ssl.w3svc.test", admin.Get(uninstall).Text);
		}

		// An ASP component uploaded from its page and removed: a file that is no DLL is refused on the page; a DLL is
		// stored on the server and registered (regsvr32), listed, and the same name again is refused by the server,
		// the file being there; removing it unregisters it. (The page takes the name after the last backslash of the
		// client's path, as IE sent it; Mono hands over "C:\dir\x.dll" as "x.dll", so the files are named "\x" here.)
		[Fact]
		public void AnAspComponentIsUploadedRegisteredAndRemoved()
		{
			string query;
			ResourceData server;
			ServiceComponentKey w3svc;
			IspOnServer(out query, out server, out w3svc);
			// the server keeps it under the installation's Components folder (run/wvh here; the engine maps its Windows path)
			string stored = System.IO.Path.Combine(ProgramTests.Wvh, "Components/w3t.dll");
			try
			{
				Browser isp = web.Isp();
				string upload = "ispadmin/services/w3svc/uploadComponents.aspx?" + query;
				Assert.Contains("Selected file is not a dll/ocx file",
					isp.Get(upload).Upload(upload, "Upload", new string[] { "uploadgeneral", @"\notes.txt", "\u0001\u0002" }).Text);
				isp.Get(upload).Upload(upload, "Upload", new string[] { "uploadgeneral", @"\w3t.dll", "MZ" });
				Assert.Contains("w3t.dll", isp.Get("ispadmin/services/w3svc/listComponents.aspx").Page);
				Assert.NotNull(web.Store("components").SelectSingleNode("/components/component[@path='" + stored + "']"));
				ExceptionDetails again = Cause(delegate { web.Engine("admin", "minonex").InvokeSvcMethodOnServer(server, w3svc, "uploadStandardComponent", new byte[] { 77, 90 }, "w3t.dll"); });
				Assert.Equal("The component w3t.dll is uploaded already", again.Format);

				isp.Get("ispadmin/services/w3svc/removeComponents.aspx?componentName=w3t.dll");
				Assert.DoesNotContain("w3t.dll", isp.Get("ispadmin/services/w3svc/listComponents.aspx").Page);
				Assert.Null(web.Store("components").SelectSingleNode("/components/component[@path='" + stored + "']"));
			}
			finally
			{
				System.IO.File.Delete(stored);
			}
		}

		static string[] Concat(string[] fields, params string[] more)
		{
			string[] all = new string[fields.Length + more.Length];
			fields.CopyTo(all, 0);
			more.CopyTo(all, fields.Length);
			return all;
		}

		// A host header, a subdomain and a MIME type added from their pages: a host header that is not a
		// domain name is refused on the page; the others reach the site's IIS web site (its bindings, its MIME
		// map) and the subdomain's own site, in the metabase.
		[Fact]
		public void HostHeadersSubdomainsAndMimeTypesAreAddedFromTheirPages()
		{
			int vscid;
			Browser admin = WebSite("hh", out vscid);
			string create = "siteadmin/services/w3svc/create_hostheader.aspx";
			admin.Get(create + "?vscid=" + vscid);
			admin.Post(create, admin.Field("name"), "shop", admin.Button("Add"), "Add");
			Assert.Contains("Host Header Name: - Invalid domain name.", admin.Text);
			admin.Post(create, admin.Field("name"), "shop.hh.site.test", admin.Field("port"), "8080", admin.Button("Add"), "Add");
			Assert.Contains("127.0.0.1:8080:shop.hh.site.test", IisSite("hh.w3svc.test"));

			create = "siteadmin/services/w3svc/create_subdomain.aspx";
			admin.Get(create);
			admin.Post(create, admin.Field("name"), "blog", admin.Button("Add"), "Add");
			Assert.Contains("blog.hh.w3svc.test", IisSite("blog.hh.w3svc.test"));
			// the edit page opened with no subdomain chosen shows its error
			Assert.Equal(200, admin.Get("siteadmin/services/w3svc/edit_subdomain.aspx").Status);

			create = "siteadmin/services/w3svc/create_mimetype.aspx";
			admin.Get(create);
			admin.Post(create, admin.Field("extension"), ".w3t", admin.Field("mimetype"), "text/plain", admin.Button("Add"), "Add");
			Assert.Contains("\".w3t\" type=\"text/plain\"", IisSite("hh.w3svc.test"));
		}

		// A virtual directory added from its page: one without its name and folder is refused on the page
		// (the form's rows are mandatory), so is the File Manager's FMWeb, and one whose content folder the
		// site does not have is refused by the web server's plug-in; the list page lists the site's.
		[Fact]
		public void AVirtualDirectoryIsRefusedFromItsPageWithoutItsFolder()
		{
			int vscid;
			Browser admin = WebSite("vd", out vscid);
			string create = "siteadmin/services/w3svc/create_virtualdir.aspx?dir=/&vscid=" + vscid;
			admin.Get(create);
			admin.Post(create, admin.Button("Add"), "Add");
			Assert.Contains("Virtual Directory: is required. Home Directory: is required.", admin.Text);
			admin.Post(create, admin.Field("name"), "FMWeb", admin.Field("homedir"), "docs", admin.Button("Add"), "Add");
			Assert.Contains("fmweb is reserved by Minonex File Manager.", admin.Text);
			admin.Post(create, admin.Field("name"), "docs", admin.Field("homedir"), "docs", admin.Button("Add"), "Add");
			Assert.Contains("Failed to add the virtual directory", admin.Text);
			Assert.Contains("The specified content directory does not exist.", admin.Text);
			// one on a folder of the site (its full path) is added and the list page lists it
			string home = (string) web.Engine("adm-vd", "pw").GetSiteInfo(new OUKey("vd.w3svc.test")).Services[0].VirtualService.config["homedir"];
			System.IO.Directory.CreateDirectory(home.Replace('\\', '/') + "/Inetpub/wwwroot/docs");
			admin.Get(create).Post(create, admin.Field("name"), "docs", admin.Field("homedir"), home + @"\Inetpub\wwwroot\docs", admin.Button("Add"), "Add");
			Assert.DoesNotContain("Failed", admin.Text);
			Assert.Contains("docs", admin.Get("siteadmin/services/w3svc/list_virtualdir.aspx?vscid=" + vscid).Text);
		}

		/// <summary>A site's user to add, with Web Hosting's web server (password "pw").</summary>
		static UserInfo WebUser(string name)
		{
			return EngineFixture.User(name, "WebHosting", "w3svc");
		}

		// A user of a site with the web server opens the web overview of their component: its settings
		// as the engine keeps them.
		[Fact]
		public void AUsersWebOverviewShowsTheirWebSettings()
		{
			int vscid;
			WebSite("uo", out vscid);
			web.Engine("adm-uo", "pw").AddUser(WebUser("uo-ann"));
			int vscuid = 0;
			foreach (VirtualServiceUserInfo added in web.Engine("adm-uo", "pw").GetUserInfo(new UserKey("uo-ann")).Services)
			{
				foreach (VirtualServiceComponentUserData component in added.Components)
				{
					if (component.ComponentName == "w3svc")
						vscuid = component.VirtualServiceComponentUserID.ID;
				}
			}
			Browser ann = new Browser(web.Base).Get("login/testlogin.aspx?user=uo-ann&password=pw");
			// the user's home links the service's component pages (an enabled service's shortcuts)
			Assert.Contains("/admin/useradmin/services/w3svc/overview.aspx?vcsid=", ann.Get("useradmin/").Page);
			Assert.Contains("Web Settings Service Details Message:", ann.Get("useradmin/services/w3svc/overview.aspx?vscuid=" + vscuid).Text);
			// the link to the user's pages: their URL, which their plug-in sets
			Assert.Contains("_URL\"><a href=/uo-ann target=new>", ann.Page);
		}

		// A site's user with the web server suspended and resumed: the user's folder on the site (the virtual
		// directory ROOT/<user> of the site's IIS site on <home>\inetpub\wwwroot\<user>, which the user's plug-in
		// makes, visited as the user's own anonymous account) is shut and opened (accessread); deleting the user
		// removes it and that account, not the site's.
		[Fact]
		public void AUsersWebFolderIsShutWhileTheUserIsSuspended()
		{
			int vscid;
			WebSite("us", out vscid);
			IProvEngineConn admin = web.Engine("adm-us", "pw");
			admin.AddUser(WebUser("us-ann"));
			string folder = "//key[@class='IIsWebServer'][property[@name='ServerComment']/string='us.w3svc.test']/key[@name='ROOT']/key[@name='us-ann']";
			Assert.EndsWith(@"\ROOT\inetpub\wwwroot\us-ann", web.Store("metabase").SelectSingleNode(folder + "/property[@name='Path']").InnerText);
			string visitor = "/accounts/user[@name='" + web.Store("metabase").SelectSingleNode(folder + "/property[@name='AnonymousUserName']").InnerText + "']";
			string siteVisitor = "/accounts/user[@name='W#" + web.Engine("admin", "minonex").GetSiteInfo(new OUKey("us.w3svc.test")).Site.OUID.ID + "']";
			Assert.NotEqual(siteVisitor, visitor);
			Assert.NotNull(web.Store("accounts").SelectSingleNode(visitor));
			admin.SuspendUser(new UserKey("us-ann"));
			Assert.Equal("false", web.Store("metabase").SelectSingleNode(folder + "/property[@name='accessread']").InnerText);
			admin.ResumeUser(new UserKey("us-ann"));
			Assert.Equal("true", web.Store("metabase").SelectSingleNode(folder + "/property[@name='accessread']").InnerText);
			admin.DeleteUser(new UserKey("us-ann"), false);
			Assert.Null(web.Store("metabase").SelectSingleNode(folder));
			Assert.Null(web.Store("accounts").SelectSingleNode(visitor));
			Assert.NotNull(web.Store("accounts").SelectSingleNode(siteVisitor));
		}

		// The site administrator adds subdomains on the subdomain page up to the site's limit (its IIS site for
		// <name>.<site> in the metabase); one past the limit is refused with the page's error. The site's
		// deletion removes them.
		[Fact]
		public void ASubdomainPastTheSitesLimitIsRefusedOnItsPage()
		{
			VirtualServiceComponentData w3svc = new VirtualServiceComponentData();
			w3svc.ComponentName = "w3svc";
			w3svc.config = new EDictionary();
			w3svc.config["MaxSubDomains"] = 1;
			VirtualServiceComponentKey key = web.AddSite("sd.w3svc.test", "sd", w3svc);
			int vscid = key.ID;
			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-sd&password=pw");
			string create = "siteadmin/services/w3svc/create_subdomain.aspx?vscid=" + vscid;
			admin.Get(create).Post(create, admin.Field("name"), "blog", admin.Button("Add"), "Add");
			System.Xml.XmlElement blog = (System.Xml.XmlElement) web.Store("metabase").SelectSingleNode("//key[@class='IIsWebServer'][property[@name='ServerComment']/string='blog.sd.w3svc.test']");
			Assert.NotNull(blog);
			admin.Get(create).Post(create, admin.Field("name"), "shop", admin.Button("Add"), "Add");
			Assert.Contains("Failed to add the subdomain", admin.Text);
			Assert.Contains("The site sd.w3svc.test has 1 subdomains, its limit", admin.Text);
			Assert.Null(web.Store("metabase").SelectSingleNode("//key[@class='IIsWebServer'][property[@name='ServerComment']/string='shop.sd.w3svc.test']"));
			// the site's deletion takes its subdomains' IIS sites and its anonymous account with it
			string anonymous = "W#" + web.Engine("admin", "minonex").GetSiteInfo(new OUKey("sd.w3svc.test")).Site.OUID.ID;
			Assert.NotNull(web.Store("accounts").SelectSingleNode("/accounts/user[@name='" + anonymous + "']"));
			web.Engine("admin", "minonex").DeleteSite(new OUKey("sd.w3svc.test"), false);
			Assert.Null(web.Store("metabase").SelectSingleNode("//key[@class='IIsWebServer'][@name='" + blog.GetAttribute("name") + "']"));
			Assert.Null(web.Store("accounts").SelectSingleNode("/accounts/user[@name='" + anonymous + "']"));
		}

		// An error page uploaded from its page (multipart) is kept in the site's CustomErrorFiles folder; the
		// same name again is refused.
		[Fact]
		public void AnErrorFileIsUploadedFromItsPage()
		{
			int vscid;
			WebSite("ef", out vscid);
			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-ef&password=pw");
			string upload = "siteadmin/services/w3svc/upload_errorfile.aspx?vscid=" + vscid;
			// (a name of its own)
			string name = "e" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".htm";
			admin.Get(upload).Upload(upload, "Upload", new string[] { "custerrfile", @"\" + name, "<h1>" }, "saveas", name);
			string stored = System.IO.Path.Combine(ProgramTests.Wvh, "sitedata/Domains/ef.w3svc.test/ROOT/Inetpub/wwwroot/CustomErrorFiles/" + name);
			Assert.Equal("<h1>", System.IO.File.ReadAllText(stored));
			Assert.Contains("File Already Exist with this name.",
				admin.Get(upload).Upload(upload, "Upload", new string[] { "custerrfile", @"\" + name, "<h1>" }, "saveas", name).Text);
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
			// a footer file must be in the site's web folder
			Assert.Contains("The specified footer file doesn't exists.", admin.Text);
			admin.Get(edit);
			admin.Post(edit, admin.Field("Timeout"), "600", admin.Field("DefaultDocument"), "index.php", admin.Field("Read"), "on",
				admin.Field("Write"), "on", admin.Field("DocFooterFile"), "default.htm", admin.Button("Save"), "Save");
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
	// Enabling the web server on a site, from README's start (the default catalogue).
	[Collection("Web")]
	public class W3svcSiteTests
	{
		private WebFixture web;

		public W3svcSiteTests(WebFixture web)
		{
			this.web = web;
		}

		// The site's plug-ins are created together, PHP's imports of w3svc's exports bound (no warning), and
		// w3svc's Provision makes the site's IIS web site, bound to the site's name and its www. name, with
		// its anonymous Windows account.
		[Fact]
		public void EnablingTheWebServerMakesTheSitesIisSiteWithPhpBound()
		{
			ProvEngineConn admin = web.Engine("admin", "minonex");
			admin.AddSite(EngineFixture.Site("on.w3svc.test", "WebHosting", "w3svc", "php"), EngineFixture.Admin("w3on"));
			foreach (ActionLogEntryData entry in admin.GetActionLogList(new SearchObject()).entries)
				Assert.DoesNotContain("nothing exports", entry.Description);

			System.Xml.XmlElement site = (System.Xml.XmlElement) web.Store("metabase").SelectSingleNode(
				"//key[@class='IIsWebServer'][property[@name='ServerComment']/string='on.w3svc.test']");
			Assert.NotNull(site);
			string bindings = site.SelectSingleNode("property[@name='ServerBindings']").InnerText;
			Assert.Contains(":80:on.w3svc.test", bindings);
			Assert.Contains(":80:www.on.w3svc.test", bindings);
			Assert.NotNull(web.Store("accounts").SelectSingleNode("/accounts/user[@name='W#" + admin.GetSiteInfo(new OUKey("on.w3svc.test")).Site.OUID.ID + "']"));
			admin.DeleteSite(new OUKey("on.w3svc.test"), false);
		}
	}
}

namespace Minonex.Tests
{
	// programs/DefaultCertInstaller (027) run as a process, as the installation runs it, in a folder of its own that
	// holds the DefaultCertificateImporter.exe it starts: SSLManager writes the openssl config, openssl makes the
	// server's default certificate and its PFX, the importer adds it to the machine's store and CertManager assigns it
	// to the Default Web Site, to which the installer gives its secure binding and requires SSL.
	public class DefaultCertInstallerTests
	{
		/// <summary>Runs the installer; the default certificate's thumbprint (its cacert.pem).</summary>
		internal static string Install()
		{
			string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dci-" + Guid.NewGuid().ToString("N"));
			System.IO.Directory.CreateDirectory(dir);
			try
			{
				string programs = System.IO.Path.Combine(ProgramTests.Root, "programs");
				foreach (string file in new string[] { "DefaultCertificateImporter.exe", "BouncyCastle.Cryptography.dll" })
					System.IO.File.Copy(System.IO.Path.Combine(programs, "DefaultCertificateImporter/bin/Debug/net48/" + file), System.IO.Path.Combine(dir, file));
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
				string config = System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "\\site.cnf"));
				Assert.Contains("CN                     = Default Web Site", config);
				// (the key's password is made for the run, not one the code holds)
				Assert.DoesNotContain("output_password        = minonex", config);
				return new System.Security.Cryptography.X509Certificates.X509Certificate2(System.IO.Path.Combine(dir, "\\cacert.pem")).Thumbprint;
			}
			finally
			{
				System.IO.Directory.Delete(dir, true);
			}
		}

		/// <summary>Puts the Default Web Site back as seeded: no certificate, secure binding or SSL required (for the tests after).</summary>
		internal static void Restore()
		{
			System.DirectoryServices.DirectoryEntry site = new System.DirectoryServices.DirectoryEntry("IIS://localhost/W3SVC/1");
			foreach (string property in new string[] { "SSLCertHash", "SSLStoreName", "SecureBindings", "AccessSSLFlags" })
				site.Properties[property].Clear();
			site.CommitChanges();
			site.Close();
		}

		// The Default Web Site's key in the metabase (the stand-ins' store the tests run with).
		internal static System.Xml.XmlNode DefaultWebSite()
		{
			return WebFixture.ReadStore(null, "metabase").SelectSingleNode("//key[@class='IIsWebServer'][@name='1']");
		}

		// The default certificate is made, imported with its key and assigned; deleting it (SSLManager, by the
		// site's name it was imported under) takes it out of the store.
		[Fact]
		public void TheInstallerAssignsTheDefaultCertificateWhichIsThenDeleted()
		{
			string thumbprint = Install();
			try
			{
				System.Xml.XmlNode site = DefaultWebSite();
				Assert.Equal(thumbprint, BitConverter.ToString(Convert.FromBase64String(site.SelectSingleNode("property[@name='SSLCertHash']").InnerText)).Replace("-", ""));
				Assert.Equal(Minonex.Services.WebHosting.WVHConfig.ServerIP + ":443:", site.SelectSingleNode("property[@name='SecureBindings']").InnerText);
				Assert.Equal("8", site.SelectSingleNode("property[@name='AccessSSLFlags']").InnerText);
				Assert.Equal("Default Web Site", new SSL.SSLManager().GetSiteCertInfo(1)["Issuer"]);
				Assert.False(StoredKey(Installed(thumbprint)).PublicOnly);

				new SSL.SSLManager().DeleteDefaultCertificate("1");
				Assert.Null(Installed(thumbprint));
				Assert.Empty(new SSL.SSLManager().GetSiteCertInfo(1));
			}
			finally
			{
				Restore();
			}
		}

		// The certificate's key as the machine's key set keeps it for Mono's store (the container named by the hex of the
		// certificate's hash, stubs/XENROLLLib/CertificateStore.cs), which must hold it ("Keyset does not exist" else)
		// and be the certificate's. (Not HasPrivateKey: Mono's X509Certificate2 drops a key, one in about a hundred and fifty,
		// whose parameters BTLS refuses to take, one with a leading zero byte.)
		static System.Security.Cryptography.RSACryptoServiceProvider StoredKey(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
		{
			Org.BouncyCastle.X509.X509Certificate parsed = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(certificate.RawData);
			byte[] hash = Org.BouncyCastle.Security.DigestUtilities.CalculateDigest(Org.BouncyCastle.Operators.Utilities.DefaultDigestAlgorithmFinder.Instance
				.Find(parsed.CertificateStructure.SignatureAlgorithm).Algorithm, parsed.GetTbsCertificate());
			System.Security.Cryptography.CspParameters container = new System.Security.Cryptography.CspParameters();
			container.KeyContainerName = BitConverter.ToString(hash).Replace("-", "");
			container.Flags = System.Security.Cryptography.CspProviderFlags.UseMachineKeyStore | System.Security.Cryptography.CspProviderFlags.UseExistingKey;
			System.Security.Cryptography.RSACryptoServiceProvider key = new System.Security.Cryptography.RSACryptoServiceProvider(container);
			Assert.Equal(((System.Security.Cryptography.RSA) certificate.PublicKey.Key).ExportParameters(false).Modulus, key.ExportParameters(false).Modulus);
			return key;
		}

		// The certificate of the machine's personal store with this thumbprint, or null.
		internal static System.Security.Cryptography.X509Certificates.X509Certificate2 Installed(string thumbprint)
		{
			System.Security.Cryptography.X509Certificates.X509Store store = new System.Security.Cryptography.X509Certificates.X509Store(
				System.Security.Cryptography.X509Certificates.StoreName.My, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine);
			store.Open(System.Security.Cryptography.X509Certificates.OpenFlags.ReadOnly);
			try
			{
				foreach (System.Security.Cryptography.X509Certificates.X509Certificate2 certificate in store.Certificates)
				{
					if (certificate.Thumbprint == thumbprint)
						return certificate;
				}
				return null;
			}
			finally
			{
				store.Close();
			}
		}
	}
}
