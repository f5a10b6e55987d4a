using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using LanmeFen;
using LanmeFen.DataBase;
using Minonex.PEConnection;
using Minonex.Services.MySQL.backend;
using Minonex.Services.PowerTools;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// The PowerTools pages of a site's administrator (issue 18), on a site with the powertools component. The
	// default catalogue names no site-level class for it (its Provision reads the configuration database on
	// SQL Server, which fails here, and the engine would undo the whole site): each page runs up to its
	// back-end call, which the engine answers with the missing plug-in.
	[Collection("Web")]
	public class PowerToolsPagesTests
	{
		private WebFixture web;

		public PowerToolsPagesTests(WebFixture web)
		{
			this.web = web;
		}

		// Opens a PowerTools page as the administrator of a new site ("pt<name>.site.test", named as the
		// fixture's sites are) that has the component.
		Browser Open(string name, string page)
		{
			IProvEngineConn isp = web.Engine("admin", "minonex");
			isp.AddSite(EngineFixture.Site("pt" + name + ".site.test", "WebHosting", "powertools"), EngineFixture.Admin("pt" + name));
			int vscid = 0;
			foreach (VirtualServiceComponentData data in isp.GetSiteInfo(new OUKey("pt" + name + ".site.test")).Services[0].VirtualServiceComponents)
			{
				if (data.ComponentName == "powertools")
					vscid = data.VirtualServiceComponentID.ID;
			}
			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-pt" + name + "&password=pw");
			return admin.Get("siteadmin/services/PowerTools/" + page + (page.IndexOf('?') < 0 ? "?" : "&") + "vscid=" + vscid);
		}

		static void AtTheEngine(Browser page, string method)
		{
			Assert.Equal(500, page.Status);
			Assert.Contains("The plug-in for powertools is not installed", page.Text);
			Assert.Contains("PowerToolsVSCBackend." + method, page.Text);
		}

		[Fact]
		public void TheToolsList()
		{
			AtTheEngine(Open("list", "ListPowerTools.aspx"), "GetPowerToolsList");
		}

		[Fact]
		public void TheInstallationsOfATool()
		{
			AtTheEngine(Open("inst", "ListInstallations.aspx?typeid=1"), "GetPowerToolTypeData");
		}

		[Fact]
		public void InstallingATool()
		{
			AtTheEngine(Open("add", "Install.aspx?typeid=1"), "GetPowerToolXMLData");
		}

		[Fact]
		public void EditingAnInstallation()
		{
			// the options table is made from the installation's tool, as the install page makes its own
			Browser edit = Open("edit", "Edit.aspx?ptinstanceid=3");
			AtTheEngine(edit, "GetPowerToolInstanceData");
			Assert.Contains("OrgAdmin.Edit.RenderForm", edit.Text);
		}

		[Fact]
		public void ViewingAnInstallation()
		{
			AtTheEngine(Open("view", "Overview.aspx?ptinstanceid=3"), "GetPowerToolInstanceData");
		}

		[Fact]
		public void TheImageOfATool()
		{
			AtTheEngine(Open("img", "PowerToolImage.aspx?typeid=1"), "GetPowerToolImage");
		}
	}

	// The engine stand-in with a copy of the catalogue whose powertools component names its site-level class.
	public class PowerToolsEngineFixture : CatalogueHostFixture
	{
		protected override void Name(XmlDocument catalogue)
		{
			XmlElement component = (XmlElement) catalogue.SelectSingleNode("/engine/service[@name='WebHosting']/component[@name='powertools']");
			component.SetAttribute("vsc", "Minonex.Services.PowerTools.Backend.PowerToolsVirtualServiceComponent");
		}
	}

	// The PowerTools back end as the engine runs it: enabling the component on a site runs its Provision, the
	// service component lists the tools for the plans' form; both read the configuration database (SQL
	// Server, Windows-only here), which fails with SqlClient's error.
	public class PowerToolsEngineTests : IClassFixture<PowerToolsEngineFixture>
	{
		private PowerToolsEngineFixture engine;

		public PowerToolsEngineTests(PowerToolsEngineFixture engine)
		{
			this.engine = engine;
		}

		static string Cause(SDPException failed)
		{
			return ((ExceptionDetails) failed.ExcDetails.suberrors[0]).Type;
		}

		[Fact]
		public void EnablingItOnASiteRunsProvisionWhichFailsAtTheConfigurationDatabase()
		{
			ProvEngineConn admin = engine.Admin();
			SDPException failed = Assert.Throws<SDPException>(() => admin.AddSite(EngineFixture.Site("on.pt.test", "WebHosting", "powertools"), EngineFixture.Admin("on")));
			Assert.Equal("System.Data.SqlClient.SqlException", Cause(failed));
			SearchObject step = new SearchObject();
			step.AddComparison("Description", "Provision powertools for on.pt.test");
			ActionLogEntryData provision = admin.GetActionLogList(step).entries[0];
			Assert.Equal(0, provision.LogLevel);
			SearchObject lines = new SearchObject();
			lines.AddComparison("ParentID", provision.ID.ID);
			Assert.Equal("PowerTools: Provision", admin.GetActionLogList(lines).entries[0].Description);
			Assert.Throws<SDPException>(() => admin.GetSiteInfo(new OUKey("on.pt.test")));
		}

		[Fact]
		public void ThePlansToolListReadsTheConfigurationDatabase()
		{
			ProvEngineConn admin = engine.Admin();
			ServiceKey key = new ServiceKey();
			key.Name = "WebHosting";
			ServiceComponentKey powertools = null;
			foreach (ServiceComponentData component in admin.GetServiceInfo(key).ServiceComponents)
			{
				if (component.ComponentName == "powertools")
					powertools = component.ServiceComponentID;
			}
			SDPException failed = Assert.Throws<SDPException>(() => admin.InvokeSvcMethodOnServiceComponent(powertools, "GetPowerToolDataList"));
			Assert.Equal("System.Data.SqlClient.SqlException", Cause(failed));
		}
	}

	// PowerToolsBackendServer served by the remoting host: it reads the tools of its archive from the registry
	// key that the PowerTools install writes (serviceComponents\powertools\tools), which this server lacks.
	public class PowerToolsServerTests
	{
		// the back end makes its server in-process; it reads the tools from where their installer puts them
		[Fact]
		public void TheServerNeedsTheToolsInstalled()
		{
			PowerToolsRemotingInterface server = new Minonex.Services.PowerTools.Backend.PowerToolsBackendServer();
			Exception failed = Assert.ThrowsAny<Exception>(() => server.GetPowerToolsList());
			Assert.IsType<NullReferenceException>(failed);
			Assert.Contains("PTManager.GetToolsFromArchive", failed.StackTrace);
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
			Assert.Equal("blog:1.2:2:7", data.Key.ToString());
			Assert.Equal("The Blog", data.Name);
			Assert.Equal("A weblog", data.Description);
			Assert.Equal("http://blog.example/", data.Url);
			Assert.Single(data.Upgrades);
			Assert.Equal("1.1", data.Upgrades[0].Version);
			Assert.True(data.Upgrades[0] != data.Key);

			PowerToolOption db = data.Options["dbname"];
			Assert.Equal(PowerToolOptionType.SingleInput, db.Type);
			Assert.Equal("blogdb", db.Value);
			Assert.Equal("yes", db.Required);
			Assert.True(db.Install && db.InSummary && !db.Reconfigure && !db.Hidden);
			PowerToolOption pass = data.Options["instance_pass1"];
			Assert.True(pass.GetBoolProperty("password") && pass.Reconfigure && !pass.Install);
			Assert.Equal("Admin password", pass.HelpMsg);
			PowerToolOption note = data.Options["note"];
			Assert.Equal(PowerToolOptionType.None, note.Type);
			Assert.Equal("", note.Value);
			Assert.True(note.Hidden);

			PowerToolXMLData copy = new PowerToolXMLData(data);
			Assert.True(copy.Key == data.Key);
			Assert.Equal(3, copy.Options.Count);

			Exception bad = Assert.ThrowsAny<Exception>(() => new PowerToolXMLData(new StringReader("<dsp />")));
			Assert.Equal("No dspDescription found.", bad.Message);
		}

		[Fact]
		public void AToolsDatabaseIsNamedAfterItsSite()
		{
			string prefix = PowerTool.DBMapSiteName2DBName("www.blog.test");
			Assert.Equal("www_blog_test___", prefix);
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
			Exception taken = Assert.ThrowsAny<Exception>(() => MySQLBackendLib.StrictCreateDB("www_blog_test___blogdb", "blog_user", "pw", folder + "2"));
			Assert.Contains("database exists", taken.Message);
			MySQLBackendLib.RemoveDB(folder, "www_blog_test___blogdb", "blog_user", true);
			Assert.False(MySQLBackendLib.VerifyPassword("blog_user", "pw"));
			Assert.False(Directory.Exists(folder));
		}

		// The scripts are compiled against the PowerTools assemblies by name (PowerToolsCommon,
		// MinonexInterfaces, SyteFen); this build has their classes in Minonex.dll, so none is found.
		[Fact]
		public void AScriptCompilesOnlyWithThePowerToolsAssembliesLoaded()
		{
			Exception failed = Assert.ThrowsAny<Exception>(() => DAPICompiler.CompileScript("public class Tool {}", DAPICompiler.Languages.CSharp));
			Assert.Equal("Assembly PowerToolsCommon not found.", failed.Message);
		}
	}
}
