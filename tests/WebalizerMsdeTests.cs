using System;
using System.Text.RegularExpressions;
using System.Web;
using LanmeFen;
using LanmeFen.WVH;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// Webalizer and MSDE on a site from README's start: Webalizer's reports (the site's webalizer virtual directory
	// in the IIS metabase, the report page) and MSDE's database, which stops at SQL Server (not stood in).
	[Collection("Web")]
	public class WebalizerMsdeTests
	{
		private WebFixture web;

		public WebalizerMsdeTests(WebFixture web)
		{
			this.web = web;
		}

		// A site with Webalizer gets the reports' virtual directory under its web site's ROOT, on the reports folder
		// of its home; its administrator's report page gives the reports' address and account.
		[Fact]
		public void ASitesWebalizerReportsHaveTheirDirectoryAndPage()
		{
			web.Engine("admin", "minonex").AddSite(EngineFixture.Site("stats.web.test", "WebHosting", "w3svc", "webalizer"), EngineFixture.Admin("stats"));
			System.Xml.XmlNode path = web.Store("metabase").SelectSingleNode("/metabase/key[@name='W3SVC']/key[property[@name='ServerComment']/string='stats.web.test']"
				+ "/key[@name='ROOT']/key[@name='webalizer']/property[@name='path']/string");
			Assert.EndsWith(@"\Domains\stats.web.test\ROOT\reports", path.InnerText);

			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-stats&password=pw").Get("siteadmin/shortcuts.aspx");
			admin.Get(HttpUtility.HtmlDecode(Regex.Match(admin.Page, "href=\"/admin/(siteadmin/services/Webalizer/Reports.aspx[^\"]*)\"").Groups[1].Value));
			Assert.Contains("Log in to the reports as \"adm-stats\" with the password of your control panel account. "
				+ "The Webalizer reports of your site: http://www.stats.web.test/webalizer", admin.Text);
			web.Engine("admin", "minonex").DeleteSite(new OUKey("stats.web.test"), false);
		}

		// A site added with MSDE: its database's Provision gets the site's home folder and anonymous user from Web
		// Hosting and its web server, then connects to SQL Server on this machine, which is not here: the add fails
		// with SQL Server's error and the engine undoes the site.
		[Fact]
		public void ASiteWithMsdeStopsAtSqlServerAndIsUndone()
		{
			IProvEngineConn isp = web.Engine("admin", "minonex");
			SiteInfo site = EngineFixture.Site("db.web.test", "WebHosting", "w3svc");
			site.Services = new VirtualServiceInfo[] { site.Services[0], EngineFixture.Site("db.web.test", "msde", "msde").Services[0] };
			SDPException failed = Assert.Throws<SDPException>(() => isp.AddSite(site, EngineFixture.Admin("db")));
			Assert.Equal("System.Data.SqlClient.SqlException", ((ExceptionDetails) failed.ExcDetails.suberrors[0]).Type);
			Assert.Contains("SqlException", EngineFixture.Step(isp, "Provision msde for db.web.test").Exception);
			Assert.Equal(1, EngineFixture.Step(isp, "Destroy WebHosting for db.web.test").LogLevel);
			Assert.Throws<SDPException>(() => isp.GetSiteInfo(new OUKey("db.web.test")));
		}
	}
}
