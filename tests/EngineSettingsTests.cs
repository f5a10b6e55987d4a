/*
 * Tests how the engine limits plans, configuration, branding blobs, e-mail templates, search
 * results, CSV reports and action log entries to the organization tree. Each test first creates
 * its own reseller or site as the ISP admin with the static helpers. It then opens more
 * connections with Connect, either as "admin" dived into an organization (third argument) or as
 * that organization's own administrator made by Admin. Many asserts read back a value set at
 * another level, so the order of the set and get calls in a test is part of what it checks.
 */
using System;
using System.Data;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.CP;
using Minonex.CP.email_templates;
using Minonex.PEConnection;
using Minonex.ResourceManager;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// Plans, settings, branding, e-mail templates, search, CSV reports and the action log of the engine
	// stand-in, driven through ProvEngineConn. The stand-in's records are shared by the "Engine" collection,
	// so each test works on organizations of its own.
	[Collection("Engine")]
	public class EngineSettingsTests
	{
		private EngineFixture engine;

		public EngineSettingsTests(EngineFixture engine)
		{
			this.engine = engine;
		}

		/// <summary>
		/// The administrator passed with each new organization: its login is "adm-" plus the
		/// organization's name and its password is "pw", which later Connect calls repeat, e.g.
		/// ("adm-brand.test", "pw").
		/// </summary>
		static UserData Admin(string name)
		{
			UserData admin = new UserData();
			admin.UserName = "adm-" + name;
			admin.Password = "pw";
			return admin;
		}

		/// <summary>
		/// Creates the site under whatever organization the connection is logged or dived into; its
		/// DisplayName "Site " + name is the first column of the CSV report.
		/// </summary>
		static void AddSite(IProvEngineConn conn, string name)
		{
			SiteInfo info = new SiteInfo();
			info.Site = new SiteData();
			info.Site.Name = name;
			info.Site.DisplayName = "Site " + name;
			conn.AddSite(info, Admin(name));
		}

		/// <summary>
		/// Services may be null for no services; sub-resellers are enabled, which mail.test needs
		/// to add sub.mail.test.
		/// </summary>
		static void AddReseller(IProvEngineConn conn, string name, CreateResellerServiceInfo[] services)
		{
			CreateResellerInfo info = new CreateResellerInfo();
			info.Reseller = new ResellerData();
			info.Reseller.Name = name;
			info.Reseller.DisplayName = "Reseller " + name;
			info.Reseller.EnableSubResellers = true;
			info.Services = services;
			conn.AddReseller(info, Admin(name));
		}

		/// <summary>
		/// The plan gets an empty array of service configurations, not null, and the returned key
		/// can be used to read the plan back.
		/// </summary>
		static PlanDefKey AddPlan(IProvEngineConn conn, string name, bool enabled)
		{
			SitePlanInfo plan = new SitePlanInfo();
			plan.Plan = new PlanDefData();
			plan.Plan.Name = name;
			plan.Plan.Enabled = enabled;
			plan.ServicePlanConfigs = new ServicePlanConfigInfo[0];
			return conn.AddSiteTemplate(plan);
		}

		/// <summary>
		/// Reduces a failure to the exception type name the engine puts in ExcDetails, so a test
		/// can tell which engine error was raised.
		/// </summary>
		static string Code(SDPException e)
		{
			return e.ExcDetails.Type;
		}

		static EDictionary Dictionary(string key, object value)
		{
			EDictionary d = new EDictionary();
			d[key] = value;
			return d;
		}

		[Fact]
		public void PlansAreTheOwnersWithUniqueNamesAndListInPages()
		{
			ProvEngineConn admin = engine.Admin();
			AddPlan(admin, "b.plan", true);
			PlanDefKey c = AddPlan(admin, "c.plan", false);
			AddPlan(admin, "a.plan", true);
			// "B.PLAN" differs from "b.plan" only in case, and the engine refuses it as a
			// duplicate key.
			Assert.Equal("Minonex.WVH.DBDuplicateKeyException",
				Code(Assert.Throws<SDPException>(() => AddPlan(admin, "B.PLAN", true))));

			// b.plan sorts between a.plan and c.plan in either direction, so Offset 1 with Limit 1
			// returns it, while totalCount still counts all three matches.
			SearchObject search = new SearchObject();
			search.AddComparison(new Comparison("Name", CompareType.Like, "%.plan"));
			search.OrderBy.Add(new SearchOrder("Name", false));
			search.Offset = 1;
			search.Limit = 1;
			SitePlanInfoList page = admin.GetSiteTemplateInfoList(search);
			Assert.Equal(3, page.totalCount);
			Assert.Equal("b.plan", page.plans[0].Plan.Name);

			// the list of enabled plans, as the site wizard asks for it
			SearchObject enabled = new SearchObject();
			// c.plan was added disabled, so only a.plan and b.plan match.
			enabled.AddComparison(new Comparison("Enabled", 1));
			Assert.Equal(2, admin.GetSiteTemplateInfoList(enabled).totalCount);

			// a reseller sees none of the ISP's plans
			AddReseller(admin, "plans.test", null);
			// Once dived into the new reseller, the same search finds none of the ISP's plans, and
			// reading c.plan by its key throws.
			ProvEngineConn reseller = engine.Connect("admin", "minonex", "plans.test");
			Assert.Equal(0, reseller.GetSiteTemplateInfoList(search).totalCount);
			Assert.Throws<SDPException>(() => reseller.GetSiteTemplateInfo(c));
		}

		[Fact]
		public void OUConfigIsInheritedUntilTheOrganizationSetsItsOwn()
		{
			ProvEngineConn admin = engine.Admin();
			AddReseller(admin, "cfg.test", null);
			ProvEngineConn reseller = engine.Connect("admin", "minonex", "cfg.test");
			AddSite(reseller, "site.cfg.test");
			ProvEngineConn site = engine.Connect("admin", "minonex", "site.cfg.test");

			// The site sets nothing itself; each level set below overrides the one above it for
			// the site: global, then the ISP organization, then the reseller.
			admin.SetGlobalConfig("Settings", "cfgtest", Dictionary("alerts", "global@test"));
			Assert.Equal("global@test", site.GetOUConfig("Settings", "cfgtest")["alerts"]);
			admin.SetOUConfig("Settings", "cfgtest", Dictionary("alerts", "isp@test"));
			Assert.Equal("isp@test", site.GetOUConfig("Settings", "cfgtest")["alerts"]);
			reseller.SetOUConfig("Settings", "cfgtest", Dictionary("alerts", "reseller@test"));
			Assert.Equal("reseller@test", site.GetOUConfig("Settings", "cfgtest")["alerts"]);
			// The reseller's value reaches only what lies under it; the ISP still reads its own.
			Assert.Equal("isp@test", admin.GetOUConfig("Settings", "cfgtest")["alerts"]);

			// A dived-in reseller connection may not write global configuration.
			Assert.Equal("Minonex.WVH.CannotAccessServicesException",
				Code(Assert.Throws<SDPException>(() => reseller.SetGlobalConfig("Settings", "cfgtest", new EDictionary()))));
		}

		[Fact]
		public void BrandingFallsBackToTheParentsUntilTheOrganizationUploadsItsOwn()
		{
			ProvEngineConn admin = engine.Admin();
			AddSite(admin, "brand.test");
			// The site's own administrator, with no dive-in.
			ProvEngineConn site = engine.Connect("adm-brand.test", "pw", null);

			// With no logo of its own, the site reads the ISP's file name under "value".
			admin.UploadBrandingBlob("isp_logo.gif", 0, "UserLogo", new byte[] { 1 });
			Assert.Equal("isp_logo.gif", site.DownloadBrandingConfig("UserLogo")["value"]);

			// The site's own upload replaces what it reads, while the ISP's bytes stay unchanged.
			site.UploadBrandingBlob("RI0549own.gif", 0, "UserLogo", new byte[] { 2, 2 });
			Assert.Equal("RI0549own.gif", site.DownloadBrandingConfig("UserLogo")["value"]);
			Assert.Equal(new byte[] { 2, 2 }, site.DownloadBrandingBlob("UserLogo"));
			Assert.Equal(new byte[] { 1 }, admin.DownloadBrandingBlob("UserLogo"));

			// Deleting the site's blob makes the ISP's bytes visible to the site again.
			site.DeleteBrandingBlob("UserLogo");
			Assert.Equal(new byte[] { 1 }, site.DownloadBrandingBlob("UserLogo"));
		}

		/// <summary>
		/// Returns the first template of that name the connection sees; the caller relies on there
		/// being at least one.
		/// </summary>
		static EmailTemplateData Template(IProvEngineConn conn, string name)
		{
			SearchObject search = new SearchObject();
			search.AddComparison("Name", name);
			return conn.GetEmailTemplates(search).entries[0];
		}

		[Fact]
		public void AChangedEmailTemplateIsTheOrganizationsOwnCopy()
		{
			ProvEngineConn admin = engine.Admin();
			AddReseller(admin, "mail.test", null);
			ProvEngineConn reseller = engine.Connect("admin", "minonex", "mail.test");
			AddReseller(reseller, "sub.mail.test", null);
			ProvEngineConn sub = engine.Connect("admin", "minonex", "sub.mail.test");

			EmailTemplateData isp = Template(admin, "add_org");
			// Until a reseller changes it, the reseller sees the ISP's template itself, with the
			// same ID.
			Assert.Equal(isp.EmailTemplateID, Template(reseller, "add_org").EmailTemplateID);

			// the edit page finds the template by its id, then saves it
			SearchObject byId = new SearchObject();
			// The numeric ID is passed as a string.
			byId.AddComparison("EmailTemplateID", isp.EmailTemplateID.ID.ToString());
			Assert.Equal("add_org", reseller.GetEmailTemplates(byId).entries[0].Name);
			// Saving under the ISP template's ID does not touch the ISP's template: the reseller
			// gets a copy with a new ID, as the asserts below show.
			reseller.SetEmailTemplateData(isp.EmailTemplateID.ID, "sales@mail.test", "Welcome", "Hello $Login");

			EmailTemplateData own = Template(reseller, "add_org");
			Assert.NotEqual(isp.EmailTemplateID, own.EmailTemplateID);
			Assert.Equal("Welcome", own.Subject);
			// The sub-reseller inherits the reseller's copy, not the ISP's template.
			Assert.Equal(own.EmailTemplateID, Template(sub, "add_org").EmailTemplateID);
			Assert.Equal(isp.Subject, Template(admin, "add_org").Subject);
			// A null search object is accepted and lists every template the reseller sees.
			Assert.Equal(4, reseller.GetEmailTemplates(null).totalCount);

			// the reseller's template list page (sub-resellers off) links to its own copy
			DataView rows = TemplateListPage("mail.test");
			Assert.Equal(2, rows.Count);
			Assert.Equal("add_org", rows[0]["Name"]);
			Assert.Equal(own.EmailTemplateID.ID, rows[0]["templateid"]);
		}

		// The rows of the e-mail template list as the page's data source loads them, for the ISP
		// administrator dived into the organization.
		static DataView TemplateListPage(string organization)
		{
			// Gives the request an in-process session and makes it HttpContext.Current, which is
			// set before ConnectionManager logs in and dives in.
			HttpContext context = new HttpContext(new HttpRequest("", "http://localhost/admin/", ""), new HttpResponse(new StringWriter()));
			SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("test",
				new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
				HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
			HttpContext.Current = context;
			ConnectionManager.Login("admin", "minonex", "English (US)");
			ConnectionManager.AutoLogin(organization);
			EmailTemplatesDataSource source = new EmailTemplatesDataSource(false);
			// Loads the first ten rows into the data source's DataView.
			source.SetItemRange(0, 10, true);
			return source.DataView;
		}

		[Fact]
		public void SearchFindsOnlyWhatLiesUnderTheCaller()
		{
			ProvEngineConn admin = engine.Admin();
			AddReseller(admin, "srch-r.test", null);
			AddSite(engine.Connect("admin", "minonex", "srch-r.test"), "srch-in.test");
			AddSite(admin, "srch-out.test");

			SearchObject search = new SearchObject();
			search.AddComparison(new Comparison("Name", CompareType.Like, "%srch-%"));
			search.OrderBy.Add(new SearchOrder("Name", true));
			// The reseller's own administrator sees three of the ISP's six matches: srch-r.test's
			// admin user, the site under it and that site's admin user. The reseller itself and
			// srch-out.test with its admin are excluded. The ascending sort puts
			// "adm-srch-in.test" before "adm-srch-r.test" before "srch-in.test".
			SearchDataList found = engine.Connect("adm-srch-r.test", "pw", null).GetSearchDataList(search);
			Assert.Equal(3, found.TotalCount);
			Assert.Equal("adm-srch-in.test User", found.SearchResults[0].Name + " " + found.SearchResults[0].Type);
			Assert.Equal("adm-srch-r.test User", found.SearchResults[1].Name + " " + found.SearchResults[1].Type);
			Assert.Equal("srch-in.test Site", found.SearchResults[2].Name + " " + found.SearchResults[2].Type);

			Assert.Equal(6, admin.GetSearchDataList(search).TotalCount);
			SearchObject servers = new SearchObject();
			servers.AddComparison("Type", "Server");
			// A Type comparison filters by the result's kind; the engine holds one server.
			Assert.Equal(1, admin.GetSearchDataList(servers).TotalCount);
		}

		[Fact]
		public void CsvReportHasALineForEachQuotaOfEachOrganization()
		{
			ProvEngineConn admin = engine.Admin();
			CreateResellerServiceInfo mail = new CreateResellerServiceInfo();
			mail.Service = new ServiceKey();
			mail.Service.Name = "mail";
			QuotaData quota = new QuotaData();
			quota.quotaTypeData.description = "Mailboxes";
			quota.quotaTypeData.units = "count";
			quota.isFinite = true;
			quota.limit = 100;
			// Limit 100 with 30 sub-allocated gives the Available value 70 in the reseller's
			// report line.
			quota.subAllocated = 30;
			quota.usage = 10;
			mail.Quotas = new QuotaData[] { quota };
			AddReseller(admin, "csv.test", new CreateResellerServiceInfo[] { mail });
			AddSite(engine.Connect("admin", "minonex", "csv.test"), "site.csv.test");

			// The reseller's administrator gets a header, one line for its site with empty quota
			// columns because the site has no services, then an empty string after the final CRLF.
			string[] lines = engine.Connect("adm-csv.test", "pw", null).GetCSVReport(ReportType.SITES).Split(new string[] { "\r\n" }, StringSplitOptions.None);
			Assert.Equal("Name,Domain,Service,Service Component,Resource,Units,Limit,Available,Allocated,Usage", lines[0]);
			Assert.Equal("Site site.csv.test,site.csv.test,,,,,,,,", lines[1]);
			Assert.Equal("", lines[2]);

			string resellers = admin.GetCSVReport(ReportType.Reseller);
			// The reseller report's header says Sub-allocated where the sites report says
			// Allocated.
			Assert.StartsWith("Name,Domain,Service,Service Component,Resource,Units,Limit,Available,Sub-allocated,Usage\r\n", resellers);
			Assert.Contains("\r\nReseller csv.test,csv.test,Mail,MSGID_1013,Mailboxes,count,100,70,30,10\r\n", resellers);
		}

		[Fact]
		public void ActionLogFindsATransactionsEntriesWithinTheCallersReach()
		{
			ProvEngineConn admin = engine.Admin();
			AddReseller(admin, "log.test", null);
			ProvEngineConn reseller = engine.Connect("adm-log.test", "pw", null);
			SiteInfo info = new SiteInfo();
			info.Site = new SiteData();
			info.Site.Name = "site.log.test";
			// The part of the returned id after its first colon is the transaction id the log is
			// searched by. The loop waits at most 50 × 100 ms = 5 s and does not itself fail on a
			// timeout.
			string id = reseller.AsyncAddSite(info, Admin("site.log.test"));
			for (int i = 0; i < 50 && !reseller.CheckCompletion(id); i++)
				Thread.Sleep(100);

			SearchObject search = new SearchObject();
			search.AddComparison("TransactionID", id.Substring(id.IndexOf(':') + 1));
			search.OrderBy.Add(new SearchOrder("ID", true));
			ActionLogList log = reseller.GetActionLogList(search);
			// Sorted by ID, the AddSite root entry comes first and the second entry's ParentID
			// points at it.
			Assert.Equal(2, log.totalCount);
			Assert.Equal("AddSite", log.entries[0].Description);
			Assert.Equal(log.entries[0].ID, log.entries[1].ParentID);
			// The ISP sees the same two entries under its reseller.
			Assert.Equal(2, admin.GetActionLogList(search).totalCount);

			// the ISP administrator's own actions are not the reseller's to see
			SearchObject mine = new SearchObject();
			// Entries written by the ISP admin's own login are outside the reseller's reach,
			// though the ISP sees them.
			mine.AddComparison("UserName", "admin");
			Assert.Equal(0, reseller.GetActionLogList(mine).totalCount);
			Assert.NotEqual(0, admin.GetActionLogList(mine).totalCount);
		}
	}
}
