/*
 * Drives the ISP admin pages through a Browser from the shared web fixture, and sets up sites,
 * resellers and admin users directly through engine connections signed in as admin/minonex. Each
 * test then checks both the rendered page and what the engine reports. The static helpers pull
 * generated control names out of the page markup by regex so that posts can name the form fields,
 * and Figure reads a labelled number from the page text. Tests in the Web collection share one
 * fixture, so counts are read before changes are made and each test uses names of its own.
 */
using System;
using System.Text.RegularExpressions;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// The ISP admin's own screens (/admin/ispadmin): home, About, dashboard, global search, settings and contact
	// information, signed in behind the licence check.
	[Collection("Web")]
	public class IspAdminScreensTests
	{
		private WebFixture web;

		/// <summary>
		/// xUnit injects the Web collection's fixture, so every test here shares the same running
		/// site and engine.
		/// </summary>
		public IspAdminScreensTests(WebFixture web)
		{
			this.web = web;
		}

		/// <summary>
		/// Returns the full posted name of the control whose name ends in $field, e.g.
		/// name="ctl00$Main$billing1" gives ctl00$Main$billing1 for billing1. The field text goes
		/// into the pattern unescaped, so it must hold no regex metacharacters. If nothing matches,
		/// the test fails with the field as its message.
		/// </summary>
		static string Form(Browser browser, string field)
		{
			Match m = Regex.Match(browser.Page, "name=\"([^\"]*\\$" + field + ")\"");
			Assert.True(m.Success, field);
			return m.Groups[1].Value;
		}

		/// <summary>The name of the form's submit button showing this text.</summary>
		static string Button(Browser browser, string text)
		{
			// Matches only markup with type, name and value in this order and a name starting with
			// ctl; the button text is also placed into the pattern unescaped.
			Match m = Regex.Match(browser.Page, "<input type=\"submit\" name=\"(ctl[^\"]*)\" value=\"" + text + "\"");
			Assert.True(m.Success, text);
			return m.Groups[1].Value;
		}

		/// <summary>
		/// Creates the site through the engine rather than the pages, with a new site administrator
		/// whose password is pw, which later sign-ins rely on.
		/// </summary>
		void AddSite(string name, string adminName)
		{
			SiteInfo site = new SiteInfo();
			site.Site = new SiteData();
			site.Site.Name = name;
			UserData siteAdmin = new UserData();
			siteAdmin.UserName = adminName;
			siteAdmin.Password = "pw";
			web.Engine("admin", "minonex").AddSite(site, siteAdmin);
		}

		void AddReseller(string name, string adminName)
		{
			CreateResellerInfo reseller = new CreateResellerInfo();
			reseller.Reseller = new ResellerData();
			reseller.Reseller.Name = name;
			UserData resellerAdmin = new UserData();
			resellerAdmin.UserName = adminName;
			resellerAdmin.Password = "pw";
			web.Engine("admin", "minonex").AddReseller(reseller, resellerAdmin);
		}

		[Fact]
		public void TheHomePageShowsTheMenuGroupsWithTheirPages()
		{
			// Get returns the same Browser, so the request and the assignment happen in one step.
			Browser admin = web.Isp().Get("ispadmin/default.aspx");
			Assert.Equal(200, admin.Status);
			// Padding with spaces keeps a group name from matching only as part of a longer word
			// in the page text.
			foreach (string group in new string[] { "Sites", "Resellers", "Servers and Resources", "Appliance", "Administration", "Reports" })
				Assert.Contains(" " + group + " ", admin.Text);
			// Links are looked for in the raw markup (Page), not in the visible text.
			Assert.Contains("admins/list.aspx", admin.Page);
			Assert.Contains("appliance/dashboard.aspx", admin.Page);
			Assert.Contains("settings/overview.aspx", admin.Page);
		}

		[Fact]
		public void AboutShowsTheVersionOfTheControlPanel()
		{
			Browser admin = web.Isp().Get("ispadmin/About.aspx");
			Assert.Equal(200, admin.Status);
			// The expected version is read from the assembly holding the About page class, so the
			// check follows whatever version the build stamps.
			Assert.Contains("Version: " + typeof(Minonex.CP.ispadmin.About).Assembly.GetName().Version, admin.Text);
			Assert.Contains("Copyright", admin.Text);
		}

		/// <summary>
		/// Takes the first number after "label: " in the page text, e.g. "Domains: 12" gives 12.
		/// </summary>
		static int Figure(Browser browser, string label)
		{
			Match m = Regex.Match(browser.Text, label + ": (\\d+)");
			Assert.True(m.Success, label);
			return int.Parse(m.Groups[1].Value);
		}

		[Fact]
		public void TheDashboardCountsTheSitesTheEngineHolds()
		{
			// The counts are read first because other tests in the collection may already have
			// added sites and resellers.
			Browser admin = web.Isp().Get("ispadmin/appliance/dashboard.aspx");
			int sites = Figure(admin, "Domains");
			int resellers = Figure(admin, "Customers");
			AddSite("dash1.isp.test", "isp-dash1");
			AddSite("dash2.isp.test", "isp-dash2");
			AddReseller("dashreseller", "isp-dash3");
			admin.Get("ispadmin/appliance/dashboard.aspx");
			// Two sites were added, so Domains grows by 2; the one reseller adds 1 to Customers.
			Assert.Equal(sites + 2, Figure(admin, "Domains"));
			Assert.Equal(resellers + 1, Figure(admin, "Customers"));
		}

		[Fact]
		public void GlobalSearchFindsSitesResellersAndUsersByPartOfTheirNameAndOpensTheOneFound()
		{
			AddSite("gsq-alpha.isp.test", "isp-gs1");
			UserInfo user = new UserInfo();
			user.User = new UserData();
			user.User.UserName = "gsq-user";
			user.User.Password = "pw";
			// The user is added through the new site administrator's own connection, using the
			// password AddSite gave it.
			web.Engine("isp-gs1", "pw").AddUser(user);
			AddSite("gsq-beta.isp.test", "isp-gs2");
			AddReseller("gsqreseller", "isp-gs3");
			// "gsq" matches several entries, so the search answers with a results page instead of
			// a redirect.
			Browser admin = web.Isp().Get("common/widgets/globalsearch/search.aspx?SearchValue=gsq");
			Assert.Equal(200, admin.Status);
			Assert.Contains("gsq-alpha.isp.test", admin.Text);
			Assert.Contains("gsq-beta.isp.test", admin.Text);
			Assert.Contains("gsqreseller", admin.Text);
			Assert.Contains("gsq-user User", admin.Text);
			// A site from the dashboard test must not be listed, because its name does not contain
			// the search text.
			Assert.DoesNotContain("dash1.isp.test", admin.Text);

			// "q-bet" is found in the middle of only one name, and a single hit redirects (302)
			// straight to that site's overview.
			admin.Get("common/widgets/globalsearch/search.aspx?SearchValue=q-bet");
			Assert.Equal(302, admin.Status);
			Assert.Contains("sites/overview.aspx?siteName=gsq-beta.isp.test", admin.Location);
			admin.Get("common/widgets/globalsearch/search.aspx?SearchValue=qresel");
			Assert.Contains("reseller/overview.aspx?resellerName=gsqreseller", admin.Location);
		}

		[Fact]
		public void TheSettingsAreEditedAndReadBack()
		{
			// The page is loaded first so that Form and Button can read the generated control
			// names from it; Post then takes name/value pairs.
			Browser admin = web.Isp().Get("ispadmin/settings/edit.aspx");
			admin.Post("ispadmin/settings/edit.aspx", Form(admin, "billing1"), "https://billing.isp.test/a", Form(admin, "billing2"), "https://billing.isp.test/b",
				Form(admin, "appxchange"), "", Form(admin, "registration"), "https://reg.isp.test", Button(admin, "Save"), "Save");
			Assert.EndsWith("overview.aspx", admin.Location);
			// The saved value is read back from the engine's global "Settings" configuration, not
			// from the page.
			Assert.Equal("https://billing.isp.test/b", web.Engine("admin", "minonex").GetGlobalConfig("Settings", "None")["billing2"]);
			Assert.Contains("https://reg.isp.test", admin.Get("ispadmin/settings/overview.aspx").Text);
		}

		[Fact]
		public void TheContactInformationIsEditedAndReadBack()
		{
			Browser admin = web.Isp().Get("ispadmin/settings/contact_info_edit.aspx");
			admin.Post("ispadmin/settings/contact_info_edit.aspx", Form(admin, "contactname"), "Ivy Contact", Form(admin, "email"), "ivy@isp.test",
				Form(admin, "phone"), "555-0199", Button(admin, "Save"), "Save");
			Assert.Equal(302, admin.Status);
			// Passing null returns the record that the contact page writes to, as the stored
			// e-mail shows.
			Assert.Equal("ivy@isp.test", web.Engine("admin", "minonex").GetResellerInfo(null).Reseller.ContactEmail);
			Browser overview = admin.Get("ispadmin/settings/contact_info_overview.aspx");
			Assert.Contains("Ivy Contact", overview.Text);
			Assert.Contains("555-0199", overview.Text);
		}

		[Fact]
		public void IspAdminsAreAddedListedViewedEditedAndDeleted()
		{
			// Signs in through the test login page rather than web.Isp(), and uses the Browser's
			// own Field and Button helpers.
			Browser isp = new Browser(web.Base).Get("login/testlogin.aspx?user=admin&password=minonex");
			foreach (string name in new string[] { "isp-adm1", "isp-adm2" })
			{
				// Each post needs the add page loaded again so that the field names come from a
				// fresh form.
				isp.Get("ispadmin/admins/add.aspx");
				isp.Post("ispadmin/admins/add.aspx", isp.Field("Username"), name, isp.Field("FullName"), "Admin " + name,
					isp.Field("Email"), name + "@isp.test", isp.Field("Role"), "1", isp.Field("Password"), "pw-" + name,
					isp.Field("Confirm"), "pw-" + name, isp.Button("Add"), "Add");
				Assert.EndsWith("list.aspx", isp.Location);
			}
			string list = isp.Get("ispadmin/admins/list.aspx").Text;
			Assert.Contains("isp-adm1", list);
			Assert.Contains("isp-adm2", list);
			Assert.Contains("isp-adm1@isp.test", isp.Get("ispadmin/admins/overview.aspx?AdminName=isp-adm1").Text);

			isp.Get("ispadmin/admins/edit.aspx?AdminName=isp-adm1");
			isp.Post("ispadmin/admins/edit.aspx?AdminName=isp-adm1", isp.Field("FullName"), "Renamed Admin",
				isp.Field("Email"), "renamed@isp.test", isp.Field("Role"), "0", isp.Button("Save"), "Save");
			Assert.Equal("Renamed Admin", web.Engine("admin", "minonex").GetAdminUserInfo(new UserKey("isp-adm1")).User.FullName);
			// A new browser signs in with the password set when the admin was added, which shows
			// the edit left the password alone.
			Assert.Contains("signed in as ispadmin", new Browser(web.Base).Get("login/testlogin.aspx?user=isp-adm1&password=pw-isp-adm1").Text);

			isp.Get("ispadmin/admins/removemsg.aspx?AdminName=isp-adm2");
			isp.Post("ispadmin/admins/removemsg.aspx?AdminName=isp-adm2", isp.Button("Yes"), "Yes");
			Assert.DoesNotContain("isp-adm2", isp.Get("ispadmin/admins/list.aspx").Text);
			// isp.Text still holds the list fetched on the line above.
			Assert.Contains("isp-adm1", isp.Text);
		}

		[Fact]
		public void AdminPasswordsChangeWithTheOldOneCheckedForOnesOwn()
		{
			UserInfo other = new UserInfo();
			other.User = new UserData();
			other.User.UserName = "isp-pw1";
			other.User.Password = "old-pw";
			other.User.Enabled = true;
			web.Engine("admin", "minonex").AddAdminUser(other);
			Browser own = new Browser(web.Base).Get("login/testlogin.aspx?user=isp-pw1&password=old-pw");

			own.Get("ispadmin/admins/change_own_password.aspx");
			string page = own.Page;
			own.Post("ispadmin/admins/change_own_password.aspx", own.Field("oldpassword"), "wrong", own.Field("password"), "new-pw",
				own.Field("confirm"), "new-pw", own.Button("Save"), "Save");
			Assert.Contains("The old password is incorrect", own.Text);
			own.Page = page;
			own.Post("ispadmin/admins/change_own_password.aspx", own.Field("oldpassword"), "old-pw", own.Field("password"), "new-pw",
				own.Field("confirm"), "new-pw", own.Button("Save"), "Save");
			// A Location means the save redirected, which happens only when the old password was
			// accepted.
			Assert.NotNull(own.Location);
			Assert.Contains("signed in as ispadmin", new Browser(web.Base).Get("login/testlogin.aspx?user=isp-pw1&password=new-pw").Text);

			Browser isp = new Browser(web.Base).Get("login/testlogin.aspx?user=admin&password=minonex");
			// The ISP's change-password page for another admin asks only for the new password and
			// its confirmation.
			isp.Get("ispadmin/admins/change_password.aspx?AdminName=isp-pw1");
			isp.Post("ispadmin/admins/change_password.aspx?AdminName=isp-pw1", isp.Field("password"), "set-pw",
				isp.Field("confirm"), "set-pw", isp.Button("Save"), "Save");
			Assert.NotNull(isp.Location);
			Assert.Contains("signed in as ispadmin", new Browser(web.Base).Get("login/testlogin.aspx?user=isp-pw1&password=set-pw").Text);
		}

		// the chart's data goes to the page through the cache, once
		[Fact]
		public void BarChartPageDrawsTheDataABarChartHandsIt()
		{
			Browser admin = web.Isp().Get("common/barchart.aspx");
			// The image URL is HTML-decoded (e.g. &amp; back to &) and taken relative to /admin/,
			// so the Browser can fetch it.
			string src = System.Web.HttpUtility.HtmlDecode(Regex.Match(admin.Page, "<img src=\"/admin/([^\"]*BarChartPage.aspx[^\"]*)\"").Groups[1].Value);
			// "GIF8" opens every GIF file's signature (GIF87a or GIF89a).
			Assert.StartsWith("GIF8", admin.Get(src).Page);
			Assert.DoesNotContain("GIF8", admin.Get(src).Page);
		}
	}
}
