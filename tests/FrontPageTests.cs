using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.PEConnection;
using Minonex.Services.frontpage.Backend;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.WVH.ServicePlugin;
using Xunit;

namespace Minonex.Tests
{
	// The FrontPage pages (issue 18), reached as a user reaches them. The default catalogue names no FrontPage
	// plug-in class (README: its site classes need w3svc's and WebHosting's site classes, left out): so the settings
	// are kept by the engine, and the site's status check stops at the missing plug-in.
	[Collection("Web")]
	public class FrontPagePagesTests
	{
		private WebFixture web;

		public FrontPagePagesTests(WebFixture web)
		{
			this.web = web;
		}

		// The page's link to a path under /admin/ that starts so (and is followed by this), as that path.
		static string Link(Browser page, string start, string after)
		{
			Match m = Regex.Match(page.Page, "href=\"/admin/(" + start + "[^\"]*)\"" + after);
			Assert.True(m.Success, start);
			return HttpUtility.HtmlDecode(m.Groups[1].Value);
		}

		[Fact]
		public void TheIspsGlobalSettingsAreConfiguredAndViewed()
		{
			Browser isp = web.Isp().Get("ispadmin/appliance/service_components.aspx");
			isp.Get(Link(isp, "ispadmin/svc-comp-inst/", ">FrontPage Extensions<"));
			string configure = Link(isp, "ispadmin/services/FrontPage/configureFPSE", "");
			isp.Get(configure);
			Assert.Contains("Configure FrontPage Server Extensions Options Do not use Index Server:", isp.Text);
			isp.Post(configure, isp.Field("NoIndexServer"), "on", isp.Field("ListSystemDSNs"), "on", isp.Button("Save"), "Save");
			Assert.EndsWith("overviewFPSE.aspx", isp.Location);
			isp.Get("ispadmin/services/FrontPage/overviewFPSE.aspx");
			Assert.Contains("FrontPage Server Extensions Settings Do not use Index Server: Restrict Windows account visibility:", isp.Text);
			Assert.Contains("NoIndexServer\" src=\"/admin/images/check.gif\"", isp.Page);
			Assert.Contains("RestrictWindowsAccountVisibility\" src=\"/admin/images/notchecked.gif\"", isp.Page);
			Assert.Contains("ListSystemDSNs\" src=\"/admin/images/check.gif\"", isp.Page);
		}

		[Fact]
		public void ASitesFrontPageIsConfiguredAndViewed()
		{
			VirtualServiceComponentData frontpage = new VirtualServiceComponentData();
			frontpage.ComponentName = "frontpage";
			web.AddSite("fp.site.test", "fp", frontpage);
			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-fp&password=pw").Get("siteadmin/shortcuts.aspx");
			string overview = Link(admin, "siteadmin/services/FrontPage/overviewFPSE", "");
			string configure = Link(admin, "siteadmin/services/FrontPage/configureFPSE", "");
			admin.Get(configure);
			admin.Post(configure, admin.Field("MailReplyTo"), "reply@fp.site.test", admin.Field("SMTPHost"), "mail.fp.site.test",
				admin.Button("Save"), "Save");
			Assert.EndsWith("overviewFPSE.aspx", admin.Location);
			admin.Get(overview);
			Assert.Contains("Status: The plug-in for frontpage is not installed Settings Enable Authoring: Require SSL for Authoring:", admin.Text);
			Assert.Contains("Mail Reply-To Address: reply@fp.site.test Mail Sender Address: SMTP Mail Server: mail.fp.site.test", admin.Text);
			Assert.Contains("EnableAuthoring\" src=\"/admin/images/notchecked.gif\"", admin.Page);
			web.Engine("admin", "minonex").DeleteSite(new OUKey("fp.site.test"), true);
		}

		// The user's page names the FrontPage login that the back end's user Provision records (none here).
		[Fact]
		public void AUsersFrontPageView()
		{
			VirtualServiceComponentData frontpage = new VirtualServiceComponentData();
			frontpage.ComponentName = "frontpage";
			web.AddSite("fpu.site.test", "fpu", frontpage);
			UserInfo info = new UserInfo();
			info.User.UserName = "fpu-ann";
			info.User.Password = "pw";
			info.User.Enabled = true;
			VirtualServiceUserInfo hosting = new VirtualServiceUserInfo();
			hosting.Name = "WebHosting";
			VirtualServiceComponentUserData user = new VirtualServiceComponentUserData();
			user.ComponentName = "frontpage";
			user.config = new EDictionary();
			hosting.Components = new VirtualServiceComponentUserData[] { user };
			info.Services = new VirtualServiceUserInfo[] { hosting };
			web.Engine("adm-fpu", "pw").AddUser(info);
			Browser ann = new Browser(web.Base).Get("login/testlogin.aspx?user=fpu-ann&password=pw").Get("useradmin/default.aspx");
			ann.Get(Link(ann, "useradmin/services/FrontPage/", ""));
			Assert.Contains("FrontPage To publish content using FrontPage you need to login through FrontPage.", ann.Text);
			Assert.Contains("A login name \"\" has been created for you.", ann.Text);
			web.Engine("admin", "minonex").DeleteSite(new OUKey("fpu.site.test"), true);
		}
	}

