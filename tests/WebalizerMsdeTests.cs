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
			// The site's web server is the W3SVC key whose ServerComment is the site's name; its
			// ROOT key holds the webalizer virtual directory.
			System.Xml.XmlNode path = web.Store("metabase").SelectSingleNode("/metabase/key[@name='W3SVC']/key[property[@name='ServerComment']/string='stats.web.test']"
				+ "/key[@name='ROOT']/key[@name='webalizer']/property[@name='path']/string");
			Assert.EndsWith(@"\Domains\stats.web.test\ROOT\reports", path.InnerText);

			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-stats&password=pw").Get("siteadmin/shortcuts.aspx");
			// The link's query string comes HTML-encoded in the page (as &amp;), so it is decoded
			// before it is requested.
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
			// Keeps the web server's service first and adds the msde service, taken from a second
			// site built only to yield it.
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
			// Each user becomes "name:isntname:denylogin:permission", joined by spaces. For
			// example, "adm-md1:0:0:GRANT" is the administrator's SQL Server login, and isntname 1
			// marks the Windows login.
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
			// The database has one other user besides the administrator, the anonymous web user,
			// so this picks it.
			string anonymous = (string) Sql("md1_db_test", "SELECT name FROM sysusers WHERE name <> 'adm-md1'");
			Assert.StartsWith(Environment.MachineName + "\\W#", anonymous);
			Assert.Equal("adm-md1:0:0:GRANT " + anonymous + ":1:0:GRANT", Logins("md1_db_test"));

			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-md1&password=pw").Get("siteadmin/shortcuts.aspx");
			admin.Get(HttpUtility.HtmlDecode(Regex.Match(admin.Page, "href=\"/admin/(siteadmin/services/MSDE/overviewMSDE.aspx[^\"]*)\"").Groups[1].Value));
			Assert.Contains("md1_db_test adm-md1", admin.Text);
		}

		// The ISP suspends the site's services on its access page: the anonymous user's login is denied the server and
		// the administrator all permissions in the database; resuming grants them again.
		[Fact]
		public void SuspendingAndResumingTheSiteDeniesAndGrantsItsLogins()
		{
			Add("md2");
			string anonymous = (string) Sql("md2_db_test", "SELECT name FROM sysusers WHERE name <> 'adm-md2'");
			Browser isp = web.Isp().Get("ispadmin/sites/access_control.aspx?siteName=md2.db.test");
			// The form is kept so that the second post starts from the same state. The first post
			// leaves the servicesenabled box unticked, which suspends the site.
			string page = isp.Page;
			isp.Post("ispadmin/sites/access_control.aspx", isp.Button("Save"), "Save");
			// The change reaches SQL Server later, so the check is polled. Suspended means the
			// administrator's permission becomes DENY and the anonymous login gets denylogin 1.
			Assert.True(MailPagesTests.Until(delegate { return Logins("md2_db_test") == "adm-md2:0:0:DENY " + anonymous + ":1:1:GRANT"; }));
			isp.Page = page;
			// Ticking servicesenabled ("on") resumes the site.
			isp.Post("ispadmin/sites/access_control.aspx", isp.Field("servicesenabled"), "on", isp.Button("Save"), "Save");
			Assert.True(MailPagesTests.Until(delegate { return Logins("md2_db_test") == "adm-md2:0:0:GRANT " + anonymous + ":1:0:GRANT"; }));
		}

		// The site administrator's own new password becomes its login's (SQL Server keeps its SHA-1 hash).
		[Fact]
		public void TheAdministratorsNewPasswordReachesItsLogin()
		{
			Add("md3");
			Browser own = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-md3&password=pw").Get("siteadmin/admins/change_own_password.aspx");
			own.Post("siteadmin/admins/change_own_password.aspx", own.Field("oldpassword"), "pw", own.Field("password"), "pw2", own.Field("confirm"), "pw2", own.Button("Save"), "Save");
			// The hash is SHA-1 over the password's UTF-16 (Encoding.Unicode) bytes, compared as
			// "0x" plus 40 uppercase hex digits.
			byte[] hash = System.Security.Cryptography.SHA1.Create().ComputeHash(System.Text.Encoding.Unicode.GetBytes("pw2"));
			Assert.Equal("0x" + BitConverter.ToString(hash).Replace("-", ""), Sql("master", "SELECT password FROM syslogins WHERE name = 'adm-md3'"));
		}

		// The site's export backs its database up into the export's folder; the import restores it (a table's row
		// deleted since comes back) and keeps its users.
		[Fact]
		public void TheSitesExportAndImportBackUpAndRestoreItsDatabase()
		{
			Add("md4");
			// Each batch ends in SELECT 1 so that it yields a scalar for Sql.
			Sql("md4_db_test", "CREATE TABLE notes (note nvarchar(64)); INSERT INTO notes VALUES (N'kept'); SELECT 1");
			IProvEngineConn isp = web.Engine("admin", "minonex");
			// A GUID makes the folder unique to this run, and the finally block removes it
			// whatever the outcome.
			string folder = Path.Combine(Path.GetTempPath(), "minonex-msdeexport-" + Guid.NewGuid().ToString("N"));
			try
			{
				ExportImportOptionsSite options = new ExportImportOptionsSite("md4.db.test", folder, null, false);
				options.WithAllServices = true;
				isp.ExportSites(new ExportImportOptionsSite[] { options });
				// The backup is named after the database, with .dat, in the site's own subfolder
				// of the export.
				Assert.True(File.Exists(Path.Combine(folder, "md4.db.test/md4_db_test.dat")));
				Sql("md4_db_test", "DELETE FROM notes; SELECT 1");
				isp.ImportSites(new ExportImportOptionsSite[] { options });
				Assert.Equal("kept", Sql("md4_db_test", "SELECT note FROM notes"));
				// Both users, the administrator and the anonymous user, come back with GRANT.
				Assert.Equal(2L, Convert.ToInt64(Sql("md4_db_test", "SELECT COUNT(*) FROM sysusers WHERE permission = 'GRANT'")));
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}

		// Removing MSDE from a site, and deleting a site, remove the database (its file and folder) and its logins.
		[Fact]
		public void RemovingMsdeOrDeletingTheSiteRemovesTheDatabaseAndLogins()
		{
			Add("md5");
			Add("md6");
			string[] anonymous = new string[2];
			for (int i = 0; i < 2; i++)
				anonymous[i] = (string) Sql("md" + (5 + i) + "_db_test", "SELECT name FROM sysusers WHERE loginname <> @a", "@a", "adm-md" + (5 + i));
			// The file's path is read now because its sysdatabases row goes with the database.
			string file = (string) Sql("master", "SELECT filename FROM sysdatabases WHERE name = 'md5_db_test'");
			IProvEngineConn isp = web.Engine("admin", "minonex");
			foreach (VirtualServiceInfo service in isp.GetSiteInfo(new OUKey("md5.db.test")).Services)
			{
				// Only the msde service is removed, so md5.db.test itself stays.
				if (service.Name == "msde")
					isp.SiteRemoveServices(new OUKey("md5.db.test"), new VirtualServiceKey[] { service.VirtualService.VirtualServiceID }, false);
			}
			isp.DeleteSite(new OUKey("md6.db.test"), false);
			for (int i = 0; i < 2; i++)
			{
				Assert.Null(Sql("master", "SELECT name FROM sysdatabases WHERE name = @n", "@n", "md" + (5 + i) + "_db_test"));
				Assert.Null(Sql("master", "SELECT name FROM syslogins WHERE name IN (@a, @w)", "@a", "adm-md" + (5 + i), "@w", anonymous[i]));
			}
			// Backslashes become '/' so that GetDirectoryName splits the path on this platform;
			// the file's folder must be gone too.
			Assert.False(Directory.Exists(Path.GetDirectoryName(file.Replace('\\', '/'))));
		}

		// A second site whose database name is taken (a dot and an underscore both give "_"): SQL Server refuses the
		// database, MSDE's Provision drops only a database it made, and the engine undoes the second site; the first
		// site keeps its database.
		[Fact]
		public void ASecondSiteWhoseDatabaseNameIsTakenIsRefused()
		{
			Add("md7");
			IProvEngineConn isp = web.Engine("admin", "minonex");
			// "md7_db.test" gives the same database name, md7_db_test, as md7.db.test.
			Assert.Throws<SDPException>(() => isp.AddSite(Site("md7_db.test"), EngineFixture.Admin("md7b")));
			// The refusal is recorded on the engine's Provision step for the second site.
			Assert.Contains("Database 'md7_db_test' already exists.", EngineFixture.Step(isp, "Provision msde for md7_db.test").Exception);
			Assert.Throws<SDPException>(() => isp.GetSiteInfo(new OUKey("md7_db.test")));
			// The second site's administrator login is not left behind.
			Assert.Null(Sql("master", "SELECT name FROM syslogins WHERE name = 'adm-md7b'"));
			Assert.Equal("adm-md7", Sql("md7_db_test", "SELECT name FROM sysusers WHERE name = 'adm-md7'"));
		}

		// A site whose administrator's login was dropped by hand: deleting it removes the database, then SQL Server
		// refuses the missing login, and MSDE's Destroy leaves the database's removal to a job of SQL Server's agent
		// (msdb), which it starts; the job's step finds the database gone and the failed job is kept.
		[Fact]
		public void ARemovalThatFailsIsLeftToAnAgentJob()
		{
			Add("md8");
			// Dropping the login makes SQL Server refuse it when the site is deleted.
			Sql("master", "EXEC sp_droplogin 'adm-md8'");
			web.Engine("admin", "minonex").DeleteSite(new OUKey("md8.db.test"), false);
			Assert.Null(Sql("master", "SELECT name FROM sysdatabases WHERE name = 'md8_db_test'"));
			// The job is named after the database, and its one step removes the database.
			Assert.Equal("exec sp_dbremove [md8_db_test]", Sql("msdb", "SELECT command FROM sysjobsteps s JOIN sysjobs j ON j.job_id = s.job_id WHERE j.name = 'md8_db_test'"));
			// The job ran after the database was already gone, so it failed and was kept.
			Assert.StartsWith("The job failed. The database 'md8_db_test' does not exist.", (string) Sql("msdb", "SELECT last_run_message FROM sysjobs WHERE name = 'md8_db_test'"));
		}

		// The ISP's MSDE server instance on this server: the plug-in starts and stops SQL Server (MSSQLSERVER) through
		// the service control manager on a Unify install only; this machine is an appliance (WEBppliance), where it
		// refuses, and SQL Server runs on.
		[Fact]
		public void TheIspsStopOfSqlServerIsRefusedOnAnAppliance()
		{
			// The overview page is for the engine's msde server resource.
			string overview = "ispadmin/rm/server/resource_overview.aspx?ResourceID=" + EngineFixture.Server(web.Engine("admin", "minonex"), "msde").id;
			Browser isp = web.Isp().Get(overview);
			// The suspend link's postback target is read from the page, so the post matches what a
			// click would send.
			string target = Regex.Match(isp.Page, "__doPostBack\\('([^']*)','suspendresume\\?suspend'\\)").Groups[1].Value;
			isp.PostBack(overview, target, "suspendresume?suspend");
			Assert.Contains("MSDE cannot be disabled or enabled", isp.Text);
			// SQL Server keeps running after the refused stop.
			Assert.Equal("Running", ((System.Xml.XmlElement) web.Store("services").SelectSingleNode("/services/service[@name='MSSQLSERVER']")).GetAttribute("status"));
		}
	}

	// Ignite from README's start, whose database step made the configuration database: Ignite's installer adds its
	// table there and IgniteUtil its services; a site's Ignite plug-in lists them through the engine's GetDBConnection,
	// and Web Hosting's list of them (its import of that list) gives them too.
	[Collection("Web")]
	public class IgniteTests
	{
		private WebFixture web;

		public IgniteTests(WebFixture web)
		{
			this.web = web;
		}

		[Fact]
		public void ASitesIgniteListsTheServicesOfTheConfigurationDatabase()
		{
			// The installer's exit code is checked before IgniteUtil adds the services to its
			// table.
			ProgramTests.Run("InstallerHost", "Minonex.Service.Ignite.PEInstaller.MainInstaller /sqlserver=(local) /scriptpath=\"" + Path.Combine(ProgramTests.Root, "sql") + "\"");
			Assert.Equal(0, ProgramTests.ExitCode);
			ProgramTests.Run("IgniteUtil", "/i \"" + Path.Combine(ProgramTests.Root, "tests/data/ignite/services.xml") + "\"");
			Minonex.PEConnection.ProvEngineConn admin = web.Engine("admin", "minonex");
			admin.AddSite(EngineFixture.Site("ignite.web.test", "WebHosting", "ignite"), EngineFixture.Admin("ignite"));

			Minonex.Services.Ignite.IgniteTypeData[] types = (Minonex.Services.Ignite.IgniteTypeData[]) admin.InvokeSvcMethodOnSite(
				FrontPagePagesTests.Component(admin, "ignite.web.test", "ignite"), "GetIgniteTypeDataList");
			// The services come back in the order blog, then shop.
			Assert.Equal(new string[] { "blog", "shop" }, new string[] { types[0].AspID, types[1].AspID });
			Assert.Equal("http://shop.example/add", types[1].AddURL);
			System.Collections.IDictionary[] list = (System.Collections.IDictionary[]) admin.InvokeSvcMethodOnVirtualService(
				admin.GetSiteInfo(new OUKey("ignite.web.test")).Services[0].VirtualService.VirtualServiceID, "GetIgniteTypeList");
			Assert.Equal("Blog", list[0]["Caption"]);
			admin.DeleteSite(new OUKey("ignite.web.test"), false);
		}
	}
}
