using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using LanmeFen;
using LanmeFen.WVH;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// Webalizer on a site from README's start: its reports (the site's webalizer virtual directory in the IIS
	// metabase, the report page).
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
	}

	// MSDE from README's start: a site's database and logins on SQL Server (its stand-in, which the start runs), as the
	// ISP and the site's administrator keep them through the control panel and the engine. What the tests read there,
	// they read as the machine's administrator (SqlServerFixture.Scalar).
	[Collection("Web")]
	public class MsdeTests
	{
		private WebFixture web;

		public MsdeTests(WebFixture web)
		{
			this.web = web;
		}

		/// <summary>Adds the site "name.db.test" with Web Hosting, its web server and MSDE; its administrator is adm-name.</summary>
		void Add(string name)
		{
			web.Engine("admin", "minonex").AddSite(Site(name + ".db.test"), EngineFixture.Admin(name));
		}

		static SiteInfo Site(string name)
		{
			SiteInfo site = EngineFixture.Site(name, "WebHosting", "w3svc");
			site.Services = new VirtualServiceInfo[] { site.Services[0], EngineFixture.Site(name, "msde", "msde").Services[0] };
			return site;
		}

		static object Sql(string database, string sql, params object[] namesAndValues)
		{
			return SqlServerFixture.Scalar(database, sql, namesAndValues);
		}

		/// <summary>The site's logins (the administrator's and the web server's anonymous user's) as SQL Server keeps them.</summary>
		static string Logins(string database)
		{
			return Sql(database, "SELECT group_concat(u.name || ':' || l.isntname || ':' || l.denylogin || ':' || u.permission, ' ') "
				+ "FROM sysusers u JOIN syslogins l ON l.name = u.loginname") as string;
		}

		// A site added with MSDE gets its database, its file under the site's home (mssql\data.mdf), the administrator's
		// SQL Server login and the anonymous web user's Windows login, each a user of the database with all its
		// permissions; the site administrator's MSDE page lists the database with its administrator.
		[Fact]
		public void ASiteWithMsdeGetsItsDatabaseAndLogins()
		{
			Add("md1");
			Assert.EndsWith(@"\Domains\md1.db.test\ROOT\mssql\data.mdf", (string) Sql("master", "SELECT filename FROM sysdatabases WHERE name = 'md1_db_test'"));
			string anonymous = (string) Sql("md1_db_test", "SELECT name FROM sysusers WHERE name <> 'adm-md1'");
			Assert.StartsWith(Environment.MachineName + "\\W#", anonymous);
			Assert.Equal("adm-md1:0:0:GRANT " + anonymous + ":1:0:GRANT", Logins("md1_db_test"));

			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-md1&password=pw").Get("siteadmin/shortcuts.aspx");
			admin.Get(HttpUtility.HtmlDecode(Regex.Match(admin.Page, "href=\"/admin/(siteadmin/services/MSDE/overviewMSDE.aspx[^\"]*)\"").Groups[1].Value));
			Assert.Contains("md1_db_test adm-md1", admin.Text);
		}
	}
}