	// The engine stand-in with a copy of the catalogue whose frontpage component names its site-level class.
	public class FrontPageEngineFixture : CatalogueHostFixture
	{
		protected override void Name(XmlDocument catalogue)
		{
			XmlElement component = (XmlElement) catalogue.SelectSingleNode("/engine/service[@name='WebHosting']/component[@name='frontpage']");
			component.SetAttribute("vsc", "Minonex.Services.frontpage.Backend.frontpageVirtualServiceComponent");
		}
	}

	// FrontPage's back end as the engine runs it: enabling it on a site makes the site's plug-in for its
	// Provision (the plug-in makes the FrontPage server in-process on an appliance, over the seeded install);
	// Provision reads the site's IIS index that w3svc's site class exports, which the catalogue leaves out, and
	// fails without it; the engine undoes the site.
	public class FrontPageEngineTests : IClassFixture<FrontPageEngineFixture>
	{
		private FrontPageEngineFixture engine;

		public FrontPageEngineTests(FrontPageEngineFixture engine)
		{
			this.engine = engine;
		}

		[Fact]
		public void EnablingItOnASiteFailsWithoutTheWebServersSiteIndex()
		{
			ProvEngineConn admin = engine.Admin();
			SiteInfo site = EngineFixture.Site("on.fp.test", "WebHosting", "frontpage");
			SDPException failed = Assert.Throws<SDPException>(() => admin.AddSite(site, EngineFixture.Admin("onfp")));
			Assert.Equal("System.NullReferenceException", ((ExceptionDetails) failed.ExcDetails.suberrors[0]).Type);
			Assert.Equal(0, EngineFixture.Step(admin, "Provision frontpage for on.fp.test").LogLevel);
			Assert.Throws<SDPException>(() => admin.GetSiteInfo(new OUKey("on.fp.test")));
		}
	}
}

namespace Minonex.Tests
{
	// FrontPage's site and user back ends in-process, as the engine wires them (w3svc's and WebHosting's exports of
	// the site), over the FrontPage Server Extensions' install the start command seeds (owsadm's stand-in, keeping
	// the extended servers in the stand-ins' store). A site's Provision makes the site's Windows group (WinNT://)
	// before it extends its IIS server, which stops it here; the jobs after it run on a server extended as that
	// Provision would (owsadm install, run here as the server's administrator would).
	public class FrontPageBackEndTests
	{
		// What w3svc, WebHosting and the engine's configuration manager export to FrontPage for the site.
		public class SiteExports
		{
			private int m_Index;

			public SiteExports(int index)
			{
				m_Index = index;
			}

			[Export]
			public int Index
			{
				get { return m_Index; }
			}

			[Export]
			public string SubDomainList
			{
				get { return ""; }
			}

			// raised by w3svc when a subdomain is added or removed (not here: its subdomains are IIS sites)
			[Export]
			public Minonex.Services.w3svc.Backend.W3svcVirtualServiceComponent.SubDomainEvent AddedSubDomain = null;

			[Export]
			public Minonex.Services.w3svc.Backend.W3svcVirtualServiceComponent.SubDomainEvent DeletedSubDomain = null;

			[Export]
			public string AnonymousUserName
			{
				get { return "IUSR_fp" + m_Index; }
			}

			[Export]
			public bool IsIpbased
			{
				get { return false; }
			}

			[Export]
			public string homedir
			{
				get { return Path.Combine(Path.GetTempPath(), "fp" + m_Index); }
			}

			[Export]
			public void ResetVSPermissions()
			{
			}

			[Export]
			public UserData GetMainAdminData(OUKey ouid)
			{
				UserData admin = new UserData();
				admin.UserName = "adm-fp" + m_Index;
				return admin;
			}
		}

		static PluginWiring Wiring(int index)
		{
			PluginWiring wiring = new PluginWiring();
			SiteExports site = new SiteExports(index);
			wiring.AddExporter("w3svc", site);
			wiring.AddExporter("WebHosting", site);
			wiring.AddExporter("ConfigManager", site);
			return wiring;
		}

		static frontpageVirtualServiceComponent Site(int index)
		{
			SiteData site = new SiteData();
			site.Name = "fp" + index + ".test";
			site.AdminUserName = "adm-fp" + index;
			site.OUID = new OUKey(index);
			VirtualServiceComponentData data = new VirtualServiceComponentData();
			data.ComponentName = "frontpage";
			data.ServerName = "localhost";
			data.SiteName = site.Name;
			data.OUID = site.OUID;
			data.config = new EDictionary();
			PluginWiring wiring = Wiring(index);
			frontpageVirtualServiceComponent plugin = (frontpageVirtualServiceComponent) wiring.Create("frontpage", typeof(frontpageVirtualServiceComponent), data, null, site);
			Assert.Empty(wiring.Wire(plugin));
			return plugin;
		}

