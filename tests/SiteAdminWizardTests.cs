/*
 * Walks the multi-step wizards a site admin uses to add users, give them services, edit their
 * service options and manage user templates, plus the CSV import page. Each test builds a site
 * with Web Hosting (with its FTP component) and Mail through the engine. Every wizard post uses
 * control names read from the page just shown. Finish queues an engine task and redirects to the
 * async status page, so the tests poll the engine with WaitForUser before checking the stored
 * user, its services and its component options. Regexes pull out generated control names that
 * Field is not used for.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Text.RegularExpressions;
using System.Threading;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// A site's admin adds users through the wizard, gives them services and edits their services' options, in the
	// site's control panel (/admin/siteadmin), signed in behind the licence check.
	[Collection("Web")]
	public class SiteAdminWizardTests
	{
		private const string PAGE = "Wizard$WizardPage$ctl00$";
		private WebFixture web;

		public SiteAdminWizardTests(WebFixture web)
		{
			this.web = web;
		}

		/// <summary>A site with Web Hosting (its FTP server for users) and Mail, its admin's browser signed in.</summary>
		Browser Admin(string name)
		{
			// The site is built by hand so that it holds both Web Hosting (with only the msftpsvc
			// component) and Mail, the two services the wizard offers.
			SiteInfo site = new SiteInfo();
			site.Site = new SiteData();
			site.Site.Name = name + ".site.test";
			VirtualServiceInfo hosting = new VirtualServiceInfo();
			hosting.Name = "WebHosting";
			VirtualServiceComponentData ftp = new VirtualServiceComponentData();
			ftp.ComponentName = "msftpsvc";
			hosting.VirtualServiceComponents = new VirtualServiceComponentData[] { ftp };
			VirtualServiceInfo mail = new VirtualServiceInfo();
			mail.Name = "mail";
			site.Services = new VirtualServiceInfo[] { hosting, mail };
			UserData siteAdmin = new UserData();
			siteAdmin.UserName = "adm-" + name;
			siteAdmin.Password = "pw";
			siteAdmin.Enabled = true;
			web.Engine("admin", "minonex").AddSite(site, siteAdmin);
			Browser browser = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-" + name + "&password=pw");
			Assert.Contains("signed in as siteadmin", browser.Text);
			return browser;
		}

		int ServiceId(string name)
		{
			// This is the first of the site's services; the tests tick it as Web Hosting, the
			// service whose options step shows FTP Server.
			return web.Engine("adm-" + name, "pw").GetSiteInfo(new OUKey(name + ".site.test")).Services[0].ServiceID.ID;
		}

		/// <summary>The box that selects the FTP Server's options (below the Web Hosting service's own row).</summary>
		static string FtpServer(Browser admin)
		{
			// Finds the checkbox whose name ends in service_component_selected and that is
			// followed directly by the "FTP Server" heading. A failed match gives an empty string,
			// since Groups[1].Value is then empty.
			return Regex.Match(admin.Page, "name=\"([^\"]*service_component_selected)\"[^>]*/><span class=\"subhead\">FTP Server<").Groups[1].Value;
		}

		/// <summary>Posts the wizard's page with its checked boxes (a browser sends them, hidden ones too) and these values.</summary>
		static void Post(Browser admin, string url, params string[] fieldsAndValues)
		{
			// Every checked checkbox in the current markup is added as a name/"on" pair before the
			// caller's pairs, so choices carried on the page are sent again. For example, a tag
			// <input type="checkbox" name="a$b" checked="checked" /> adds "a$b", "on". The regex
			// expects type before checked inside the tag.
			ArrayList fields = new ArrayList();
			foreach (Match box in Regex.Matches(admin.Page, "<input[^>]*type=\"checkbox\"[^>]*checked=\"checked\"[^>]*>"))
			{
				fields.Add(Regex.Match(box.Value, "name=\"([^\"]*)\"").Groups[1].Value);
				fields.Add("on");
			}
			fields.AddRange(fieldsAndValues);
			// The pairs are copied into a string array to match Post's parameter list.
			admin.Post(url, (string[]) fields.ToArray(typeof(string)));
		}

		/// <summary>Waits for the engine to finish the queued task the wizard started.</summary>
		UserInfo WaitForUser(string siteAdmin, string name, int services)
		{
			// The loop polls up to 50 times, 100 ms apart, which is about five seconds before
			// giving up.
			for (int i = 0; i < 50; i++)
			{
				try
				{
					// GetUserInfo throws SDPException while the task has not created the user yet;
					// the catch swallows it and the loop sleeps and tries again.
					UserInfo user = web.Engine(siteAdmin, "pw").GetUserInfo(new UserKey(name));
					// The user may exist before its services are attached, so the count is checked
					// too; passing 0 waits for the user alone.
					if (user.Services.Length >= services)
						return user;
				}
				catch (SDPException)
				{
				}
				Thread.Sleep(100);
			}
			// Reached only when the user never appeared with enough services within the polling
			// window.
			throw new Exception("no user " + name);
		}

		static string Option(UserInfo user, string component, string option)
		{
			// Only the user's first service is searched. The option value is turned into a string,
			// e.g. "True" or "False", and the method returns null when no component has that name.
			foreach (VirtualServiceComponentUserData data in user.Services[0].Components)
			{
				if (data.ComponentName == component)
					return data.config[option].ToString();
			}
			return null;
		}

		[Fact]
		public void UsersAreAddedThroughTheWizardWithTheirServicesAndListed()
		{
			Browser admin = Admin("sw1");
			string url = "siteadmin/users/add_user.aspx";
			foreach (string name in new string[] { "ann", "bob" })
			{
				// Each pass begins with a fresh GET, so the second user starts the wizard from
				// step 1.
				admin.Get(url);
				admin.Post(url, admin.Field("username"), name, admin.Field("firstname"), "First", admin.Field("lastname"), name,
					admin.Field("password"), "pw1", admin.Field("pwconfirm"), "pw1", admin.Field("email"), name + "@sw1.site.test",
					admin.Button("Next"), "Next");
				Assert.Contains("Web Hosting 2.0.0", admin.Text);
				Assert.Contains("Mail 1.5.0", admin.Text);
				// Step 2 ticks the Web Hosting service; step 3 then ticks the FTP Server component
				// and one of its options.
				admin.Post(url, admin.Field("serviceID" + ServiceId("sw1")), "on", admin.Button("Next"), "Next");
				Assert.Contains("FTP Server", admin.Text);
				admin.Post(url, FtpServer(admin), "on", admin.Field("IISPermRead"), "on", admin.Button("Next"), "Next");
				Assert.Contains("Summary", admin.Text);
				Assert.Contains("Username: " + name + " First Name: First", admin.Text);
				// Finish goes through the Post helper so the boxes ticked on earlier steps and
				// still checked on the summary page are sent along.
				Post(admin, url, admin.Button("Finish"), "Finish");
				Assert.Contains("logs/async_status.aspx", admin.Location);
				UserInfo user = WaitForUser("adm-sw1", name, 1);
				Assert.Equal("First " + name, user.User.FullName);
				Assert.Equal("WebHosting", user.Services[0].Name);
				Assert.Equal("True", Option(user, "msftpsvc", "IISPermRead"));
			}
			string list = admin.Get("siteadmin/users/list.aspx").Text;
			Assert.Contains("ann", list);
			Assert.Contains("bob", list);
			Assert.Contains("signed in as useradmin", new Browser(web.Base).Get("login/testlogin.aspx?user=bob&password=pw1").Text);
		}

		[Fact]
		public void TheWizardKeepsAUserWhosePasswordsDifferOnItsFirstStep()
		{
			Browser admin = Admin("sw2");
			string url = "siteadmin/users/add_user.aspx";
			admin.Get(url);
			// A confirmation that differs keeps the wizard on step 1, and no user is created in
			// the engine.
			admin.Post(url, admin.Field("username"), "ann", admin.Field("password"), "pw1", admin.Field("pwconfirm"), "pw2", admin.Button("Next"), "Next");
			Assert.Contains("Step 1", admin.Text);
			Assert.DoesNotContain("Select Services", admin.Text);
			Assert.Throws<SDPException>(() => web.Engine("adm-sw2", "pw").GetUserInfo(new UserKey("ann")));
		}

		void AddUser(string siteAdmin, string name)
		{
			UserInfo user = new UserInfo();
			user.User.UserName = name;
			user.User.Password = "pw";
			user.User.Enabled = true;
			web.Engine(siteAdmin, "pw").AddUser(user);
		}

		int UserId(string siteAdmin, string name)
		{
			return web.Engine(siteAdmin, "pw").GetUserInfo(new UserKey(name)).User.UserID.ID;
		}

		[Fact]
		public void ServicesAreAddedToUsersAndListedOnTheirServicesPage()
		{
			Browser admin = Admin("sw3");
			foreach (string name in new string[] { "sw3-ann", "sw3-bob" })
			{
				AddUser("adm-sw3", name);
				// Before the wizard runs, the user's services page must not list Web Hosting.
				string list = "siteadmin/users/service_list.aspx?userid=" + UserId("adm-sw3", name);
				Assert.DoesNotContain("Web Hosting", admin.Get(list).Text);
				string url = "siteadmin/users/add_svcs.aspx?userid=" + UserId("adm-sw3", name);
				admin.Get(url);
				admin.Post(url, admin.Field("serviceID" + ServiceId("sw3")), "on", admin.Button("Next"), "Next");
				admin.Post(url, FtpServer(admin), "on", admin.Field("IISPermWrite"), "on", admin.Button("Next"), "Next");
				Post(admin, url, admin.Button("Finish"), "Finish");
				Assert.Contains("logs/async_status.aspx", admin.Location);
				UserInfo user = WaitForUser("adm-sw3", name, 1);
				Assert.Equal("True", Option(user, "msftpsvc", "IISPermWrite"));
				Assert.Contains("Web Hosting 2.0.0", admin.Get(list).Text);
			}

			// the list's remove action (a postback the page's script sends) takes the service away again
			string bob = "siteadmin/users/service_list.aspx?userid=" + UserId("adm-sw3", "sw3-bob");
			admin.Get(bob);
			// The remove link calls __doPostBack with a control name and "remove". The test writes
			// both into the hidden __EVENTTARGET and __EVENTARGUMENT fields and posts the page's
			// form, doing what the script would.
			string target = Regex.Match(admin.Page, "__doPostBack\\('([^']*)','remove'\\)").Groups[1].Value;
			admin.Page = admin.Page.Replace("id=\"__EVENTTARGET\" value=\"\"", "id=\"__EVENTTARGET\" value=\"" + target + "\"")
				.Replace("id=\"__EVENTARGUMENT\" value=\"\"", "id=\"__EVENTARGUMENT\" value=\"remove\"");
			admin.Post(bob);
			Assert.Contains("logs/async_status.aspx", admin.Location);
			// The removal is queued, so the engine is polled until bob has no services, up to 50
			// tries.
			for (int i = 0; i < 50 && web.Engine("adm-sw3", "pw").GetUserInfo(new UserKey("sw3-bob")).Services.Length > 0; i++)
				Thread.Sleep(100);
			Assert.Empty(web.Engine("adm-sw3", "pw").GetUserInfo(new UserKey("sw3-bob")).Services);
			Assert.Single(web.Engine("adm-sw3", "pw").GetUserInfo(new UserKey("sw3-ann")).Services);
			// The main administrator's services page refuses service changes and says so.
			Assert.Contains("Services cannot be added/removed to the main administrator",
				admin.Get("siteadmin/users/service_list.aspx?userid=" + UserId("adm-sw3", "adm-sw3")).Text);
		}

		[Fact]
		public void AUsersServiceOptionsAreEditedAndShownOnItsOverview()
		{
			Browser admin = Admin("sw4");
			AddUser("adm-sw4", "sw4-ann");
			string url = "siteadmin/users/add_svcs.aspx?userid=" + UserId("adm-sw4", "sw4-ann");
			admin.Get(url);
			admin.Post(url, admin.Field("serviceID" + ServiceId("sw4")), "on", admin.Button("Next"), "Next");
			admin.Post(url, FtpServer(admin), "on", admin.Field("IISPermRead"), "on", admin.Button("Next"), "Next");
			Post(admin, url, admin.Button("Finish"), "Finish");
			WaitForUser("adm-sw4", "sw4-ann", 1);

			string edit = "siteadmin/users/service_edit.aspx?userid=" + UserId("adm-sw4", "sw4-ann") + "&serviceID=" + ServiceId("sw4");
			admin.Get(edit);
			Assert.Matches("name=\"[^\"]*IISPermRead\" checked=\"checked\"", admin.Page);
			// Only FTP Server and UserLog are posted; the unposted IISPermRead box counts as
			// unchecked, so the engine stores "False" for it.
			admin.Post(edit, FtpServer(admin), "on", admin.Field("UserLog"), "on", admin.Button("Save"), "Save");
			Assert.EndsWith("service_list.aspx", admin.Location);
			UserInfo user = web.Engine("adm-sw4", "pw").GetUserInfo(new UserKey("sw4-ann"));
			Assert.Equal("True", Option(user, "msftpsvc", "UserLog"));
			Assert.Equal("False", Option(user, "msftpsvc", "IISPermRead"));
			admin.Get("siteadmin/users/service_overview.aspx?serviceID=" + ServiceId("sw4"));
			Assert.Contains("FTP Server", admin.Text);
			// The overview shows each option as an image, check.gif when set and notchecked.gif
			// when not.
			Assert.Matches("id=\"[^\"]*UserLog\"[^>]*src=\"[^\"]*\\bcheck\\.gif\"", admin.Page);
			Assert.Matches("id=\"[^\"]*IISPermRead\"[^>]*src=\"[^\"]*notchecked\\.gif\"", admin.Page);
		}

		[Fact]
		public void TheSitesServiceOverviewListsItsComponents()
		{
			Browser admin = Admin("sw5");
			string page = admin.Get("siteadmin/services/service_overview.aspx?serviceID=" + ServiceId("sw5")).Text;
			Assert.Contains("FTP Server", page);
			Assert.Contains("Web Hosting 2.0.0", page);
			Assert.DoesNotContain("Mail 1.5.0", page);
		}
			/// <summary>Adds a user template through its wizard: the Web Hosting service with its FTP server and one option set.</summary>
		void AddTemplate(Browser admin, string name, string option)
		{
			// The template wizard names its service boxes "serviceID_" with an underscore, unlike
			// the user wizard's "serviceID".
			string url = "siteadmin/usertemplates/add_user_template.aspx";
			admin.Get(url);
			admin.Post(url, admin.Field("name"), name, admin.Field("description"), "Plan " + name, admin.Button("Next"), "Next");
			admin.Post(url, admin.Field("serviceID_" + ServiceId("sw7")), "on", admin.Button("Next"), "Next");
			Assert.Contains("User Template - Web Hosting", admin.Text);
			admin.Post(url, FtpServer(admin), "on", admin.Field(option), "on", admin.Button("Next"), "Next");
			Post(admin, url, admin.Button("Finish"), "Finish");
		}

		static PlanDefKey Template(IProvEngineConn engine, string name)
		{
			// Looks the template up by name in the engine's list and returns its plan key, or null
			// when no template has that name.
			foreach (UserPlanInfo plan in engine.GetUserTemplateInfoList(new LanmeFen.DataBase.SearchObject()).plans)
			{
				if (plan.UserPlan.Name == name)
					return plan.UserPlan.PlanDefID;
			}
			return null;
		}

		[Fact]
		public void UserTemplatesAreAddedEditedAndGiveANewUserTheirServices()
		{
			Browser admin = Admin("sw7");
			IProvEngineConn engine = web.Engine("adm-sw7", "pw");
			AddTemplate(admin, "gold", "IISPermWrite");
			Assert.EndsWith("list_user_templates.aspx", admin.Location);
			AddTemplate(admin, "silver", "UserLog");
			string list = admin.Get("siteadmin/usertemplates/list_user_templates.aspx").Text;
			Assert.Contains("Plan gold", list);
			Assert.Contains("Plan silver", list);
			Assert.Equal(2, engine.GetUserTemplateInfoList(new LanmeFen.DataBase.SearchObject()).totalCount);

			// A second template named "gold" leaves the wizard without a redirect and the count
			// stays at 2.
			AddTemplate(admin, "gold", "UserLog");
			Assert.Null(admin.Location);
			Assert.Equal(2, engine.GetUserTemplateInfoList(new LanmeFen.DataBase.SearchObject()).totalCount);

			PlanDefKey gold = Template(engine, "gold");
			string edit = "siteadmin/usertemplates/edit_user_template.aspx?planDefID=" + gold.ID;
			admin.Get(edit);
			// Only the description changes; the Post helper re-sends the checked boxes on the
			// later steps, so the service and option choices are kept.
			admin.Post(edit, admin.Field("name"), "gold", admin.Field("description"), "Better gold", admin.Button("Next"), "Next");
			Post(admin, edit, admin.Button("Next"), "Next");
			Post(admin, edit, admin.Button("Next"), "Next");
			Post(admin, edit, admin.Button("Finish"), "Finish");
			Assert.Equal("Better gold", engine.GetUserTemplateInfo(gold).UserPlan.Description);
			Assert.Contains("Better gold", admin.Get("siteadmin/usertemplates/overview_user_template.aspx?planDefID=" + gold.ID).Text);

			string url = "siteadmin/users/add_user.aspx";
			admin.Get(url);
			// Choosing the "gold" template by planname fills the later steps, and the new user
			// gets its IISPermWrite option.
			admin.Post(url, admin.Field("planname"), "gold", admin.Field("username"), "sw7-ann", admin.Field("password"), "pw1",
				admin.Field("pwconfirm"), "pw1", admin.Button("Next"), "Next");
			Post(admin, url, admin.Button("Next"), "Next");
			Post(admin, url, admin.Button("Next"), "Next");
			Post(admin, url, admin.Button("Finish"), "Finish");
			Assert.Equal("True", Option(WaitForUser("adm-sw7", "sw7-ann", 1), "msftpsvc", "IISPermWrite"));

			// a template is removed from its overview's toolbar
			string silver = "siteadmin/usertemplates/overview_user_template.aspx?planDefID=" + Template(engine, "silver").ID;
			// Here the postback call sits inside an attribute, so its quotes appear as &#39;; the
			// captured control name ends with "remove".
			string remove = Regex.Match(admin.Get(silver).Page, "__doPostBack\\(&#39;([^&]*remove)&#39;").Groups[1].Value;
			admin.PostBack(silver, remove, "");
			Assert.EndsWith("list_user_templates.aspx", admin.Location);
			Assert.Equal(1, engine.GetUserTemplateInfoList(new LanmeFen.DataBase.SearchObject()).totalCount);
			Assert.DoesNotContain("Plan silver", admin.Get("siteadmin/usertemplates/list_user_templates.aspx").Text);
		}

		/// <summary>
		/// Opens the import page as the site's admin and sends its form with a file, as a browser uploads it
		/// (in its own session); returns where the page sends the browser.
		/// </summary>
		string Upload(string siteAdmin, string url, string fileName, string content)
		{
			// A separate browser with its own session signs in and uploads the form as a multipart
			// post. The file goes in the user_csvfile field and the "Add" button is pressed.
			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=" + siteAdmin + "&password=pw").Get(url);
			return admin.Upload(url, "Add", new string[] { "user_csvfile", fileName, content }).Location;
		}

		[Fact]
		public void UsersAreImportedFromAFileAndAFileWithATakenNameAddsNone()
		{
			Browser admin = Admin("sw6");
			AddUser("adm-sw6", "sw6-old");
			string url = "siteadmin/users/import_users.aspx";
			Assert.Contains("User File", admin.Get(url).Text);
			// Each CSV line holds a username and password, optionally followed by a full name and
			// an email; bob's line has only the first two.
			Assert.Contains("logs/async_status.aspx", Upload("adm-sw6", url, "users.csv", "sw6-ann,pw1,Ann Lee,ann@sw6.site.test\r\nsw6-bob,pw2\r\n"));
			UserInfo ann = WaitForUser("adm-sw6", "sw6-ann", 0);
			Assert.Equal("Ann Lee", ann.User.FullName);
			Assert.Contains("signed in as useradmin", new Browser(web.Base).Get("login/testlogin.aspx?user=sw6-bob&password=pw2").Text);
			Assert.Contains("sw6-bob", admin.Get("siteadmin/users/list.aspx").Text);

			// This file also names sw6-old, a user that already exists.
			Upload("adm-sw6", url, "more.csv", "sw6-carl,pw3\r\nsw6-old,pw4\r\n");
			// There is nothing to poll for when no user should appear, so a fixed wait lets the
			// task finish first.
			Thread.Sleep(1000);
			// sw6-carl, the new name in that file, must not have been added either.
			Assert.Throws<SDPException>(() => web.Engine("adm-sw6", "pw").GetUserInfo(new UserKey("sw6-carl")));
			Assert.DoesNotContain("sw6-carl", admin.Get("siteadmin/users/list.aspx").Text);
		}
	}
}
