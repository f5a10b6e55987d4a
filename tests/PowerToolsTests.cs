using System;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.IO;
using LanmeFen;
using LanmeFen.DataBase;
using Minonex.PEConnection;
using Minonex.Services.MySQL.backend;
using Minonex.Services.PowerTools;
using LanmeFen.WVH;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// Power Tools as a site's administrator runs them: the tool this installation ships (powertools/guestbook,
	// its type in the configuration database on SQL Server's stand-in) offered by the add-site wizard, installed into
	// the site (its files from the archive, its MySQL database and user on MariaDB), listed, shown, edited, removed,
	// exported and imported, and removed with the site.
	[Collection("Web")]
	public class PowerToolsPagesTests
	{
		private const string PAGES = "siteadmin/services/PowerTools/";
		private WebFixture web;

		public PowerToolsPagesTests(WebFixture web)
		{
			this.web = web;
		}

		/// <summary>
		/// A site "pt&lt;name&gt;.site.test" with the web server and Power Tools offering the guestbook (type 1), added
		/// through the engine; its administrator's browser on the tools' list.
		/// </summary>
		Browser Site(string name)
		{
			// Component 1 is powertools, following the order given to EngineFixture.Site. Its
			// PowerToolList offers type 1, the guestbook.
			IProvEngineConn isp = web.Engine("admin", "minonex");
			SiteInfo site = EngineFixture.Site("pt" + name + ".site.test", "WebHosting", "w3svc", "powertools");
			site.Services[0].VirtualServiceComponents[1].config = new EDictionary();
			site.Services[0].VirtualServiceComponents[1].config["PowerToolList"] = new int[] { 1 };
			isp.AddSite(site, EngineFixture.Admin("pt" + name));
			// Open appends ".site.test" and logs in as "adm-" followed by the name given.
			return Open("pt" + name);
		}

		Browser Open(string admin)
		{
			// Stays 0 if the site has no powertools component.
			int vscid = 0;
			foreach (VirtualServiceComponentData data in web.Engine("admin", "minonex").GetSiteInfo(new OUKey(admin + ".site.test")).Services[0].VirtualServiceComponents)
			{
				if (data.ComponentName == "powertools")
					vscid = data.VirtualServiceComponentID.ID;
			}
			Browser browser = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-" + admin + "&password=pw");
			return browser.Get(PAGES + "ListPowerTools.aspx?vscid=" + vscid);
		}

		/// <summary>Installs the guestbook with the database password "db-pw" (and these fields), as the install page's Add does.</summary>
		static Browser Install(Browser admin, params string[] idsAndValues)
		{
			// The install page is fetched first because Field names the form's fields as that page
			// renders them.
			admin.Get(PAGES + "Install.aspx?typeid=1");
			// dbpass and its value come first, then each id and value pair: ("url_path", "book")
			// adds two more entries, four in all. An odd count of idsAndValues runs past the
			// array.
			string[] fields = new string[idsAndValues.Length + 2];
			fields[0] = admin.Field("dbpass");
			fields[1] = "db-pw";
			for (int i = 0; i < idsAndValues.Length; i += 2)
			{
				fields[i + 2] = admin.Field(idsAndValues[i]);
				fields[i + 3] = idsAndValues[i + 1];
			}
			return admin.Submit(PAGES + "Install.aspx", "Add", fields);
		}

		/// <summary>The site's folder under its web root, as this machine's path.</summary>
		string WebFolder(string site, string folder)
		{
			// The engine keeps the home directory with backslashes; they become '/' for this
			// machine's path.
			string home = (string) web.Engine("admin", "minonex").GetSiteInfo(new OUKey(site)).Services[0].VirtualService.config["homedir"];
			return Path.Combine(home.Replace('\\', '/'), "Inetpub/wwwroot/" + folder);
		}

		/// <summary>A query's answer on the tests' MySQL (MariaDB) as its root user: one line a row, tab between columns.</summary>
		internal static string MySql(string sql)
		{
			// -N drops the column names, so an answer holds just its rows.
			ProcessStartInfo info = new ProcessStartInfo(Path.Combine(Environment.GetEnvironmentVariable("MINONEX_MYSQL"), "bin/mysql"), "-uminonex -pminonex -N -e \"" + sql + "\"");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			using (Process mysql = Process.Start(info))
			{
				// The output is read to its end before waiting, so a full pipe cannot stall the
				// process.
				string output = mysql.StandardOutput.ReadToEnd();
				mysql.WaitForExit();
				// Trimmed, so no row gives "", which the SHOW DATABASES checks rely on.
				return output.Trim();
			}
		}

		// The add-site wizard's options step lists the tools of the configuration database under Power Tools, each
		// chosen at first; the new site's tools list shows the guestbook with its icon.
		[Fact]
		public void TheAddSiteWizardOffersTheToolsThatTheSiteThenLists()
		{
			SiteWizardTests wizard = new SiteWizardTests(web);
			Browser isp = SiteWizardTests.SiteAndAdmin(web.Isp(), "ptwiz.site.test", "adm-ptwiz");
			SiteWizardTests.Next(isp, "ispadmin/sites/add_org.aspx", "serviceID1", "on");
			// The guestbook's box is checked from the start.
			Assert.Matches("Guestbook:</span></td><td[^>]*><input [^>]*\\$powertool_1\" checked=\"checked\"", isp.Page);
			SiteWizardTests.Next(isp, "ispadmin/sites/add_org.aspx", SiteWizardTests.Component(isp, "Web Server", false), "on",
				SiteWizardTests.Component(isp, "Power Tools", false), "on");
			Assert.Null(wizard.Finished(SiteWizardTests.Step(isp, "ispadmin/sites/add_org.aspx", "Finish")).Exception);

			// The wizard's administrator has the password pw1; the others have pw.
			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-ptwiz&password=pw1").Get("siteadmin/shortcuts.aspx");
			Match shortcut = Regex.Match(admin.Page, "href=\"/admin/(siteadmin/services/PowerTools/ListPowerTools.aspx[^\"]*)\"");
			Assert.True(shortcut.Success, admin.Text);
			// The href carries its query HTML-encoded.
			admin.Get(HttpUtility.HtmlDecode(shortcut.Groups[1].Value));
			Assert.Contains("Guestbook 1.0 A guestbook where the site's visitors leave a message 0", admin.Text);
			// The image page serves a GIF.
			Assert.StartsWith("GIF89a", admin.Get(PAGES + "PowerToolImage.aspx?typeid=1").Page);
			web.Engine("admin", "minonex").DeleteSite(new OUKey("ptwiz.site.test"), true);
		}

		// Installing puts the archive's files into the folder given under the web root, with their settings written;
		// makes the database named after the site and its user (the administrator's, with the password given) on
		// MySQL, its table made; lists the installation with its address, and its overview shows the settings.
		[Fact]
		public void InstallingAToolMakesItsFilesDatabaseAndInstallation()
		{
			Browser admin = Install(Site("add"), "url_path", "book");
			Assert.Equal(302, admin.Status);
			Assert.Contains("ListInstallations.aspx?typeid=1", admin.Location);
			string config = File.ReadAllText(Path.Combine(WebFolder("ptadd.site.test", "book"), "config.php"));
			// The database is named after the site: "ptadd.site.test" becomes
			// "ptadd_site_test___", followed by "guestbook".
			Assert.Contains("$db_name = 'ptadd_site_test___guestbook';", config);
			// The user is the administrator's name, with "adm-ptadd" giving "adm_ptadd".
			Assert.Contains("$db_user = 'adm_ptadd';", config);
			Assert.True(File.Exists(Path.Combine(WebFolder("ptadd.site.test", "book"), "index.php")));
			Assert.Equal("entries", MySql("SHOW TABLES FROM ptadd_site_test___guestbook"));
			Assert.True(MySQLBackendLib.VerifyPassword("adm_ptadd", "db-pw"));

			admin.Get(PAGES + "ListInstallations.aspx?typeid=1");
			Assert.Contains("Guestbook http://www.ptadd.site.test/book", admin.Text);
			string instance = Regex.Match(admin.Page, "Overview.aspx\\?ptinstanceid=(\\d+)").Groups[1].Value;
			Assert.Contains("Folder: book", admin.Get(PAGES + "Overview.aspx?ptinstanceid=" + instance).Text);
			Assert.Contains("Database: ptadd_site_test___guestbook", admin.Text);
		}

		// The edit page changes the settings that the tool lets change (its title), which its script writes into the
		// installed files.
		[Fact]
		public void EditingAnInstallationRewritesItsSettings()
		{
			// With no url_path given, the files go into the folder "guestbook".
			Browser admin = Install(Site("edit")).Get(PAGES + "ListInstallations.aspx?typeid=1");
			string instance = Regex.Match(admin.Page, "Overview.aspx\\?ptinstanceid=(\\d+)").Groups[1].Value;
			admin.Get(PAGES + "Edit.aspx?ptinstanceid=" + instance).Submit(PAGES + "Edit.aspx", "Save", admin.Field("title"), "Our Book");
			Assert.Contains("ListInstallations.aspx", admin.Location);
			Assert.Contains("$title = 'Our Book';", File.ReadAllText(Path.Combine(WebFolder("ptedit.site.test", "guestbook"), "config.php")));
			Assert.Contains("Title: Our Book", admin.Get(PAGES + "Overview.aspx?ptinstanceid=" + instance).Text);
			admin.Get(PAGES + "Edit.aspx?ptinstanceid=" + instance).Submit(PAGES + "Edit.aspx", "Save", admin.Field("title"), "Ann's Book");
			// The apostrophe is escaped inside the PHP string's single quotes.
			Assert.Contains("$title = 'Ann\\'s Book';", File.ReadAllText(Path.Combine(WebFolder("ptedit.site.test", "guestbook"), "config.php")));
		}

		// A second installation into a folder that is in use is refused (its files first, before its database) and
		// shown as the install page's error; the first stays the only one.
		[Fact]
		public void AFolderInUseIsRefused()
		{
			// Both installs use the default folder, but the second names its own database. A
			// database "other" would show it was made before the folder was checked.
			Browser admin = Install(Install(Site("dup")), "dbname", "other").Get(PAGES + "ListInstallations.aspx?typeid=1");
			Assert.Contains("Could not install the Power Tool.", admin.Text);
			Assert.Contains("Directory with same name exists.", admin.Text);
			// An installation's link appears more than once on the page, so distinct links count
			// installations.
			Assert.Single(Regex.Matches(admin.Page, "Overview.aspx\\?ptinstanceid=\\d+\"").Cast<Match>().Select(m => m.Value).Distinct());
			Assert.Equal("", MySql("SHOW DATABASES LIKE 'ptdup_site_test___other'"));
		}

		// The installations list's Uninstall removes the installation, its database and its files.
		[Fact]
		public void UninstallingRemovesTheDatabaseAndFiles()
		{
			Browser admin = Install(Site("rm")).Get(PAGES + "ListInstallations.aspx?typeid=1");
			string target = Regex.Match(admin.Page, "__doPostBack\\('([^']*)','uninstall'\\)").Groups[1].Value;
			admin.PostBack(PAGES + "ListInstallations.aspx", target, "uninstall");
			Assert.DoesNotContain("http://www.ptrm.site.test/guestbook", admin.Get(PAGES + "ListInstallations.aspx?typeid=1").Text);
			Assert.Equal("", MySql("SHOW DATABASES LIKE 'ptrm_site_test___guestbook'"));
			Assert.False(Directory.Exists(WebFolder("ptrm.site.test", "guestbook")));
		}

		// Deleting the site uninstalls its tools: their databases are dropped.
		[Fact]
		public void DeletingTheSiteRemovesItsInstallations()
		{
			Install(Site("del"));
			// Found before the deletion, since WebFolder asks the engine for the site's home
			// directory.
			string folder = WebFolder("ptdel.site.test", "guestbook");
			web.Engine("admin", "minonex").DeleteSite(new OUKey("ptdel.site.test"), false);
			Assert.Equal("", MySql("SHOW DATABASES LIKE 'ptdel_site_test___guestbook'"));
			Assert.False(Directory.Exists(folder));
		}

		// The site's export keeps each installation (its row, files and tables); importing the site after its deletion
		// brings back the installation with its database's rows and its files.
		[Fact]
		public void ExportAndImportBringBackAnInstallation()
		{
			Install(Site("exp"));
			MySql("INSERT INTO ptexp_site_test___guestbook.entries (name, message) VALUES ('Ann', 'Hello')");
			IProvEngineConn isp = web.Engine("admin", "minonex");
			// A fresh folder for each run; the finally removes it whatever the outcome.
			string location = Path.Combine(Path.GetTempPath(), "minonex-ptexport-" + Guid.NewGuid().ToString("N"));
			try
			{
				ExportImportOptionsSite options = new ExportImportOptionsSite("ptexp.site.test", location, null, false);
				options.WithAllServices = true;
				isp.ExportSites(new ExportImportOptionsSite[] { options });
				isp.DeleteSite(new OUKey("ptexp.site.test"), false);
				isp.ImportSites(new ExportImportOptionsSite[] { options });
				Assert.Equal("Ann\tHello", MySql("SELECT name, message FROM ptexp_site_test___guestbook.entries"));
				Assert.True(File.Exists(Path.Combine(WebFolder("ptexp.site.test", "guestbook"), "config.php")));
				// Opened afresh, so the imported site's powertools component is looked up again.
				Assert.Contains("Guestbook http://www.ptexp.site.test/guestbook", Open("ptexp").Get(PAGES + "ListInstallations.aspx?typeid=1").Text);
			}
			finally
			{
				Directory.Delete(location, true);
			}
		}
	}

	// The library's own rules: a tool's description (dsp2.xml) read into its key, options and upgrades, the
	// names it gives a tool's database, and what a tool's DAPI script needs to compile.
	public class PowerToolsLibraryTests
	{
		const string Dsp = "<dsp><dspDescription><shortname>blog</shortname><version>1.2</version>"
			+ "<dapiversion>2</dapiversion><dapirelease>7</dapirelease><longname>The Blog</longname>"
			+ "<shortDescription>A weblog</shortDescription><url>http://blog.example/</url>"
			+ "<upgrades><oldversion><shortname>blog</shortname><version>1.1</version><dapiversion>2</dapiversion><dapirelease>3</dapirelease></oldversion></upgrades>"
			+ "<option name='dbname' required='yes' insummary='1'><title>Database</title><SingleInput><default>blogdb</default><prefix>x</prefix></SingleInput></option>"
			+ "<option name='instance_pass1' reconfigure='1' install='0'><title>Password</title><helpmsg>Admin password</helpmsg><SingleInput password='1' /></option>"
			+ "<option name='note' hidden='1'><title>Note</title></option>"
			+ "</dspDescription></dsp>";

		[Fact]
		public void ADescriptionGivesTheKeyOptionsAndUpgrades()
		{
			PowerToolXMLData data = new PowerToolXMLData(new StringReader(Dsp));
			// The key is shortname:version:dapiversion:dapirelease.
			Assert.Equal("blog:1.2:2:7", data.Key.ToString());
			Assert.Equal("The Blog", data.Name);
			Assert.Equal("A weblog", data.Description);
			Assert.Equal("http://blog.example/", data.Url);
			Assert.Single(data.Upgrades);
			Assert.Equal("1.1", data.Upgrades[0].Version);
			// The upgrade's key differs from the tool's: 1.1 with release 3 against 1.2 with
			// release 7.
			Assert.True(data.Upgrades[0] != data.Key);

			PowerToolOption db = data.Options["dbname"];
			Assert.Equal(PowerToolOptionType.SingleInput, db.Type);
			// The value is the default as written, without the prefix.
			Assert.Equal("blogdb", db.Value);
			Assert.Equal("yes", db.Required);
			// Install holds when its attribute is absent, and Required keeps its text "yes".
			Assert.True(db.Install && db.InSummary && !db.Reconfigure && !db.Hidden);
			PowerToolOption pass = data.Options["instance_pass1"];
			Assert.True(pass.GetBoolProperty("password") && pass.Reconfigure && !pass.Install);
			Assert.Equal("Admin password", pass.HelpMsg);
			PowerToolOption note = data.Options["note"];
			Assert.Equal(PowerToolOptionType.None, note.Type);
			// An option with no input element has type None and an empty value.
			Assert.Equal("", note.Value);
			Assert.True(note.Hidden);

			PowerToolXMLData copy = new PowerToolXMLData(data);
			Assert.True(copy.Key == data.Key);
			// The copy keeps all three options, the hidden one included.
			Assert.Equal(3, copy.Options.Count);

			Exception bad = Assert.ThrowsAny<Exception>(() => new PowerToolXMLData(new StringReader("<dsp />")));
			Assert.Equal("No dspDescription found.", bad.Message);
		}

		[Fact]
		public void AToolsDatabaseIsNamedAfterItsSite()
		{
			string prefix = PowerTool.DBMapSiteName2DBName("www.blog.test");
			// Dots become underscores, and "___" ends the prefix.
			Assert.Equal("www_blog_test___", prefix);
			// While the name is free, the result is the prefix followed by the name asked for.
			Assert.Equal("www_blog_test___blogdb", PowerTool.DBFindFreeDBName(prefix, "blogdb"));
		}

		// A tool's database is MySQL's: MariaDB's (scripts/mariadb.sh), as the seed names it, made with its user and
		// its folder linked into the site's, refused when it is there already, then removed with the user.
		[Fact]
		public void AToolsDatabaseIsMadeAndRemovedOnMySQL()
		{
			string folder = Path.Combine(Environment.GetEnvironmentVariable("MINONEX_HOST_STORE"), "blogdb");
			MySQLBackendLib.StrictCreateDB("www_blog_test___blogdb", "blog_user", "pw", folder);
			Assert.True(MySQLBackendLib.VerifyPassword("blog_user", "pw"));
			Assert.False(MySQLBackendLib.VerifyPassword("blog_user", "other"));
			Assert.True(File.Exists(Path.Combine(folder, "db.opt")));
			// The same database name is refused even with another folder.
			Exception taken = Assert.ThrowsAny<Exception>(() => MySQLBackendLib.StrictCreateDB("www_blog_test___blogdb", "blog_user", "pw", folder + "2"));
			Assert.Contains("database exists", taken.Message);
			// true removes the user too, as the failing password check after it shows.
			MySQLBackendLib.RemoveDB(folder, "www_blog_test___blogdb", "blog_user", true);
			Assert.False(MySQLBackendLib.VerifyPassword("blog_user", "pw"));
			Assert.False(Directory.Exists(folder));
		}
	}
}
