using System;
using System.Threading;
using System.Web;
using LanmeFen.DataBase;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// The ISP admin's wizards for sites (issue 11): the add-site wizard (/ispadmin/sites/add_org.aspx), the
	// add-service wizard (add_svc.aspx) and the site plans, run through the web host as a user would.
	[Collection("Web")]
	public class SiteWizardTests
	{
		private const string ADD_ORG = "ispadmin/sites/add_org.aspx";
		private WebFixture web;

		public SiteWizardTests(WebFixture web)
		{
			this.web = web;
		}

		Browser Admin()
		{
			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=admin&password=minonex");
			Assert.Contains("signed in as ispadmin", admin.Text);
			return admin;
		}

		/// <summary>Posts the wizard's current step with these fields (ids within the step) and its Next button.</summary>
		static Browser Next(Browser browser, string path, params string[] idsAndValues)
		{
			return Step(browser, path, "Next", idsAndValues);
		}

		static Browser Step(Browser browser, string path, string button, params string[] idsAndValues)
		{
			string[] fields = new string[idsAndValues.Length + 2];
			for (int i = 0; i < idsAndValues.Length; i += 2)
			{
				fields[i] = browser.Field(idsAndValues[i]);
				fields[i + 1] = idsAndValues[i + 1];
			}
			fields[idsAndValues.Length] = browser.Button(button);
			fields[idsAndValues.Length + 1] = button;
			return browser.Post(path, fields);
		}

		/// <summary>The add-site wizard's first two steps: the site's information and its administrator.</summary>
		static Browser SiteAndAdmin(Browser admin, string name, string adminName)
		{
			admin.Get(ADD_ORG);
			Assert.Contains("Step 1: Add Organization", admin.Text);
			Next(admin, ADD_ORG, "displayname", "Site " + name, "name", name, "shortname", name.Split('.')[0],
				"contact_email", "contact@" + name);
			Assert.Contains("Step 2: Organization Administrator Information", admin.Text);
			return Next(admin, ADD_ORG, "adminname", "Ann Admin", "username", adminName, "password", "pw1",
				"confirm", "pw1", "adminemail", "ann@" + name);
		}

		/// <summary>Follows a wizard's finish to the task status page and waits for the engine's task to end.</summary>
		ActionLogEntryData Finished(Browser browser)
		{
			Assert.Equal(302, browser.Status);
			Assert.Contains("logs/async_status.aspx?QueueID=", browser.Location);
			string queue = HttpUtility.ParseQueryString(new Uri(new Uri(web.Base), browser.Location).Query)["QueueID"];
			IProvEngineConn engine = web.Engine("admin", "minonex");
			for (int i = 0; i < 100 && !engine.CheckCompletion(queue); i++)
				Thread.Sleep(100);
			SearchObject search = new SearchObject();
			search.AddComparison("TransactionID", queue.Substring(queue.IndexOf(':') + 1));
			return engine.GetActionLogList(search).entries[0];
		}

		[Fact]
		public void AnIspAdminAddsASiteWithItsAdminAndAServiceThroughTheWizard()
		{
			Browser admin = SiteAndAdmin(Admin(), "wiz1.test", "wiz1adm");
			Assert.Contains("Step 3: Select Services to Add", admin.Text);
			Next(admin, ADD_ORG, "serviceID5", "on");
			Assert.Contains("Step 4: Service Options", admin.Text);
			Assert.Contains("Web Hosting 2.0.0", admin.Text);
			Next(admin, ADD_ORG, "ctl01\\$service_component_selected", "on"); // FrontPage Extensions
			Assert.Contains("Step 5: Summary", admin.Text);
			Assert.Contains("wiz1.test", admin.Page);
			ActionLogEntryData task = Finished(Step(admin, ADD_ORG, "Finish"));
			Assert.Null(task.Exception);

			SiteInfo site = web.Engine("admin", "minonex").GetSiteInfo(new OUKey("wiz1.test"));
			Assert.Equal("Site wiz1.test", site.Site.DisplayName);
			Assert.Equal("wiz1", site.Site.ShortName);
			Assert.Equal("wiz1adm", site.Site.AdminUserName);
			Assert.Equal("WebHosting", site.Services[0].Name);
			Assert.Equal("frontpage", site.Services[0].VirtualServiceComponents[1].Name);
			Assert.Contains("Site wiz1.test", admin.Get("ispadmin/sites/edit_org.aspx?siteName=wiz1.test").Page);
		}

		[Fact]
		public void TheAddSiteWizardKeepsAStepWithAnEmptyNameOrMismatchedPasswords()
		{
			Browser admin = Admin().Get(ADD_ORG);
			Next(admin, ADD_ORG, "displayname", "No name", "name", "", "shortname", "noname", "contact_email", "c@noname.test");
			Assert.Contains("Step 1: Add Organization", admin.Text);

			Next(admin, ADD_ORG, "displayname", "Wiz2", "name", "wiz2.test", "shortname", "wiz2", "contact_email", "c@wiz2.test");
			Next(admin, ADD_ORG, "adminname", "Ann Admin", "username", "wiz2adm", "password", "pw1", "confirm", "pw2",
				"adminemail", "ann@wiz2.test");
			Assert.Contains("Step 2: Organization Administrator Information", admin.Text);
		}

		[Fact]
		public void ASiteNamedAsAnExistingOneIsRefusedByTheEngineAndTheFirstStays()
		{
			web.AddSite("wiz3");
			Browser admin = SiteAndAdmin(Admin(), "wiz3.site.test", "wiz3adm");
			ActionLogEntryData task = Finished(Step(admin, ADD_ORG, "Finish"));
			Assert.Contains("DuplicateShortnameException", task.Exception);
			Assert.Equal("adm-wiz3", web.Engine("admin", "minonex").GetSiteInfo(new OUKey("wiz3.site.test")).Site.AdminUserName);
		}
	}
}
