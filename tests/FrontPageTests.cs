using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.PEConnection;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// The FrontPage pages (issue 18), reached as a user reaches them. The default catalogue names no FrontPage
	// plug-in class: each makes the FrontPage server, which reads the FrontPage Server Extensions' install from
	// the registry (absent here); so the settings are kept by the engine, and the site's status check stops at
	// the missing plug-in.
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
	// Provision, and the plug-in makes the FrontPage server (in-process on an appliance), which reads the
	// FrontPage Server Extensions' install (owsadm.exe's folder) from the registry and fails without it; the
	// engine undoes the site.
	public class FrontPageEngineTests : IClassFixture<FrontPageEngineFixture>
	{
		private FrontPageEngineFixture engine;

		public FrontPageEngineTests(FrontPageEngineFixture engine)
		{
			this.engine = engine;
		}

		[Fact]
		public void EnablingItOnASiteFailsAtTheFrontPageServerExtensionsInstall()
		{
			ProvEngineConn admin = engine.Admin();
			SiteInfo site = EngineFixture.Site("on.fp.test", "WebHosting", "frontpage");
			SDPException failed = Assert.Throws<SDPException>(() => admin.AddSite(site, EngineFixture.Admin("onfp")));
			Assert.Equal("System.NullReferenceException", ((ExceptionDetails) failed.ExcDetails.suberrors[0]).Type);
			Assert.Equal(0, EngineFixture.Step(admin, "Load Minonex.Services.frontpage.Backend.frontpageVirtualServiceComponent").LogLevel);
			Assert.Throws<SDPException>(() => admin.GetSiteInfo(new OUKey("on.fp.test")));
		}
	}
}
