/*
 * Tests that drive the ISP administrator's site pages with a signed-in Browser from the shared
 * fixture and check the results against the provisioning engine. Each test creates its own
 * uniquely named site through the engine, loads a page, reads the generated control names with
 * Field and Button, and posts the form back. Saves and deletes that run as tasks are followed to
 * the task status page, and Task polls the action log by that page's QueueID until the task has
 * ended.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using LanmeFen.DataBase;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// The ISP administrator's site screens (/admin/ispadmin/sites), signed in behind the licence check.
	[Collection("Web")]
	public class SiteScreensTests
	{
		/// <summary>
		/// The shared fixture, handed to the constructor through the "Web" collection, supplies
		/// both the engine connections and the signed-in browsers.
		/// </summary>
		private WebFixture web;

		public SiteScreensTests(WebFixture web)
		{
			this.web = web;
		}

		IProvEngineConn Admin()
		{
			// Each call asks the fixture again for an engine connection with these credentials,
			// rather than holding one in a field.
			return web.Engine("admin", "minonex");
		}

		/// <summary>
		/// The site has only a name and no services; its administrator is "adm-" plus the name, so
		/// "sv1.test" gets "adm-sv1.test", which the dive-in test expects to see in the page
		/// header.
		/// </summary>
		void AddSite(string name)
		{
			SiteInfo site = new SiteInfo();
			site.Site = new SiteData();
			site.Site.Name = name;
			UserData siteAdmin = new UserData();
			siteAdmin.UserName = "adm-" + name;
			siteAdmin.Password = "pw";
			Admin().AddSite(site, siteAdmin);
		}

		static string Field(Browser browser, string field)
		{
			// Generated control names are nested with '$', so this matches any name ending in "$"
			// plus the field (for example "...$email") and returns the first one on the page; the
			// assertion message names the field that was missing.
			Match m = Regex.Match(browser.Page, "name=\"([^\"]*\\$" + Regex.Escape(field) + ")\"");
			Assert.True(m.Success, field);
			return m.Groups[1].Value;
		}

		static string Button(Browser browser, string text)
		{
			// The text is not escaped, so it is read as a pattern, and the value attribute must
			// follow the name directly.
			Match m = Regex.Match(browser.Page, "name=\"([^\"]*)\" value=\"" + text + "\"");
			Assert.True(m.Success, text);
			return m.Groups[1].Value;
		}

		/// <summary>The sites list searched on the short name.</summary>
		static Browser Search(Browser isp, string text)
		{
			// The list is loaded first so that the browser holds that page when the search is
			// posted back to it.
			isp.Get("ispadmin/sites/list.aspx");
			// Sets the field list to shortname, turns on the two checkbox controls and fires
			// DoSearch; the result page is returned for the caller to check.
			return isp.Post("ispadmin/sites/list.aspx", "sites$Search$FieldList", "shortname", "sites$Search$SearchText", text,
				"sites$Search$ctl03", "on", "sites$Search$ctl04", "on", "sites$Search$DoSearch", "");
		}

		static bool Exists(IProvEngineConn engine, string name)
		{
			try
			{
				// A null result and any exception both count as the site not existing, so a lookup
				// of a deleted site reads as false either way.
				return engine.GetSiteInfo(new OUKey(name)) != null;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>The action log entry of an asynchronous task, found from the task status page's QueueID.</summary>
		ActionLogEntryData Task(string location)
		{
			// The redirect location is resolved against the fixture's base URL, and the part of
			// QueueID after its first ':' is matched as the TransactionID.
			string queue = HttpUtility.ParseQueryString(new Uri(new Uri(web.Base), location).Query)["QueueID"];
			SearchObject search = new SearchObject();
			search.AddComparison("TransactionID", queue.Split(':')[1]);
			// Polls up to 50 times, 100 ms apart (about five seconds). An EndTime still in year 1
			// is the default DateTime, meaning the task has not finished yet.
			for (int i = 0; i < 50; i++)
			{
				ActionLogList list = Admin().GetActionLogList(search);
				if (list.totalCount > 0 && list.entries[0].EndTime.Year != 1)
					return list.entries[0];
				Thread.Sleep(100);
			}
			throw new TimeoutException(queue);
		}

		[Fact]
		public void TheSitesListSearchesOnTheShortName()
		{
			AddSite("sl-a1.test");
			AddSite("sl-a2.test");
			AddSite("sl-b1.test");
			Browser isp = Search(web.Isp(), "sl-a");
			Assert.Contains("siteName=sl-a1.test", isp.Page);
			Assert.Contains("siteName=sl-a2.test", isp.Page);
			// The prefix "sl-a" must match both sl-a sites and exclude sl-b1.
			Assert.DoesNotContain("sl-b1.test", isp.Page);
		}

		[Fact]
		public void EditingASiteRefusesABadEmailThenSavesThroughTheTaskStatusPage()
		{
			AddSite("se1.test");
			Browser isp = web.Isp().Get("ispadmin/sites/edit_org.aspx?siteName=se1.test");
			// The edit page is kept so that the second post can start again from the original form
			// after the refused post replaces isp.Page.
			string page = isp.Page;
			string save = Button(isp, "Save");

			isp.Post("ispadmin/sites/edit_org.aspx", Field(isp, "displayname"), "Site One", Field(isp, "email"), "bad-mail", save, "Save");
			Assert.Contains("Invalid e-mail address", isp.Text);
			// After the refusal the engine must still hold no contact e-mail, so nothing was
			// saved.
			Assert.Null(Admin().GetSiteInfo(new OUKey("se1.test")).Site.ContactEmail);

			isp.Page = page;
			isp.Post("ispadmin/sites/edit_org.aspx", Field(isp, "displayname"), "Site One", Field(isp, "email"), "ops@se1.test", save, "Save");
			Assert.Contains("ispadmin/logs/async_status.aspx", isp.Location);
			// The save goes through the task status page; the task must have ended with a non-zero
			// LogLevel.
			Assert.NotEqual(0, Task(isp.Location).LogLevel);
			SiteData site = Admin().GetSiteInfo(new OUKey("se1.test")).Site;
			Assert.Equal("Site One", site.DisplayName);
			Assert.Equal("ops@se1.test", site.ContactEmail);
			// The new display name must also appear in the sites list.
			Assert.Contains("Site One", Search(isp, "se1").Text);
		}

		[Fact]
		public void DeletingASiteAsksThenRunsAsATaskThatFallsBackToTheForcedDelete()
		{
			AddSite("sd1.test");
			Browser isp = web.Isp().Get("ispadmin/sites/removemsg.aspx?siteName=sd1.test");
			isp.Post("ispadmin/sites/removemsg.aspx", Button(isp, "Yes"), "Yes");
			Assert.Contains("ispadmin/logs/async_status.aspx", isp.Location);
			// The status page's address carries the site's forced-delete page, URL-encoded, as the
			// page to go to if the task cannot reach the site.
			Assert.Contains(HttpUtility.UrlEncode("/admin/ispadmin/sites/force_delete.aspx?siteName=sd1.test"), isp.Location);
			Task(isp.Location);
			Assert.False(Exists(Admin(), "sd1.test"));
			Assert.DoesNotContain("sd1.test", Search(isp, "sd1").Page);
		}

		[Fact]
		public void TheForcedDeleteNamesTheSiteAndRemovesItOnOk()
		{
			AddSite("sf1.test");
			Browser isp = web.Isp().Get("ispadmin/sites/force_delete.aspx?siteName=sf1.test");
			// The page names the site in quotes in its message.
			Assert.Contains("\"sf1.test\" could not be reached", isp.Text);
			isp.Post("ispadmin/sites/force_delete.aspx?siteName=sf1.test", Button(isp, "OK"), "OK");
			// OK removes the site and redirects back to the sites list.
			Assert.EndsWith("list.aspx", isp.Location);
			Assert.False(Exists(Admin(), "sf1.test"));
		}

		[Fact]
		public void DivingIntoASiteWorksAsItsAdministratorAndLeavingComesBack()
		{
			AddSite("sv1.test");
			Browser isp = Search(web.Isp(), "sv1");
			// Singleline lets the lazy .*? run across lines up to the first diveIn postback after
			// sv1's link; group 1 is that postback's event target.
			Match dive = Regex.Match(isp.Page, "siteName=sv1\\.test.*?__doPostBack\\('([^']*)','diveIn'\\)", RegexOptions.Singleline);
			Assert.True(dive.Success);
			// the link's postback: its own event fields in place of the form's empty ones
			isp.Page = Regex.Replace(isp.Page, "<input[^>]*name=\"__EVENT(TARGET|ARGUMENT)\"[^>]*>", "");
			// Posting the link's own target with the argument "diveIn" has the same effect as
			// clicking the link.
			isp.Post("ispadmin/sites/list.aspx", "__EVENTTARGET", dive.Groups[1].Value, "__EVENTARGUMENT", "diveIn");
			// Diving in lands on the site administrator's home page, where the header shows both
			// the site administrator and the ISP admin.
			Assert.EndsWith("/admin/siteadmin", isp.Location);
			Assert.Contains("Logged in as adm-sv1.test Administered by admin", isp.Get("siteadmin/shortcuts.aspx").Text);

			// leaving the site comes back to the ISP admin's own login
			Assert.Equal(302, isp.Get("login/Logout.aspx").Status);
			Assert.DoesNotContain("login/Login.aspx", isp.Location);
			string home = isp.Get("ispadmin/default.aspx").Text;
			Assert.Contains("Logged in as admin", home);
			Assert.DoesNotContain("Administered by", home);
		}
	}
}
