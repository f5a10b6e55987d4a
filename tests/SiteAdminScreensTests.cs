/*
 * Exercises the site admin screens over HTTP. Each test first creates a site, through the fixture
 * or an engine connection, and signs its admin in through the test login page. It then drives the
 * pages with GETs and form posts. Results are checked in the page text or by reading the same data
 * back through an engine connection opened as that site admin. Every test uses its own site and
 * user names (sa1, sa2, ...), because the "Web" collection shares one fixture and its data across
 * all of them.
 */
using System;
using System.Text.RegularExpressions;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// A site's admin in the site's control panel (/admin/siteadmin), signed in behind the licence check.
	[Collection("Web")]
	public class SiteAdminScreensTests
	{
		private WebFixture web;

		public SiteAdminScreensTests(WebFixture web)
		{
			this.web = web;
		}

		/// <summary>A site made through the engine, its admin's browser signed in.</summary>
		Browser Admin(string name)
		{
			// The login below relies on the fixture naming the site's admin "adm-" plus the name,
			// with password "pw".
			web.AddSite(name);
			Browser browser = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-" + name + "&password=pw");
			Assert.Contains("signed in as siteadmin", browser.Text);
			return browser;
		}


		[Fact]
		public void TheRouterSendsASiteAdminToItsHomeWithShortcutsAndPortal()
		{
			Browser admin = Admin("sa1");
			// There are two redirect hops: the root sends the site admin to siteadmin/, and its
			// default page sends it on to shortcuts.aspx.
			admin.Get("default.aspx");
			Assert.EndsWith("siteadmin/", admin.Location);
			admin.Get("siteadmin/default.aspx");
			Assert.EndsWith("siteadmin/shortcuts.aspx", admin.Location);
			string home = admin.Get("siteadmin/shortcuts.aspx").Text;
			Assert.Contains("Logged in as adm-sa1", home);
			Assert.Contains("List Users", home);
			Assert.Contains("Site Configuration", home);
			Assert.Equal(200, admin.Get("siteadmin/portal.aspx").Status);
			Assert.Contains("Disk Space", admin.Text);
		}

		[Fact]
		public void TheSiteContactIsEditedAndReadBackOnTheSummary()
		{
			Browser admin = Admin("sa2");
			Assert.Contains("Contact sa2", admin.Get("siteadmin/summary/config.aspx").Text);
			admin.Get("siteadmin/summary/edit.aspx");
			// Field and Button read control names from the page last fetched, so the GET of the
			// edit page must come before this post.
			admin.Post("siteadmin/summary/edit.aspx", admin.Field("contactname"), "New Contact", admin.Field("email"), "contact@sa2.site.test",
				admin.Field("phone"), "555-0102", admin.Field("alerts"), "alerts@sa2.site.test", admin.Button("Save"), "Save");
			Assert.EndsWith("config.aspx", admin.Location);
			// The contact name and phone land on the site record. The alerts address is kept in
			// the OU's "Settings" configuration instead, so it is read through GetOUConfig.
			SiteData site = web.Engine("adm-sa2", "pw").GetSiteInfo(new OUKey("sa2.site.test")).Site;
			Assert.Equal("New Contact", site.ContactName);
			Assert.Equal("555-0102", site.ContactPhone);
			Assert.Equal("alerts@sa2.site.test", web.Engine("adm-sa2", "pw").GetOUConfig("Settings", "None")["alerts"]);
			string summary = admin.Get("siteadmin/summary/config.aspx").Text;
			Assert.Contains("New Contact", summary);
			Assert.Contains("555-0102", summary);
		}

		[Fact]
		public void TheOwnPasswordChangeRefusesAWrongOldPasswordThenSignsInWithTheNewOne()
		{
			Browser admin = Admin("sa3");
			admin.Get("siteadmin/admins/change_own_password.aspx");
			// A failed post replaces the browser's page. Keeping the form and the Save button's
			// name lets the second post send the original form again.
			string page = admin.Page;
			string save = admin.Button("Save");
			admin.Post("siteadmin/admins/change_own_password.aspx", admin.Field("oldpassword"), "wrong", admin.Field("password"), "new-pw", admin.Field("confirm"), "new-pw", save, "Save");
			// No redirect means the page refused the wrong old password and showed the form again.
			// A fresh browser proves the old password still signs in.
			Assert.Null(admin.Location);
			Assert.Contains("signed in as siteadmin", new Browser(web.Base).Get("login/testlogin.aspx?user=adm-sa3&password=pw").Text);

			admin.Page = page;
			admin.Post("siteadmin/admins/change_own_password.aspx", admin.Field("oldpassword"), "pw", admin.Field("password"), "new-pw", admin.Field("confirm"), "new-pw", save, "Save");
			Assert.NotNull(admin.Location);
			Assert.Contains("signed in as siteadmin", new Browser(web.Base).Get("login/testlogin.aspx?user=adm-sa3&password=new-pw").Text);
		}

		[Fact]
		public void TheUserListShowsTheSitesUsersOnly()
		{
			Browser admin = Admin("sa4");
			// A second site with its own user makes the filtering visible: sa4-carl belongs to
			// sa4other and must not show in sa4's list.
			Admin("sa4other");
			AddUser("adm-sa4", "sa4-ann");
			AddUser("adm-sa4", "sa4-bob");
			AddUser("adm-sa4other", "sa4-carl");
			string list = admin.Get("siteadmin/users/list.aspx").Text;
			Assert.Contains("sa4-ann", list);
			Assert.Contains("sa4-bob", list);
			Assert.DoesNotContain("sa4-carl", list);
		}

		/// <summary>
		/// Creates a user directly through the engine as the given site admin, bypassing the UI.
		/// The user gets password "pw", full name "User " plus the name, and an address under
		/// site.test.
		/// </summary>
		void AddUser(string siteAdmin, string name)
		{
			UserInfo user = new UserInfo();
			user.User = new UserData();
			user.User.UserName = name;
			user.User.Password = "pw";
			user.User.FullName = "User " + name;
			user.User.Email = name + "@site.test";
			user.User.Enabled = true;
			web.Engine(siteAdmin, "pw").AddUser(user);
		}

		/// <summary>
		/// The user pages take this numeric engine ID in their userid query string.
		/// </summary>
		int UserId(string siteAdmin, string name)
		{
			return web.Engine(siteAdmin, "pw").GetUserInfo(new UserKey(name)).User.UserID.ID;
		}

		[Fact]
		public void AUserIsEditedAndReadBackFromTheEngine()
		{
			Browser admin = Admin("sa5");
			AddUser("adm-sa5", "sa5-ann");
			string url = "siteadmin/users/edit_user.aspx?userid=" + UserId("adm-sa5", "sa5-ann");
			admin.Get(url);
			// First and last names are posted separately; the FullName check below shows the
			// engine stores them joined by a space, e.g. "Ann Lee".
			admin.Post(url, admin.Field("firstname"), "Ann", admin.Field("lastname"), "Lee", admin.Field("enabled"), "on",
				admin.Field("email"), "ann@sa5.site.test", admin.Field("phone"), "555-0105", admin.Button("Save"), "Save");
			Assert.EndsWith("overview.aspx", admin.Location);
			UserData user = web.Engine("adm-sa5", "pw").GetUserInfo(new UserKey("sa5-ann")).User;
			Assert.Equal("555-0105", user.Phone);
			Assert.Equal("Ann Lee", user.FullName);
		}

		[Fact]
		public void AUsersPasswordIsChangedAndTheUserSignsInWithIt()
		{
			Browser admin = Admin("sa6");
			AddUser("adm-sa6", "sa6-ann");
			string url = "siteadmin/users/change_password.aspx?userid=" + UserId("adm-sa6", "sa6-ann");
			admin.Get(url);
			admin.Post(url, admin.Field("password"), "new-pw", admin.Field("confirm"), "new-pw", admin.Button("Save"), "Save");
			Assert.EndsWith("list.aspx", admin.Location);
			Assert.Contains("signed in as useradmin", new Browser(web.Base).Get("login/testlogin.aspx?user=sa6-ann&password=new-pw").Text);
		}

		[Fact]
		public void AUserIsDeletedAfterConfirmationAndLeavesTheList()
		{
			Browser admin = Admin("sa7");
			AddUser("adm-sa7", "sa7-ann");
			AddUser("adm-sa7", "sa7-bob");
			// The confirmation page posts back to itself; only the Yes button's post removes the
			// user and redirects to the list.
			string url = "siteadmin/users/removemsg.aspx?userid=" + UserId("adm-sa7", "sa7-ann");
			admin.Get(url);
			Assert.Contains("Remove User", admin.Text);
			Assert.Contains("Are you sure you want to remove this user?", admin.Text);
			admin.Post(url, admin.Field("yes"), "Yes");
			Assert.EndsWith("list.aspx", admin.Location);
			string list = admin.Get("siteadmin/users/list.aspx").Text;
			Assert.DoesNotContain("sa7-ann", list);
			Assert.Contains("sa7-bob", list);
		}

		[Fact]
		public void AUserIsViewedWithItsOwnDetails()
		{
			Browser admin = Admin("sa8");
			AddUser("adm-sa8", "sa8-ann");
			AddUser("adm-sa8", "sa8-bob");
			string page = admin.Get("siteadmin/users/overview.aspx?userid=" + UserId("adm-sa8", "sa8-bob")).Page;
			// The overview puts the full name ("User sa8-bob", from AddUser) in an input value;
			// the other user's absence shows that only the requested user is loaded.
			Assert.Contains("value=\"User sa8-bob\"", page);
			Assert.DoesNotContain("sa8-ann", page);
		}

		[Fact]
		public void AForcedDeleteRemovesTheUserFromTheEngine()
		{
			Browser admin = Admin("sa9");
			AddUser("adm-sa9", "sa9-ann");
			string url = "siteadmin/users/force_delete.aspx?userid=" + UserId("adm-sa9", "sa9-ann");
			admin.Get(url);
			// The Delete button's posted name is taken straight from the markup; the first capture
			// group holds it.
			System.Text.RegularExpressions.Match delete = System.Text.RegularExpressions.Regex.Match(admin.Page, "name=\"([^\"]*)\" value=\"Delete\"");
			admin.Post(url, delete.Groups[1].Value, "Delete");
			Assert.EndsWith("list.aspx", admin.Location);
			// After the delete, GetUserInfo throws SDPException for that name.
			Assert.Throws<SDPException>(() => web.Engine("adm-sa9", "pw").GetUserInfo(new UserKey("sa9-ann")));
		}

		[Fact]
		public void TheServicesListShowsTheSitesServicesOnly()
		{
			IProvEngineConn isp = web.Engine("admin", "minonex");
			// Unlike the sites made by Admin, this one is given a WebHosting service. sa11 below
			// is made without one, so its list must not name it.
			isp.AddSite(EngineFixture.Site("sa10.site.test", "WebHosting"), EngineFixture.Admin("sa10"));
			Browser withService = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-sa10&password=pw");
			// on an appliance the list opens the overview of its one service, Web Hosting (service 1)
			Assert.EndsWith("service_overview.aspx", withService.Get("siteadmin/services/list.aspx").Location);
			Assert.Contains("Web Hosting 2.0.0", withService.Get("siteadmin/services/service_overview.aspx").Text);
			Assert.DoesNotContain("Web Hosting", Admin("sa11").Get("siteadmin/services/list.aspx").Text);
		}

		[Fact]
		public void TheEmailTemplatesListShowsTheSiteLevelTemplatesAndOneIsSavedAsTheSitesCopy()
		{
			Browser admin = Admin("sa12");
			admin.Get("siteadmin/email_templates/list_templates.aspx");
			Assert.Contains("Sent to a new user of the site with the login details", admin.Text);
			Assert.Contains("Sent to a user of the site when the account is removed", admin.Text);
			// The first edit link's relative URL, with its numeric templateid, is taken from the
			// list's markup.
			string edit = "siteadmin/email_templates/" + Regex.Match(admin.Page, "href=\"(edit_template.aspx\\?templateid=\\d+)\"").Groups[1].Value;

			// the postback builds the form with the template's own variables table, as the page showed it
			admin.Get(edit);
			Assert.Contains("$NewUserName", admin.Text);
			admin.Post(edit, admin.Field("fromAddress"), "admin@sa12.site.test", admin.Field("subject"), "Welcome $Login",
				admin.Field("data"), "Hello $NewUserName", admin.Button("Save"), "Save");
			Assert.EndsWith("list_templates.aspx", admin.Location);
			// The link is read from the list again, and the saved subject must appear as an input
			// value on the reopened form.
			admin.Get("siteadmin/email_templates/" + Regex.Match(admin.Get("siteadmin/email_templates/list_templates.aspx").Page,
				"href=\"(edit_template.aspx\\?templateid=\\d+)\"").Groups[1].Value);
			Assert.Contains("value=\"Welcome $Login\"", admin.Page);
		}

		[Fact]
		public void ExportingTheSelectedUserRecordsOneExportWithTheSettingsAndShowsTheTaskStatus()
		{
			Browser admin = Admin("sa13");
			AddUser("adm-sa13", "sa13-ann");
			AddUser("adm-sa13", "sa13-bob");
			admin.Get("siteadmin/exportimport/settings.aspx");
			// The export settings are saved first; saving redirects to the user list where users
			// are picked for export.
			admin.Post("siteadmin/exportimport/settings.aspx", admin.Field("Location"), "/tmp/sa13-export", admin.Field("Description"), "nightly",
				admin.Field("BackupType"), "ConfigOnly", admin.Button("Save"), "Save");
			Assert.EndsWith("exportuserlist.aspx", admin.Location);
			admin.Get("siteadmin/exportimport/exportuserlist.aspx");
			// CheckBox_selectSites_0 is the first row's box. One ticked row yields one export
			// entry, whose OUName starts with "sa13-" like both of the site's users.
			admin.Post("siteadmin/exportimport/exportuserlist.aspx", admin.Field("CheckBox_selectSites_0"), "on", admin.Button("Export"), "Export");
			Assert.Contains("logs/async_status.aspx", admin.Location);
			// An empty SearchObject asks for the site admin's export list with no filter.
			ExportList exports = web.Engine("adm-sa13", "pw").GetExportList(new LanmeFen.DataBase.SearchObject());
			Assert.Equal(1, exports.totalCount);
			Assert.StartsWith("sa13-", exports.entries[0].OUName);
			Assert.Equal("/tmp/sa13-export", exports.entries[0].Location);
			Assert.Equal("nightly", exports.entries[0].Description);
		}

		// the site's usage page: each service the site holds with its quotas' limits and what is used
		[Fact]
		public void TheUsagePageShowsTheSitesServicesWithTheirQuotasAndUse()
		{
			// The site is built by hand, with the w3svc and frontpage components under WebHosting,
			// so the usage page has quotas from both to show.
			SiteInfo site = new SiteInfo();
			site.Site = new SiteData();
			site.Site.Name = "usage.site.test";
			VirtualServiceInfo hosting = new VirtualServiceInfo();
			hosting.Name = "WebHosting";
			VirtualServiceComponentData w3svc = new VirtualServiceComponentData();
			w3svc.ComponentName = "w3svc";
			VirtualServiceComponentData frontpage = new VirtualServiceComponentData();
			frontpage.ComponentName = "frontpage";
			// (FrontPage extends the site's IIS site: the web server's)
			hosting.VirtualServiceComponents = new VirtualServiceComponentData[] { w3svc, frontpage };
			site.Services = new VirtualServiceInfo[] { hosting };
			UserData siteAdmin = new UserData();
			siteAdmin.UserName = "adm-usage";
			siteAdmin.Password = "pw";
			web.Engine("admin", "minonex").AddSite(site, siteAdmin);

			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-usage&password=pw");
			string usage = admin.Get("siteadmin/summary/usage.aspx").Text;
			Assert.Contains("Web Hosting", usage);
			// Each row reads resource, limit, used; one user is counted, the site having only its
			// admin.
			Assert.Contains("Users Unlimited 1", usage);
			Assert.Contains("FrontPage sites Unlimited 1", usage);
			// the same as a CSV report
			string report = admin.Get("siteadmin/summary/csvreport.aspx").Page;
			Assert.StartsWith("Service,Service Component,Resource,Units,Total,Usage\r\n", report);
			Assert.Contains("\r\nWeb Hosting,Service Options,Users,,Unlimited,1\r\n", report);
			Assert.Contains("\r\nWeb Hosting,FrontPage Extensions,FrontPage sites,,Unlimited,1\r\n", report);
		}

		// the site's main administrator is its full Administrator, which the branding page asks for
		[Fact]
		public void TheSitesAdministratorGetsTheBrandingForm()
		{
			// Admin makes the site's main administrator, and only that role is expected to see the
			// logo upload field.
			Assert.Contains("User Logo (.gif/.jpg)", Admin("brand").Get("siteadmin/branding/Branding.aspx").Text);
		}
	}
}
