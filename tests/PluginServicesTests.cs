using System;
using System.Text.RegularExpressions;
using LanmeFen.WVH;
using Minonex.PEConnection;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// Service plug-ins run by the engine for a site, on this machine as README's start sets it up (its registry
	// seeded, so the plug-ins reach their servers in-process).
	[Collection("Web")]
	public class PluginServicesTests
	{
		private WebFixture web;

		public PluginServicesTests(WebFixture web)
		{
			this.web = web;
		}

		/// <summary>Adds a site with Web Hosting and these of its components, its administrator "adm-" + admin.</summary>
		void AddSite(string name, string admin, params string[] components)
		{
			// Every site is added through the engine's admin login, with its hosting service
			// first.
			web.Engine("admin", "minonex").AddSite(EngineFixture.Site(name, "WebHosting", components), EngineFixture.Admin(admin));
		}

		/// <summary>The script maps of the site's IIS web site's ROOT, one "extension,handler,..." line each.</summary>
		string ScriptMaps(string site)
		{
			string maps = "";
			// The site's web site is the W3SVC key whose ServerComment is the site's name.
			foreach (System.Xml.XmlNode map in web.Store("metabase").SelectNodes("/metabase/key[@name='W3SVC']/key[property[@name='ServerComment']/string='"
				+ site + "']/key[@name='ROOT']/property[@name='ScriptMaps']/string"))
				maps += map.InnerText + "\n";
			return maps;
		}

		// PHP and Perl enabled on a site with a web server map their extensions on its web site's ROOT; disabled,
		// the mappings go again.
		[Fact]
		public void PhpAndPerlMapTheirExtensionsOnTheSitesWebSiteWhileEnabled()
		{
			AddSite("maps.plugin.test", "maps", "w3svc");
			Assert.DoesNotContain(".php,", ScriptMaps("maps.plugin.test"));
			IProvEngineConn isp = web.Engine("admin", "minonex");
			VirtualServiceInfo hosting = isp.GetSiteInfo(new OUKey("maps.plugin.test")).Services[0];
			// The existing components are kept because the update's list is the whole set; leaving
			// a component out, as below, removes it. EngineFixture.Site only builds the php and
			// perl component data.
			System.Collections.ArrayList components = new System.Collections.ArrayList(hosting.VirtualServiceComponents);
			components.AddRange(EngineFixture.Site("maps.plugin.test", "WebHosting", "php", "perl").Services[0].VirtualServiceComponents);
			hosting.VirtualServiceComponents = (VirtualServiceComponentData[]) components.ToArray(typeof(VirtualServiceComponentData));
			isp.SiteUpdateServices(new OUKey("maps.plugin.test"), new VirtualServiceInfo[] { hosting });
			string maps = ScriptMaps("maps.plugin.test");
			// A leading newline lets the first line match as well, and the extension counts only
			// at a line's start.
			Assert.Contains("\n.php,", "\n" + maps);
			Assert.Contains("\n.pl,", "\n" + maps);

			// Read again so the components carry the ids they were stored with.
			hosting = isp.GetSiteInfo(new OUKey("maps.plugin.test")).Services[0];
			components.Clear();
			foreach (VirtualServiceComponentData data in hosting.VirtualServiceComponents)
			{
				if (data.ComponentName != "php" && data.ComponentName != "perl")
					components.Add(data);
			}
			hosting.VirtualServiceComponents = (VirtualServiceComponentData[]) components.ToArray(typeof(VirtualServiceComponentData));
			isp.SiteUpdateServices(new OUKey("maps.plugin.test"), new VirtualServiceInfo[] { hosting });
			maps = ScriptMaps("maps.plugin.test");
			Assert.DoesNotContain(".php,", maps);
			Assert.DoesNotContain(".pl,", maps);
			isp.DeleteSite(new OUKey("maps.plugin.test"), false);
		}

		// The site administrator's ODBC pages, over the drivers that the seeded registry holds as an installed ODBC
		// does: a SQL Server data source is added (an empty name, and a name taken, refused), listed and removed.
		[Fact]
		public void TheSiteAdministratorAddsListsAndRemovesAnOdbcDataSource()
		{
			AddSite("odbcpage.plugin.test", "odbcpage", "w3svc", "odbc");
			// The ODBC component's key, used for the list page's vscid and for the engine's svc
			// calls.
			VirtualServiceComponentKey odbc = null;
			foreach (VirtualServiceComponentData data in web.Engine("admin", "minonex").GetSiteInfo(new OUKey("odbcpage.plugin.test")).Services[0].VirtualServiceComponents)
			{
				if (data.ComponentName == "odbc")
					odbc = data.VirtualServiceComponentID;
			}
			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-odbcpage&password=pw");
			const string LIST = "siteadmin/services/ODBC/list.aspx";
			Assert.Contains("Add SQL Server Data Source Add Access Data Source", admin.Get(LIST + "?vscid=" + odbc.ID).Text);
			const string ADD = "siteadmin/services/ODBC/add.aspx?type=sql";
			// The empty name is refused with the page's message, and nothing is added.
			admin.Get(ADD).Submit(ADD, "Add", admin.Field("DataSourceName"), "", admin.Field("Server"), "localhost", admin.Field("Database"), "sales");
			Assert.Contains("Data Source Name is required.", admin.Text);
			admin.Get(ADD).Submit(ADD, "Add", admin.Field("DataSourceName"), "sales", admin.Field("Server"), "localhost", admin.Field("Database"), "sales");
			// A successful add redirects back to the list.
			Assert.EndsWith(LIST, admin.Location);
			Assert.Contains("Data Source Name Driver sales SQL Server", admin.Get(LIST).Text);
			admin.Get(ADD).Submit(ADD, "Add", admin.Field("DataSourceName"), "sales", admin.Field("Server"), "localhost", admin.Field("Database"), "sales");
			Assert.Contains("Could not add the data source:The operation failed: A data source with name sales already exists", admin.Text);

			// The remove link's postback target is read from the page, as a browser would send it.
			admin.Get(LIST).PostBack(LIST, Regex.Match(admin.Page, "__doPostBack\\('([^']*)','remove'\\)").Groups[1].Value, "remove");
			Assert.DoesNotContain("sales", admin.Get(LIST).Text);
			Assert.Equal(0, ((EDictionary) web.Engine("admin", "minonex").InvokeSvcMethodOnSite(odbc, "GetAllDataSource")).Count);
			// one whose name ends another's is removed alone
			foreach (string name in new string[] { "mysales", "sales" })
				admin.Get(ADD).Submit(ADD, "Add", admin.Field("DataSourceName"), name, admin.Field("Server"), "localhost", admin.Field("Database"), "sales");
			IProvEngineConn isp = web.Engine("admin", "minonex");
			// DeleteDataSource takes the name and the entry that GetAllDataSource holds for it.
			isp.InvokeSvcMethodOnSite(odbc, "DeleteDataSource", "sales", ((EDictionary) isp.InvokeSvcMethodOnSite(odbc, "GetAllDataSource"))["sales"]);
			Assert.Equal("mysales", Assert.Single(((EDictionary) isp.InvokeSvcMethodOnSite(odbc, "GetAllDataSource")).Keys));
			web.Engine("admin", "minonex").DeleteSite(new OUKey("odbcpage.plugin.test"), true);
		}
	}
}
