using System;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.WVH.ServicePlugin;
using MSDEBackEnd = Minonex.Services.MSDE.backend.MSDEVirtualServiceComponent;
using WebalizerBackEnd = Minonex.Services.Webalizer.Backend.WebalizerVirtualServiceComponent;
using Xunit;

namespace Minonex.Tests
{
	// The Webalizer and MSDE back ends (issue 17), wired in-process as the engine wires them: what WebHosting,
	// w3svc and the configuration manager export to them. Their work past that is the IIS metabase (Webalizer's
	// reports folder, under the site's web site, which is not made here) and SQL Server (MSDE's database,
	// which fails here with the platform's error).
	public class WebalizerMsdeTests
	{
		public class SiteOwner
		{
			[Export]
			public string homedir
			{
				get { return System.IO.Path.Combine(System.IO.Path.GetTempPath(), "web.stats.test"); }
			}

			// the site's IIS web site
			public static int Site = 9;

			[Export]
			public int Index
			{
				get { return Site; }
			}

			[Export]
			public string URL
			{
				get { return "http://web.stats.test"; }
			}

			[Export]
			public string AnonymousUserName
			{
				get { return "IUSR_stats"; }
			}

			[Export]
			public UserData GetMainAdminData(OUKey ouid)
			{
				UserData admin = new UserData();
				admin.UserName = "adm-stats";
				admin.Password = "secret";
				return admin;
			}
		}

		// the site's Web Hosting service, whose config Webalizer keeps
		class Hosting : IVirtualService
		{
			private VirtualServiceInfo m_Info = new VirtualServiceInfo();

			public VirtualServiceData Data
			{
				get { return m_Info.VirtualService; }
			}

			public VirtualServiceInfo Info
			{
				get { return m_Info; }
			}
		}

		static object Create(Type type, string component)
		{
			PluginWiring wiring = new PluginWiring();
			SiteOwner owner = new SiteOwner();
			wiring.AddExporter("WebHosting", owner);
			wiring.AddExporter("w3svc", owner);
			wiring.AddExporter("ConfigManager", owner);
			SiteData site = new SiteData();
			site.Name = "web.stats.test";
			site.AdminUserName = "adm-stats";
			site.OUID = new OUKey(43);
			VirtualServiceComponentData data = new VirtualServiceComponentData();
			data.ComponentName = component;
			data.ServerName = "localhost";
			data.SiteName = site.Name;
			data.OUID = site.OUID;
			data.config = new EDictionary();
			Hosting hosting = new Hosting();
			hosting.Info.VirtualService = new VirtualServiceData();
			hosting.Data.config = new EDictionary();
			return wiring.Create(component, type, data, hosting, site);
		}

		// The report page's address and account: the site's URL with /webalizer, its administrator; a site
		// without reports yet has no monthly totals; Provision makes the reports' IIS virtual directory under the
		// site's web site (made here through the agent), on the reports folder of the site's home.
		[Fact]
		public void WebalizerReportsLieUnderTheSitesUrlAndProvisionMakesTheirVirtualDirectory()
		{
			SyteFen.MinonexServiceBackend agent = new SyteFen.MinonexServiceBackend();
			SiteOwner.Site = agent.FindAvailableSiteID("w3svc", "IIsWebServer");
			agent.CreateMetaObject("IIS://localhost/w3svc", SiteOwner.Site.ToString(), "IIsWebServer");
			agent.CreateMetaObject("IIS://localhost/w3svc/" + SiteOwner.Site, "ROOT", "IIsWebVirtualDir");
			WebalizerBackEnd webalizer = (WebalizerBackEnd) Create(typeof(WebalizerBackEnd), "webalizer");
			Assert.Equal("http://web.stats.test/webalizer", webalizer.GetWebalizerUrl()["url"]);
			Assert.Equal("adm-stats", webalizer.GetWebalizerUser()["user"]);
			Assert.Empty(webalizer.GetMonthlyTotals());
			webalizer.Provision();
			Assert.Equal(new SiteOwner().homedir + @"\reports", agent.GetProperty("IIS://localhost/w3svc/" + SiteOwner.Site + "/ROOT/webalizer", "Path"));
		}

		// The site's one database is named after the site with '.' as '_', its owner the site's administrator;
		// Provision reaches MSDEServer, which connects to SQL Server on this machine.
		[Fact]
		public void TheMsdeDatabaseIsNamedAfterTheSiteAndProvisionStopsAtSqlServer()
		{
			MSDEBackEnd msde = (MSDEBackEnd) Create(typeof(MSDEBackEnd), "msde");
			Assert.Equal("adm-stats", msde.ListDatabases()["web_stats_test"]);
			Assert.Throws<System.Data.SqlClient.SqlException>(() => msde.Provision());
		}
	}
}
