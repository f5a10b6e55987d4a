/*
 * Drives the control panel's add-site, add-service and site plan wizards over HTTP through a
 * Browser, then checks what the engine stored. Step builds each post from the page the browser
 * last loaded, so every Next or Finish relies on the previous Get or Post having left the expected
 * step in browser.Page. Component finds a component's selection box on the options step. Finished
 * follows a wizard's redirect to the queued task, waits for the engine and returns the task's
 * action log entry. Tests delete the sites and plans they create through the engine at their end,
 * and that deletion runs only when every earlier assertion passed.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using LanmeFen.DataBase;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// The ISP admin's wizards for sites: the add-site wizard (/ispadmin/sites/add_org.aspx) and the
	// site plans, run through the web host as a user would; each test removes the sites and plans it made, so
	// that the paged lists of the other tests keep their rows.
	[Collection("Web")]
	public class SiteWizardTests
	{
		/// <summary>
		/// Paths relative to web.Base; each wizard posts every step back to its own path, so the
		/// same constant serves for Get, Next and Finish.
		/// </summary>
		private const string ADD_ORG = "ispadmin/sites/add_org.aspx";
		private const string ADD_SVC = "ispadmin/sites/add_svc.aspx";
		private const string ADD_PLAN = "ispadmin/site_plans/add_org_template.aspx";
		private const string EDIT_PLAN = "ispadmin/site_plans/edit_org_template.aspx";
		/// <summary>
		/// Shared by every test in the Web collection, so the sites and plans made here need names
		/// no other test uses.
		/// </summary>
		private WebFixture web;

		public SiteWizardTests(WebFixture web)
		{
			this.web = web;
		}

		/// <summary>Posts the wizard's current step with these fields (ids within the step) and its Next button.</summary>
		internal static Browser Next(Browser browser, string path, params string[] idsAndValues)
		{
			// The button is found by its label, here "Next".
			return Step(browser, path, "Next", idsAndValues);
		}

		/// <summary>
		/// Posts the step as a browser does: these fields (ids within the step), the values the page's other
		/// text boxes, ticked boxes and chosen radio buttons show, and the button.
		/// </summary>
		internal static Browser Step(Browser browser, string path, string button, params string[] idsAndValues)
		{
			// Holds alternating posted names and values; the caller's ids go in first, mapped to
			// full posted names by browser.Field, so the Contains check below skips the page's own
			// value for any field given explicitly.
			ArrayList fields = new ArrayList();
			for (int i = 0; i < idsAndValues.Length; i += 2)
			{
				fields.Add(browser.Field(idsAndValues[i]));
				fields.Add(idsAndValues[i + 1]);
			}
			// Matches three input shapes in the exact attribute order the pages render: Wizard$
			// text boxes, checked Wizard$ checkboxes and any checked radio button; unchecked boxes
			// are left out, as a browser omits them.
			foreach (Match m in Regex.Matches(browser.Page, "<input type=\"text\" value=\"(?<value>[^\"]*)\" name=\"(?<name>Wizard\\$[^\"]*)\""
				+ "|<input id=\"[^\"]*\" type=\"checkbox\" name=\"(?<name>Wizard\\$[^\"]*)\" checked=\"checked\""
				+ "|<input value=\"(?<value>[^\"]*)\" id=\"[^\"]*\" type=\"radio\" name=\"(?<name>[^\"]*)\" checked=\"checked\""))
			{
				string name = m.Groups["name"].Value;
				if (!fields.Contains(name))
				{
					fields.Add(name);
					// A checked box has no value group, so it posts "on" as a browser does; text
					// and radio values are HTML-decoded because the page encodes them.
					fields.Add(m.Groups["value"].Success ? HttpUtility.HtmlDecode(m.Groups["value"].Value) : "on");
				}
			}
			// The button goes last, posted with its label as its value, so the page can tell which
			// button was pressed.
			fields.Add(browser.Button(button));
			fields.Add(button);
			// Converts to the string array of alternating names and values that Post takes.
			return browser.Post(path, (string[]) fields.ToArray(typeof(string)));
		}

		/// <summary>
		/// The service options step's selection box of the component with this label, as an id within
		/// the step; with mustBeChecked, only if the step shows it selected.
		/// </summary>
		internal static string Component(Browser browser, string label, bool mustBeChecked)
		{
			// The label is placed into the pattern as is, so it must contain no regex
			// metacharacters; group 2 captures the box's other attributes, where checked="checked"
			// appears when selected.
			Match m = Regex.Match(browser.Page, "name=\"Wizard\\$WizardPage\\$([^\"]*service_component_selected)\"([^>]*)/>"
				+ "<span class=\"subhead\">" + label + "</span>");
			Assert.True(m.Success && (!mustBeChecked || m.Groups[2].Value.Contains("checked=\"checked\"")), label);
			// Returned regex-escaped, the same form as the literal ids such as DiskQuota\\$TextBox
			// that tests pass to Next.
			return Regex.Escape(m.Groups[1].Value);
		}

		/// <summary>The add-site wizard's first two steps: the site's information and its administrator.</summary>
		internal static Browser SiteAndAdmin(Browser admin, string name, string adminName)
		{
			admin.Get(ADD_ORG);
			Assert.Contains("Step 1: Add Organization", admin.Text);
			// The short name is the host name's first label: "wiz1.test" gives "wiz1".
			Next(admin, ADD_ORG, "displayname", "Site " + name, "name", name, "shortname", name.Split('.')[0],
				"contact_email", "contact@" + name);
			Assert.Contains("Step 2: Organization Administrator Information", admin.Text);
			return Next(admin, ADD_ORG, "adminname", "Ann Admin", "username", adminName, "password", "pw1",
				"confirm", "pw1", "adminemail", "ann@" + name);
		}

		/// <summary>Follows a wizard's finish to the task status page and waits for the engine's task to end.</summary>
		internal ActionLogEntryData Finished(Browser browser)
		{
			// Finish answers with a redirect instead of a page, so the result is read from Status
			// and Location.
			Assert.Equal(302, browser.Status);
			Assert.Contains("logs/async_status.aspx?QueueID=", browser.Location);
			// Location may be relative, so it is resolved against web.Base before its QueueID is
			// read.
			string queue = HttpUtility.ParseQueryString(new Uri(new Uri(web.Base), browser.Location).Query)["QueueID"];
			IProvEngineConn engine = web.Engine("admin", "minonex");
			// Polls up to 100 times at 100 ms, about ten seconds; if the task is still running,
			// the log is read anyway.
			for (int i = 0; i < 100 && !engine.CheckCompletion(queue); i++)
				Thread.Sleep(100);
			SearchObject search = new SearchObject();
			// The transaction id is the part of QueueID after the first colon: "q:17" gives "17".
			// With no colon, IndexOf returns -1 and the whole id is used.
			search.AddComparison("TransactionID", queue.Substring(queue.IndexOf(':') + 1));
			// Takes the first matching log entry; an empty list throws here.
			return engine.GetActionLogList(search).entries[0];
		}

		[Fact]
		public void AnIspAdminAddsASiteWithItsAdminAndAServiceThroughTheWizard()
		{
			Browser admin = SiteAndAdmin(web.Isp(), "wiz1.test", "wiz1adm");
			Assert.Contains("Step 3: Select Services to Add", admin.Text);
			Next(admin, ADD_ORG, "serviceID1", "on");
			Assert.Contains("Step 4: Service Options", admin.Text);
			Assert.Contains("Web Hosting 2.0.0", admin.Text);
			// The box need not be preselected (false); the quota id escapes its $ for the same
			// reason Component escapes.
			Next(admin, ADD_ORG, Component(admin, "Web Server", false), "on", "DiskQuota\\$TextBox", "500");
			Assert.Contains("Step 5: Summary", admin.Text);
			Assert.Contains("wiz1.test", admin.Page);
			// Finish is posted with only the values the summary page already shows.
			ActionLogEntryData task = Finished(Step(admin, ADD_ORG, "Finish"));
			Assert.Null(task.Exception);

			SiteInfo site = web.Engine("admin", "minonex").GetSiteInfo(new OUKey("wiz1.test"));
			Assert.Equal("Site wiz1.test", site.Site.DisplayName);
			Assert.Equal("wiz1", site.Site.ShortName);
			Assert.Equal("wiz1adm", site.Site.AdminUserName);
			Assert.Equal("WebHosting", site.Services[0].Name);
			Assert.Equal("w3svc", site.Services[0].VirtualServiceComponents[1].Name);
			Assert.Equal("500", site.Services[0].VirtualService.config["DiskQuota"].ToString());
			Assert.Contains("Site wiz1.test", admin.Get("ispadmin/sites/edit_org.aspx?siteName=wiz1.test").Page);
			web.Engine("admin", "minonex").DeleteSite(new OUKey("wiz1.test"), true);
		}

		[Fact]
		public void AServiceIsAddedToASiteFromItsServicesListThroughTheAddServiceWizard()
		{
			web.AddSite("svcwiz");
			// The add-service wizard is opened only after the site's service list page in the same
			// browser.
			Browser admin = web.Isp().Get("ispadmin/sites/service_list.aspx?siteName=svcwiz.site.test").Get(ADD_SVC);
			Assert.Contains("Step 1: Select Services to Add", admin.Text);
			Next(admin, ADD_SVC, "serviceID1", "on");
			Assert.Contains("Step 2: Service Options", admin.Text);
			// Finish is posted straight from the options step together with the component box;
			// Finished then reads the redirect this Step left in the browser.
			Step(admin, ADD_SVC, "Finish", Component(admin, "Web Server", false), "on");
			ActionLogEntryData task = Finished(admin);
			Assert.Null(task.Exception);
			SiteInfo site = web.Engine("admin", "minonex").GetSiteInfo(new OUKey("svcwiz.site.test"));
			Assert.Equal("WebHosting", site.Services[0].Name);
			web.Engine("admin", "minonex").DeleteSite(new OUKey("svcwiz.site.test"), true);
		}

		[Fact]
		public void TheAddSiteWizardKeepsAStepWithAnEmptyNameOrMismatchedPasswords()
		{
			Browser admin = web.Isp().Get(ADD_ORG);
			// An empty host name keeps the wizard on step 1.
			Next(admin, ADD_ORG, "displayname", "No name", "name", "", "shortname", "noname", "contact_email", "c@noname.test");
			Assert.Contains("Step 1: Add Organization", admin.Text);

			// Posts from the step 1 page the failed post returned, now with valid values.
			Next(admin, ADD_ORG, "displayname", "Wiz2", "name", "wiz2.test", "shortname", "wiz2", "contact_email", "c@wiz2.test");
			// The password and its confirmation differ, so step 2 must stay.
			Next(admin, ADD_ORG, "adminname", "Ann Admin", "username", "wiz2adm", "password", "pw1", "confirm", "pw2",
				"adminemail", "ann@wiz2.test");
			Assert.Contains("Step 2: Organization Administrator Information", admin.Text);
		}

		[Fact]
		public void ASiteNamedAsAnExistingOneIsRefusedByTheEngineAndTheFirstStays()
		{
			// AddSite creates wiz3.site.test with administrator adm-wiz3; the wizard then asks for
			// the same short name "wiz3".
			web.AddSite("wiz3");
			Browser admin = SiteAndAdmin(web.Isp(), "wiz3.site.test", "wiz3adm");
			ActionLogEntryData task = Finished(Step(admin, ADD_ORG, "Finish"));
			Assert.Contains("DuplicateShortnameException", task.Exception);
			// The first site keeps its administrator, so the refused request changed nothing.
			Assert.Equal("adm-wiz3", web.Engine("admin", "minonex").GetSiteInfo(new OUKey("wiz3.site.test")).Site.AdminUserName);
			web.Engine("admin", "minonex").DeleteSite(new OUKey("wiz3.site.test"), true);
		}

		/// <summary>The plan wizard's steps: name and description, Web Hosting with FrontPage Extensions, summary, Finish.</summary>
		static Browser PlanSteps(Browser admin, string path, string name, string description)
		{
			Next(admin, path, "name", name, "description", description);
			// Ticks the first service; its options step then offers the component chosen below.
			Next(admin, path, "serviceID_1", "on");
			Next(admin, path, "poolname", "Base Pool", Component(admin, "FrontPage Extensions", false), "on");
			Assert.Contains("Review the plan below", admin.Text);
			return Step(admin, path, "Finish");
		}

		SitePlanInfo Plan(string name)
		{
			SearchObject search = new SearchObject();
			search.AddComparison("Name", name);
			// The first plan whose Name matches; an empty list throws.
			return web.Engine("admin", "minonex").GetSiteTemplateInfoList(search).plans[0];
		}

		[Fact]
		public void AnIspAdminAddsASitePlanSeesItListedAndEditsIt()
		{
			Browser admin = PlanSteps(web.Isp().Get(ADD_PLAN), ADD_PLAN, "WizPlan", "Web with FrontPage");
			// A successful plan Finish redirects to the plan list instead of a task page.
			Assert.Equal("/admin/ispadmin/site_plans/list_org_templates.aspx", admin.Location);
			Assert.Contains("WizPlan Web with FrontPage", admin.Get("ispadmin/site_plans/list_org_templates.aspx").Text);
			SitePlanInfo plan = Plan("WizPlan");
			Assert.Equal("WebHosting", plan.ServicePlanConfigs[0].Name);
			Assert.Equal("frontpage", plan.ServicePlanConfigs[0].ServiceComponentPlanConfigs[0].ComponentName);

			string id = plan.Plan.PlanDefID.ID.ToString();
			Assert.Contains("Web with FrontPage", admin.Get("ispadmin/site_plans/overview_org_template.aspx?planDefID=" + id).Text);
			admin.Get(EDIT_PLAN + "?planDefID=" + id);
			// The edit wizard runs through the same steps as adding, keeping the name and changing
			// only the description.
			PlanSteps(admin, EDIT_PLAN, "WizPlan", "Edited plan");
			Assert.Equal("Edited plan", Plan("WizPlan").Plan.Description);
			web.Engine("admin", "minonex").DeleteSiteTemplate(plan.Plan.PlanDefID);
		}

		[Fact]
		public void ASecondSitePlanOfTheSameNameIsRefused()
		{
			SitePlanInfo first = new SitePlanInfo();
			first.Plan.Name = "WizPlan2";
			// The first plan is stored with a name and no description; the Null check below shows
			// the refused wizard did not overwrite it.
			web.Engine("admin", "minonex").AddSiteTemplate(first);
			Browser admin = PlanSteps(web.Isp().Get(ADD_PLAN), ADD_PLAN, "WizPlan2", "Second");
			Assert.Contains("The site plan could not be added. The entry already exists", admin.Text);
			Assert.Null(Plan("WizPlan2").Plan.Description);
			web.Engine("admin", "minonex").DeleteSiteTemplate(Plan("WizPlan2").Plan.PlanDefID);
		}

		[Fact]
		public void ASiteAddedFromAPlanGetsThePlansServices()
		{
			SitePlanInfo plan = new SitePlanInfo();
			plan.Plan.Name = "WizPlan3";
			plan.Plan.Enabled = true;
			ServicePlanConfigInfo hosting = new ServicePlanConfigInfo();
			// Service key 1 is the service the wizard ticks as serviceID1.
			hosting.ServicePlanConfig.ServiceID = new ServiceKey(1);
			ServiceComponentPlanConfigData files = new ServiceComponentPlanConfigData();
			files.ComponentName = "w3svc";
			files.config = new LanmeFen.WVH.EDictionary();
			hosting.ServiceComponentPlanConfigs = new ServiceComponentPlanConfigData[] { files };
			plan.ServicePlanConfigs = new ServicePlanConfigInfo[] { hosting };
			web.Engine("admin", "minonex").AddSiteTemplate(plan);

			Browser admin = web.Isp().Get(ADD_ORG);
			Next(admin, ADD_ORG, "displayname", "Site wiz4", "name", "wiz4.test", "shortname", "wiz4",
				"contact_email", "c@wiz4.test", "planname", "WizPlan3");
			Next(admin, ADD_ORG, "adminname", "Ann Admin", "username", "wiz4adm", "password", "pw1", "confirm", "pw1");
			Assert.Matches("serviceID1\" checked=\"checked\"", admin.Page);
			Next(admin, ADD_ORG, "serviceID1", "on");
			// true makes the test fail unless the plan left the w3svc box selected.
			Next(admin, ADD_ORG, Component(admin, "Web Server", true), "on");
			Assert.Null(Finished(Step(admin, ADD_ORG, "Finish")).Exception);
			VirtualServiceInfo service = web.Engine("admin", "minonex").GetSiteInfo(new OUKey("wiz4.test")).Services[0];
			Assert.Equal("w3svc", service.VirtualServiceComponents[1].Name);
			web.Engine("admin", "minonex").DeleteSite(new OUKey("wiz4.test"), true);
			// The site is deleted before the plan it was created from.
			web.Engine("admin", "minonex").DeleteSiteTemplate(Plan("WizPlan3").Plan.PlanDefID);
		}
	}
}