		// The site's IIS server extended as the site's Provision does past its Windows group.
		static void Extend(int index)
		{
			string exe = Path.Combine(ProgramTests.Root, "stubs/owsadm/bin/owsadm.exe");
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" -o install -m /LM/W3SVC/" + index + " -u adm-fp" + index + " -sp PUBLISH");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			using (Process p = Process.Start(info))
			{
				p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				Assert.Equal(0, p.ExitCode);
			}
		}

		// The extended IIS server of that index in the store, or null.
		static System.Xml.XmlNode Server(int index)
		{
			return WebFixture.ReadStore(null, "frontpage").SelectSingleNode("/frontpage/server[@name='/LM/W3SVC/" + index + "']");
		}

		// Adding a site with FrontPage: its Provision makes the site's Windows group first, which fails here
		// (WinNT://), so its IIS server is not extended.
		[Fact]
		public void ASitesProvisionStopsAtItsWindowsGroup()
		{
			frontpageVirtualServiceComponent site = Site(3901);
			Exception failed = Assert.ThrowsAny<Exception>(() => site.Provision());
			Assert.IsType<UriFormatException>(failed);
			Assert.Contains("System.DirectoryServices.DirectoryEntry", failed.StackTrace);
			Assert.Null(Server(3901));
		}

		// The site administrator's configure page saves the site's settings into its web; the overview's status
		// is owsadm's check: the extensions installed, or its error where they are not.
		[Fact]
		public void ASitesSettingsGoToItsWebAndItsStatusIsChecked()
		{
			frontpageVirtualServiceComponent site = Site(3902);
			Exception status = Assert.ThrowsAny<Exception>(() => PluginLoader.InvokeSvcMethod(site, "CheckFrontPageExtensions", new object[0]));
			Assert.Equal("Error: the virtual server /LM/W3SVC/3902 is not extended with the FrontPage Server Extensions", status.InnerException != null ? status.InnerException.Message.Trim() : status.Message.Trim());

			Extend(3902);
			try
			{
				PluginLoader.InvokeSvcMethod(site, "CheckFrontPageExtensions", new object[0]);
				EDictionary old = new EDictionary();
				site.config.MailReplyTo = "reply@fp3902.test";
				site.config.EnableAuthoring = true;
				PluginLoader.UpdateItems(site, new string[] { "MailReplyTo", "EnableAuthoring" }, old);
				Assert.Equal("reply@fp3902.test", ((System.Xml.XmlElement) Server(3902).SelectSingleNode("property[@name='MailReplyTo']")).GetAttribute("value"));
				Assert.Equal("enabled", ((System.Xml.XmlElement) Server(3902).SelectSingleNode("property[@name='Authoring']")).GetAttribute("value"));
				site.config.MailReplyTo = "";
				PluginLoader.UpdateItems(site, new string[] { "MailReplyTo" }, old);
				Assert.Null(Server(3902).SelectSingleNode("property[@name='MailReplyTo']"));
			}
			finally
			{
				site.Destroy();
			}
		}

		// A site user given FrontPage authoring becomes an author of the site's web, and stops being one when
		// it is taken away. (The user's Provision, which makes the user's subweb, adds the user to the site's
		// Windows group first, which fails here.)
		[Fact]
		public void AUserGivenAuthoringBecomesAnAuthorOfTheSitesWeb()
		{
			Extend(3903);
			frontpageVirtualServiceComponent site = Site(3903);
			try
			{
				UserData ann = new UserData();
				ann.UserName = "ann";
				VirtualServiceComponentUserData data = new VirtualServiceComponentUserData();
				data.ComponentName = "frontpage";
				data.ServerName = "localhost";
				data.SiteName = "fp3903.test";
				data.config = new EDictionary();
				PluginWiring wiring = Wiring(3903);
				Type type = typeof(frontpageVirtualServiceComponent).Assembly.GetType("Minonex.Services.frontpage.Backend.frontpageVirtualServiceComponentUser");
				VirtualServiceComponentUser user = (VirtualServiceComponentUser) wiring.Create("frontpage", type, data, site, null, null, ann);
				Minonex.Services.FrontPage.FrontPageVSCUConfig config = (Minonex.Services.FrontPage.FrontPageVSCUConfig) type.GetField("config").GetValue(user);
				config.ContentUploader = true;
				PluginLoader.UpdateItems(user, new string[] { "ContentUploader" }, new EDictionary());
				Assert.Equal("ann", Server(3903).SelectSingleNode("role[@name='author']/user").InnerText);
				config.ContentUploader = false;
				PluginLoader.UpdateItems(user, new string[] { "ContentUploader" }, new EDictionary());
				Assert.Null(Server(3903).SelectSingleNode("role[@name='author']/user"));
			}
			finally
			{
				site.Destroy();
			}
		}

		// Removing FrontPage from a site uninstalls the extensions from its IIS server (removing the site's Windows
		// group after it fails here, a warning of the action log).
		[Fact]
		public void RemovingFrontPageUninstallsTheExtensions()
		{
			Extend(3904);
			Assert.NotNull(Server(3904));
			Site(3904).Destroy();
			Assert.Null(Server(3904));
		}
	}
}
