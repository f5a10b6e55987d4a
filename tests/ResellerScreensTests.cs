/*
 * Drives the ISP administrator's reseller and reseller plan pages, and a reseller administrator's
 * own pages, through Browser sessions, then checks each saved change through the engine's admin
 * connection. Resellers are made through the engine by AddReseller, which records each name.
 * Because xUnit makes a new instance for each test and disposes it afterwards, Dispose then
 * deletes the recorded resellers that still exist. Plans and Web Hosting services are also built
 * through the engine, keyed the way the pages write them. Deletes that run as background tasks are
 * followed by polling the action log with Task.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.ResourceManager;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// The ISP administrator's reseller screens (/admin/ispadmin/reseller, reseller-plans), signed in behind the
	// licence check.
	[Collection("Web")]
	public class ResellerScreensTests : IDisposable
	{
		/// <summary>Web Hosting's disk space quota type.</summary>
		private const string DISK_SPACE = "F0758450-3059-459E-8549-999EFD94A8E9";
		/// <summary>Web Hosting's quota group.</summary>
		private const string WEB_HOSTING = "A053B184-325C-4F0B-9F45-0A3E095667CE";
		private WebFixture web;
		/// <summary>
		/// Names of the resellers this test made, deleted in list order by Dispose; a sub-reseller
		/// is put at the front so it goes before its parent.
		/// </summary>
		private System.Collections.ArrayList added = new System.Collections.ArrayList();

		public ResellerScreensTests(WebFixture web)
		{
			this.web = web;
		}

		/// <summary>
		/// A fresh engine connection as the ISP admin for each call.
		/// </summary>
		IProvEngineConn Admin()
		{
			return web.Engine("admin", "minonex");
		}

		/// <summary>A reseller "name" with its administrator "adm-name" (password "pw") and its contact.</summary>
		void AddReseller(string name)
		{
			CreateResellerInfo reseller = new CreateResellerInfo();
			reseller.Reseller = new ResellerData();
			reseller.Reseller.Name = name;
			reseller.Reseller.DisplayName = "Reseller " + name;
			// The contact address that the edit tests expect to stay unchanged after a refused
			// save.
			reseller.Reseller.ContactEmail = "contact@" + name;
			// Starts with administrative access on; the access control test checks that it is
			// turned off.
			reseller.Reseller.AdministrativeAccess = true;
			UserData resellerAdmin = new UserData();
			resellerAdmin.UserName = "adm-" + name;
			resellerAdmin.Password = "pw";
			resellerAdmin.Enabled = true;
			Admin().AddReseller(reseller, resellerAdmin);
			added.Add(name);
		}

		/// <summary>The resellers a test added go again, so that the other screens' lists stay short.</summary>
		public void Dispose()
		{
			// A reseller the test already deleted, or never finished making, is skipped.
			foreach (string name in added)
			{
				if (Exists(name))
					Admin().DeleteReseller(new OUKey(name), true);
			}
		}

		ResellerData Reseller(string name)
		{
			return Admin().GetResellerInfo(new OUKey(name)).Reseller;
		}

		bool Exists(string name)
		{
			try
			{
				// Any exception from the lookup counts as absent, as does a null answer.
				return Admin().GetResellerInfo(new OUKey(name)) != null;
			}
			catch (Exception)
			{
				return false;
			}
		}

		static string Button(Browser browser, string text)
		{
			// Finds the input whose value attribute is exactly the button text, for example
			// value="Save", and returns its name; the assert fails with the text as its message.
			Match m = Regex.Match(browser.Page, "name=\"([^\"]*)\" value=\"" + text + "\"");
			Assert.True(m.Success, text);
			return m.Groups[1].Value;
		}

		/// <summary>The resellers list searched on the login name.</summary>
		static Browser Search(Browser isp, string text)
		{
			isp.Get("ispadmin/reseller/list.aspx");
			// Posts the list's search form on the login name field, with both check boxes on.
			return isp.Post("ispadmin/reseller/list.aspx", "resellers_list$Search$FieldList", "name", "resellers_list$Search$SearchText", text,
				"resellers_list$Search$ctl03", "on", "resellers_list$Search$ctl04", "on", "resellers_list$Search$DoSearch", "");
		}

		/// <summary>The action log entry of an asynchronous task, found from the task status page's QueueID.</summary>
		ActionLogEntryData Task(string location)
		{
			// The location may be relative, so it is resolved against the site's base address
			// before its QueueID is read.
			string queue = HttpUtility.ParseQueryString(new Uri(new Uri(web.Base), location).Query)["QueueID"];
			SearchObject search = new SearchObject();
			// The transaction ID is the part of QueueID after the first colon; for example, "a:42"
			// searches for "42".
			search.AddComparison("TransactionID", queue.Split(':')[1]);
			for (int i = 0; i < 50; i++)
			{
				ActionLogList list = Admin().GetActionLogList(search);
				// An EndTime in year 1 is DateTime's default value, meaning the task has not
				// ended; it is retried every 100 ms, up to 50 times.
				if (list.totalCount > 0 && list.entries[0].EndTime.Year != 1)
					return list.entries[0];
				Thread.Sleep(100);
			}
			// Carries the QueueID, so a task that never ends names itself in the failure.
			throw new TimeoutException(queue);
		}


		/// <summary>A reseller plan of Web Hosting with this much disk space (keyed as the plan pages write it).</summary>
		PlanDefKey AddPlan(string name, double disk)
		{
			ServiceInfo web = null;
			// Takes the service named WebHosting; if several share that name, the last one listed
			// wins.
			foreach (ServiceInfo service in Admin().GetServiceInfoList())
			{
				if (service.Service.Name == "WebHosting")
					web = service;
			}
			ServicePlanConfigInfo config = new ServicePlanConfigInfo();
			config.ServiceID = web.ServiceID;
			config.ServicePlanConfig = new ServicePlanConfig();
			config.ServicePlanConfig.ServiceID = web.ServiceID;
			config.ServicePlanConfig.config = new EDictionary();
			foreach (QuotaTypeData type in web.QuotaGroups[0].quotaTypes)
			{
				if (type.name == "DiskSpace")
					config.ServicePlanConfig.config[(web.QuotaGroups[0].quotaGroup.id + ";" + type.id).ToUpper()] = disk;
			}
			// The plan configures no service components.
			config.ServiceComponentPlanConfigs = new ServiceComponentPlanConfigData[0];
			ResellerPlanInfo plan = new ResellerPlanInfo();
			plan.ResellerPlan.Name = name;
			plan.ResellerPlan.Description = "Plan " + name;
			plan.ResellerPlan.Enabled = true;
			plan.ServicePlanConfigs = new ServicePlanConfigInfo[] { config };
			// The returned key is the planDefID the plan pages take.
			return Admin().AddResellerTemplate(plan);
		}

		/// <summary>
		/// Gives a reseller Web Hosting: without limits, as the add-services page does, or with this much
		/// disk space sold to it from the seller's pool.
		/// </summary>
		ServiceKey AddWebHosting(IProvEngineConn seller, string reseller, PoolData pool, double disk)
		{
			CreateResellerServiceInfo web = new CreateResellerServiceInfo();
			foreach (ServiceInfo service in Admin().GetServiceInfoList())
			{
				if (service.Service.Name == "WebHosting")
					web.Service = service.ServiceID;
			}
			// With no pool, no quotas are sent, which gives the reseller the service without
			// limits.
			if (pool != null)
			{
				web.Pool = pool;
				// One finite disk space quota of the given size, sold from the pool.
				web.Quotas = new QuotaData[] { new QuotaData() };
				web.Quotas[0].quotaGroupId = WEB_HOSTING;
				web.Quotas[0].quotaTypeId = DISK_SPACE;
				web.Quotas[0].isFinite = true;
				web.Quotas[0].limit = disk;
			}
			// The sale is made by the given seller's connection, which is the ISP admin or a
			// reseller selling to its sub-reseller.
			seller.ResellerAddServices(new OUKey(reseller), new CreateResellerServiceInfo[] { web });
			return web.Service;
		}

		/// <summary>The default pool of the connection's organization.</summary>
		static PoolData DefaultPool(IProvEngineConn owner)
		{
			// The first pool marked default among those the connection lists; null if there is
			// none.
			foreach (PoolData pool in owner.ListPools(null).items)
			{
				if (pool.isDefault)
					return pool;
			}
			return null;
		}

		/// <summary>Posts a capacity page with this much disk space (the other quotas as the page shows them).</summary>
		static Browser SaveCapacity(Browser isp, string page, int disk)
		{
			// The disk space text box is the one whose name holds the quota type id and ends in
			// "$TextBox".
			Match box = Regex.Match(isp.Page, "name=\"([^\"]*" + DISK_SPACE + "\\$TextBox)\"");
			return isp.Submit(page, "Save", box.Groups[1].Value, disk.ToString());
		}

		/// <summary>A link's postback, with no argument.</summary>
		static Browser PostBack(Browser browser, string path, string target)
		{
			// The postback is raised with an empty argument.
			return browser.PostBack(path, target, "");
		}

		[Fact]
		public void TheResellersListShowsEveryResellerAndSearchesOnTheLoginName()
		{
			AddReseller("rl-a1.test");
			AddReseller("rl-a2.test");
			AddReseller("rl-b1.test");
			Browser isp = web.Isp().Get("ispadmin/reseller/list.aspx");
			Assert.Contains("Reseller rl-a1.test", isp.Text);
			Assert.Contains("Reseller rl-b1.test", isp.Text);
			// The search matches rl-a1 and rl-a2 by login name and leaves rl-b1 out.
			Search(isp, "rl-a");
			Assert.Contains("resellerName=rl-a1.test", isp.Page);
			Assert.Contains("resellerName=rl-a2.test", isp.Page);
			Assert.DoesNotContain("rl-b1.test", isp.Page);
		}

		[Fact]
		public void EditingResellersRefusesAnEmptyNameThenSavesWhatTheOverviewAndTheEngineShow()
		{
			// The same steps run for two resellers, so a save cannot pass by leaving the previous
			// reseller's values in place.
			foreach (string name in new string[] { "re1.test", "re2.test" })
			{
				AddReseller(name);
				Browser isp = web.Isp().Get("ispadmin/reseller/overview.aspx?resellerName=" + name);
				Assert.Contains("Reseller " + name, isp.Page);
				isp.Get("ispadmin/reseller/edit.aspx");
				string page = isp.Page;
				string save = Button(isp, "Save");

				// An empty full name is refused, and the engine still holds the original contact
				// address.
				isp.Post("ispadmin/reseller/edit.aspx", isp.Field("displayname"), "", isp.Field("email"), "sales@" + name, save, "Save");
				Assert.Contains("Full Name is required.", isp.Text);
				Assert.Equal("contact@" + name, Reseller(name).ContactEmail);

				// Posts again from the form as first served, not the refused one.
				isp.Page = page;
				isp.Post("ispadmin/reseller/edit.aspx", isp.Field("displayname"), "Renamed " + name, isp.Field("contactname"), "Ann " + name,
					isp.Field("phone"), "555-0100", isp.Field("email"), "sales@" + name, save, "Save");
				Assert.EndsWith("overview.aspx", isp.Location);
				ResellerData data = Reseller(name);
				Assert.Equal("Renamed " + name, data.DisplayName);
				Assert.Equal("Ann " + name, data.ContactName);
				Assert.Equal("sales@" + name, data.ContactEmail);
				Assert.Contains("value=\"Renamed " + name + "\"", isp.Get("ispadmin/reseller/overview.aspx").Page);
			}
		}

		[Fact]
		public void EditingTheContactRefusesABadEmailThenChangesOnlyTheContact()
		{
			foreach (string name in new string[] { "rc1.test", "rc2.test" })
			{
				AddReseller(name);
				Browser isp = web.Isp().Get("ispadmin/reseller/edit_contact.aspx?resellerName=" + name);
				string page = isp.Page;
				string save = Button(isp, "Save");

				// A malformed address is refused and nothing is stored.
				isp.Post("ispadmin/reseller/edit_contact.aspx", isp.Field("contactname"), "Bob", isp.Field("email"), "bad-mail", save, "Save");
				Assert.Contains("Invalid e-mail address", isp.Text);
				Assert.Equal("contact@" + name, Reseller(name).ContactEmail);

				isp.Page = page;
				isp.Post("ispadmin/reseller/edit_contact.aspx", isp.Field("contactname"), "Bob " + name, isp.Field("email"), "bob@" + name,
					isp.Field("phone"), "555-0199", save, "Save");
				// A valid save answers with a redirect.
				Assert.Equal(302, isp.Status);
				ResellerData data = Reseller(name);
				Assert.Equal("Bob " + name, data.ContactName);
				Assert.Equal("bob@" + name, data.ContactEmail);
				Assert.Equal("555-0199", data.ContactPhone);
				// The display name is untouched, so the page changed only the contact.
				Assert.Equal("Reseller " + name, data.DisplayName);
			}
		}

		[Fact]
		public void AccessControlSuspendsAndResumesTheServicesAndTurnsTheControlPanelOff()
		{
			AddReseller("ra1.test");
			Browser isp = web.Isp().Get("ispadmin/reseller/access_control.aspx?resellerName=ra1.test");
			string page = isp.Page;
			string save = Button(isp, "Save");
			// Posting only administrativeaccess leaves isenabled unchecked: the reseller is
			// suspended and keeps administrative access.
			isp.Post("ispadmin/reseller/access_control.aspx", isp.Field("administrativeaccess"), "on", save, "Save");
			Assert.True(Reseller("ra1.test").IsSuspended);
			Assert.True(Reseller("ra1.test").AdministrativeAccess);

			isp.Page = page;
			// Posting only isenabled resumes the reseller and turns administrative access off.
			isp.Post("ispadmin/reseller/access_control.aspx", isp.Field("isenabled"), "on", save, "Save");
			Assert.False(Reseller("ra1.test").IsSuspended);
			Assert.False(Reseller("ra1.test").AdministrativeAccess);
			// The page then serves the administrative access check box unchecked.
			Assert.DoesNotContain("checked", Regex.Match(isp.Get("ispadmin/reseller/access_control.aspx").Page, "<input[^>]*administrativeaccess[^>]*>").Value);
		}

		[Fact]
		public void ServicesAreAddedToAResellerAndListedAndAnEmptyChoiceIsRefused()
		{
			AddReseller("rs1.test");
			Browser isp = web.Isp().Get("ispadmin/reseller/service_list.aspx?resellerName=rs1.test");
			Assert.Contains("The reseller has no services.", isp.Text);
			isp.Get("ispadmin/reseller/add_svc.aspx");
			Assert.Contains("Mail 1.5.0", isp.Text);
			string page = isp.Page;
			string save = Button(isp, "Save");

			// A save with no service chosen is refused.
			isp.Post("ispadmin/reseller/add_svc.aspx", save, "Save");
			Assert.Contains("Select at least one service.", isp.Text);

			isp.Page = page;
			string[] ids = new string[2];
			int i = 0;
			foreach (ServiceInfo service in Admin().GetServiceInfoList())
			{
				// The check box names are "serviceID" followed by the service's ID; mail and msdns
				// are chosen.
				if (service.Service.Name == "mail" || service.Service.Name == "msdns")
					ids[i++] = "serviceID" + service.ServiceID.ID;
			}
			isp.Post("ispadmin/reseller/add_svc.aspx", isp.Field(ids[0]), "on", isp.Field(ids[1]), "on", save, "Save");
			Assert.EndsWith("service_list.aspx", isp.Location);
			ResellerServiceInfo[] services = Admin().GetResellerInfo(new OUKey("rs1.test")).Services;
			Assert.Equal(2, services.Length);
			string list = isp.Get("ispadmin/reseller/service_list.aspx").Text;
			Assert.Contains("Mail 1.5.0", list);
			Assert.Contains("DNS 2.0.0", list);
			// A service the reseller already has is no longer offered.
			Assert.DoesNotContain("Mail 1.5.0", isp.Get("ispadmin/reseller/add_svc.aspx").Text);
		}

		[Fact]
		public void DeletingResellersAsksThenRunsAsATaskThatFallsBackToTheForcedDelete()
		{
			AddReseller("rd1.test");
			AddReseller("rd2.test");
			SiteInfo site = new SiteInfo();
			site.Site = new SiteData();
			site.Site.Name = "rd2site.test";
			UserData siteAdmin = new UserData();
			siteAdmin.UserName = "adm-rd2site.test";
			siteAdmin.Password = "pw";
			// A site under rd2, added by rd2's own administrator, makes a plain delete of rd2
			// fail.
			web.Engine("adm-rd2.test", "pw").AddSite(site, siteAdmin);

			Browser isp = web.Isp().Get("ispadmin/reseller/remove.aspx?resellerName=rd1.test");
			isp.Post("ispadmin/reseller/remove.aspx", Button(isp, "Yes"), "Yes");
			Assert.Contains("ispadmin/logs/async_status.aspx", isp.Location);
			// Waits for the delete task to end before checking that the reseller is gone.
			Task(isp.Location);
			Assert.False(Exists("rd1.test"));

			// a reseller with a site is refused; the task's page then leads to the forced delete
			isp.Get("ispadmin/reseller/remove.aspx?resellerName=rd2.test");
			isp.Post("ispadmin/reseller/remove.aspx", Button(isp, "Yes"), "Yes");
			// The status page's redirect carries the URL-encoded forced delete page as the place
			// to go after the failure.
			Assert.Contains(HttpUtility.UrlEncode("force_delete.aspx?resellerName=rd2.test"), isp.Location);
			Task(isp.Location);
			Assert.True(Exists("rd2.test"));
			isp.Get("ispadmin/reseller/force_delete.aspx?resellerName=rd2.test");
			Assert.Contains("Unable to remove reseller 'rd2.test'", isp.Text);
			// The forced delete also runs as a task, and it removes the reseller together with its
			// site.
			isp.Post("ispadmin/reseller/force_delete.aspx?resellerName=rd2.test", Button(isp, "Delete"), "Delete");
			Assert.Contains("ispadmin/logs/async_status.aspx", isp.Location);
			Task(isp.Location);
			Assert.False(Exists("rd2.test"));
			Assert.DoesNotContain("rd2.test", Search(isp, "rd").Page);
		}

		[Fact]
		public void ResellerPlansAreListedShownWithTheirQuotasSuspendedAndDeleted()
		{
			PlanDefKey gold = AddPlan("rp-gold", 2000);
			PlanDefKey bronze = AddPlan("rp-bronze", 300);
			Browser isp = web.Isp().Get("ispadmin/reseller-plans/list.aspx");
			Assert.Contains("rp-gold Plan rp-gold", isp.Text);
			Assert.Contains("rp-bronze Plan rp-bronze", isp.Text);

			isp.Get("ispadmin/reseller-plans/overview.aspx?planDefID=" + gold.ID);
			Assert.Contains("Plan name: rp-gold", isp.Text);
			Assert.Contains("Web Hosting 2.0.0", isp.Text);
			Assert.Contains("2000", isp.Text);
			// The suspend link's postback target is the one ending in "suspend".
			string suspend = Regex.Match(isp.Page, "__doPostBack\\(&#39;([^&]*suspend)&#39;").Groups[1].Value;
			PostBack(isp, "ispadmin/reseller-plans/overview.aspx", suspend);
			// Suspending disables the plan, and the overview then offers Activate.
			Assert.False(Admin().GetResellerTemplateInfo(gold).Plan.Enabled);
			Assert.Contains("Activate", isp.Get("ispadmin/reseller-plans/overview.aspx?planDefID=" + gold.ID).Text);

			isp.Get("ispadmin/reseller-plans/overview.aspx?planDefID=" + bronze.ID);
			Assert.Contains("300", isp.Text);
			string remove = Regex.Match(isp.Page, "__doPostBack\\(&#39;([^&]*remove)&#39;").Groups[1].Value;
			PostBack(isp, "ispadmin/reseller-plans/overview.aspx", remove);
			Assert.EndsWith("list.aspx", isp.Location);
			// Once deleted, looking the plan up throws.
			Assert.Throws<SDPException>(() => Admin().GetResellerTemplateInfo(bronze));
			Assert.DoesNotContain("rp-bronze", isp.Get("ispadmin/reseller-plans/list.aspx").Text);
		}

		[Fact]
		public void AResellersAdministratorSeesOnlyItsOwnSitesAndSubResellers()
		{
			foreach (string name in new string[] { "rv1.test", "rv2.test" })
			{
				AddReseller(name);
				SiteInfo site = new SiteInfo();
				site.Site = new SiteData();
				site.Site.Name = "site-" + name;
				UserData siteAdmin = new UserData();
				siteAdmin.UserName = "adm-site-" + name;
				siteAdmin.Password = "pw";
				web.Engine("adm-" + name, "pw").AddSite(site, siteAdmin);
			}
			Browser reseller = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-rv1.test&password=pw");
			// The test login page reports the role it signed in as.
			Assert.Contains("signed in as reseller", reseller.Text);
			string sites = reseller.Get("ispadmin/sites/list.aspx").Text;
			Assert.Contains("Logged in as adm-rv1.test", sites);
			Assert.Contains("site-rv1.test", sites);
			Assert.DoesNotContain("site-rv2.test", sites);
			string resellers = reseller.Get("ispadmin/reseller/list.aspx").Text;
			Assert.DoesNotContain("rv2.test", resellers);
			// Another test's reseller is also absent from the list.
			Assert.DoesNotContain("rl-a1.test", resellers);
		}

		// A reseller's menu offers the server monitor; its administrator reads the status and the logs, and only the ISP
		// starts monitoring.
		[Fact]
		public void AResellersAdministratorReadsTheMonitorButDoesNotStartIt()
		{
			AddReseller("rmon.test");
			Browser reseller = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-rmon.test&password=pw");
			// The reseller's menu links the monitor, but the page it serves offers no
			// start_monitoring.
			Assert.Contains("/admin/ispadmin/monitor/monitor.aspx", reseller.Get("ispadmin/default.aspx").Page);
			Assert.Contains("Current Status", reseller.Get("ispadmin/monitor/monitor.aspx").Text);
			Assert.DoesNotContain("start_monitoring", reseller.Page);
			Assert.Contains("Monitor Logs", reseller.Get("ispadmin/monitor/monitor_logs.aspx").Text);
		}

		[Fact]
		public void ServersOfThePoolAreGivenToAResellerAndTheResourcesPageShowsItsServices()
		{
			AddReseller("rsv1.test");
			// the servers of all the ISP's pools, as the page first shows them
			string page = "ispadmin/reseller/reseller_add_server.aspx?resellerName=rsv1.test";
			Browser isp = this.web.Isp().Get(page);
			// Every free server's check box; at least two are needed to give two away.
			MatchCollection boxes = Regex.Matches(isp.Page, "name=\"([^\"]*CheckBox_ResourceIDCollection_\\d+)\"");
			int free = boxes.Count;
			Assert.True(free >= 2);
			isp.Post(page, boxes[0].Groups[1].Value, "on", boxes[1].Groups[1].Value, "on", Button(isp, "Add Servers"), "Add Servers");
			// Read before the try, so the finally can hand back whatever was delegated even if an
			// assert fails.
			ResourceDetailsList given = Admin().ListOUResources(new SearchObject(), new OUKey("rsv1.test"), false, false, false);
			try
			{
				Assert.EndsWith("reseller_resources.aspx", isp.Location);
				Assert.Equal(2, given.totalCount);
				// The two given servers are no longer offered.
				Assert.Equal(free - 2, Regex.Matches(isp.Get(page).Page, "CheckBox_ResourceIDCollection_\\d+\"").Count);
			}
			finally
			{
				// the servers go back to the pool the other tests' sites are placed in
				foreach (ResourceDetails server in given.items)
					Admin().UndelegateResource(server.Resource);
			}

			// Web Hosting without limits, as the add-services page gives it.
			ServiceKey web = AddWebHosting(Admin(), "rsv1.test", null, 0);
			string resources = isp.Get("ispadmin/reseller/reseller_resources.aspx").Text;
			Assert.Contains("Web Hosting Description Limit Available Sold Usage", resources);
			Assert.Contains("reseller_add_capacity.aspx?resellerName=rsv1.test&amp;serviceID=" + web.ID, isp.Page);
			// the capacity page lists each quota of the service once, to be sold from a pool
			isp.Get("ispadmin/reseller/reseller_add_capacity.aspx?resellerName=rsv1.test&serviceID=" + web.ID);
			Assert.Contains("Web Hosting Description Limit Capacity to Add Service Disk space", isp.Text);
			// The disk space quota has exactly one input on the capacity page.
			Assert.Equal(1, Regex.Matches(isp.Page, "name=\"[^\"]*F0758450-3059-459E-8549-999EFD94A8E9\\$TextBox\"").Count);
		}

		[Fact]
		public void AnIspAdminAddsAResellerFromAPlanThroughTheWizardAndMismatchedPasswordsKeepTheStep()
		{
			const string ADD = "ispadmin/reseller/add_reseller.aspx";
			PlanDefKey plan = AddPlan("rw-plan", 450);
			// Recorded before the wizard runs, so Dispose removes the reseller even if a step
			// fails.
			added.Add("rwiz.test");
			Browser isp = web.Isp().Get(ADD);
			Assert.Contains("Step 1: Add Organization", isp.Text);
			SiteWizardTests.Next(isp, ADD, "displayname", "Res Wiz", "name", "rwiz.test", "shortname", "rwiz",
				"contact_email", "c@rwiz.test", "planname", "rw-plan");
			// The passwords differ, so the wizard stays on step 2, which is then posted again with
			// matching passwords.
			SiteWizardTests.Next(isp, ADD, "adminname", "Rob Admin", "username", "rwizadm", "password", "pw1", "confirm", "pw2",
				"adminemail", "rob@rwiz.test");
			Assert.Contains("Step 2: Organization Administrator Information", isp.Text);
			SiteWizardTests.Next(isp, ADD, "adminname", "Rob Admin", "username", "rwizadm", "password", "pw1", "confirm", "pw1",
				"adminemail", "rob@rwiz.test");
			Assert.Contains("Step 3: Reseller Options", isp.Text);
			SiteWizardTests.Next(isp, ADD);
			// the plan's service comes chosen, with the plan's limits
			Assert.Contains("Step 4: Select Services to Add", isp.Text);
			// The plan's Web Hosting service comes pre-checked.
			Assert.Matches("name=\"[^\"]*serviceID1\" checked=\"checked\"", isp.Page);
			SiteWizardTests.Next(isp, ADD);
			Assert.Contains("Step 5: Web Hosting Limits", isp.Text);
			SiteWizardTests.Next(isp, ADD);
			Assert.Contains("Step 6: Summary", isp.Text);
			// The summary shows the plan's 450 MB.
			Assert.Contains("Disk space [ MB ] 450", isp.Text);
			SiteWizardTests.Step(isp, ADD, "Finish");
			Assert.EndsWith("reseller/list.aspx", isp.Location);
			// The plan can be deleted once the reseller exists; the asserts below still find its
			// limits on the reseller.
			Admin().DeleteResellerTemplate(plan);

			Assert.Equal("Res Wiz", Reseller("rwiz.test").DisplayName);
			Assert.Equal("rwizadm", Reseller("rwiz.test").AdminUserName);
			// its overview links to the service it sells
			Assert.Contains("href=\"reseller_resources.aspx?serviceID=1\">Web Hosting 2.0.0</a>",
				isp.Get("ispadmin/reseller/overview.aspx?resellerName=rwiz.test").Page);
			// the limits are capacity sold to it from the ISP's pool
			string resources = isp.Get("ispadmin/reseller/reseller_resources.aspx?resellerName=rwiz.test").Text;
			// The limit and the amount available are both 450 MB, that is 100%, sold from the
			// ISP's pool.
			Assert.Contains("Disk space [ MB ] 450 450 (100%)", resources);
			// on an appliance the page has no server list for its Refresh button to refresh
			Assert.Equal(200, isp.Submit("ispadmin/reseller/reseller_resources.aspx?resellerName=rwiz.test", "Refresh").Status);
		}

		[Fact]
		public void ResellerPlansAreAddedAndEditedThroughTheWizard()
		{
			const string ADD = "ispadmin/reseller-plans/add_reseller_template.aspx";
			Browser isp = web.Isp().Get(ADD);
			SiteWizardTests.Next(isp, ADD, "name", "rp-wiz", "description", "Plan by wizard");
			Assert.Contains("Select Services to Add", isp.Text);
			SiteWizardTests.Next(isp, ADD, "serviceID_1", "on");
			Assert.Contains("Set the limits of the service in the plan.", isp.Text);
			// The limit box is named by group and quota type ids joined by ";" and ending in
			// "$TextBox", the key form AddPlan uses.
			SiteWizardTests.Next(isp, ADD, WEB_HOSTING + ";" + DISK_SPACE + "\\$TextBox", "700");
			SiteWizardTests.Step(isp, ADD, "Finish");
			Assert.EndsWith("reseller-plans/list.aspx", isp.Location);
			// The new plan's id is read from the list's link to its overview.
			string id = Regex.Match(isp.Get("ispadmin/reseller-plans/list.aspx").Page, "overview.aspx\\?planDefID=(\\d+)\">rp-wiz<").Groups[1].Value;
			PlanDefKey plan = new PlanDefKey(int.Parse(id));
			try
			{
				string edit = "ispadmin/reseller-plans/edit_reseller_template.aspx?planDefID=" + id;
				isp.Get(edit);
				Assert.Contains("value=\"Plan by wizard\"", isp.Page);
				SiteWizardTests.Next(isp, edit, "description", "Plan edited");
				SiteWizardTests.Next(isp, edit);
				// The edit wizard's limits step shows the 700 saved by the add wizard.
				Assert.Contains("value=\"700\"", isp.Page);
				SiteWizardTests.Next(isp, edit, WEB_HOSTING + ";" + DISK_SPACE + "\\$TextBox", "900");
				SiteWizardTests.Step(isp, edit, "Finish");

				isp.Get("ispadmin/reseller-plans/overview.aspx?planDefID=" + id);
				Assert.Contains("Description: Plan edited", isp.Text);
				Assert.Contains("Disk space [ MB ] 900", isp.Text);
				Assert.Equal("Plan edited", Admin().GetResellerTemplateInfo(plan).Plan.Description);
			}
			finally
			{
				// Deleted whether or not the edit asserts passed.
				Admin().DeleteResellerTemplate(plan);
			}
		}

		[Fact]
		public void CapacityIsSoldToAResellerAndRevokedButNotPastWhatItHolds()
		{
			AddReseller("rcap.test");
			ServiceKey web = AddWebHosting(Admin(), "rcap.test", null, 0);
			// The capacity pages sell from and revoke to the ISP's default pool, named in the
			// query.
			string pool = "&poolID=" + DefaultPool(Admin()).id;
			string add = "ispadmin/reseller/reseller_add_capacity.aspx?resellerName=rcap.test&serviceID=" + web.ID + pool;
			string revoke = "ispadmin/reseller/reseller_revoke_capacity.aspx?resellerName=rcap.test&serviceID=" + web.ID + pool;
			Browser isp = this.web.Isp().Get(add);
			SaveCapacity(isp, add, 300);
			Assert.EndsWith("reseller_resources.aspx", isp.Location);
			// 300 MB sold shows as a limit of 300 with 300 available (100%).
			Assert.Contains("Disk space [ MB ] 300 300 (100%)", isp.Get("ispadmin/reseller/reseller_resources.aspx").Text);

			SaveCapacity(isp.Get(revoke), revoke, 500);
			// Revoking 500 is refused because the reseller holds only 300.
			Assert.Contains("Enter a number from 0 to the limit for Disk space.", isp.Text);
			SaveCapacity(isp.Get(revoke), revoke, 120);
			// Revoking 120 of the 300 leaves 180.
			Assert.Contains("Disk space [ MB ] 180 180 (100%)", isp.Get("ispadmin/reseller/reseller_resources.aspx").Text);

			// the pool lists the sale, and revokes what is left of it
			string sold = "ispadmin/rm/pool/pool_sold_capacity_list.aspx?PoolID=" + DefaultPool(Admin()).id;
			// The pool's sold capacity row for rcap.test's Web Hosting, found by its radio
			// button's id.
			string row = Regex.Match(isp.Get(sold).Page, "id=\"([^\"]*)\" type=\"radio\"[^>]*/></td><td><span>Web Hosting</span></td><td><span>rcap.test<").Groups[1].Value;
			// The script next to that radio id holds the remove link's postback target, which is
			// raised with the argument "remove".
			isp.PostBack(sold, Regex.Match(isp.Page, "'" + row + "', new Array\\(.*?__doPostBack\\('([^']*)','remove'\\)").Groups[1].Value, "remove");
			Assert.DoesNotContain("rcap.test", isp.Get(sold).Text);
			// Removing the sale takes back all that was left, so the reseller's limit drops to 0.
			Assert.Contains("Disk space [ MB ] 0 0", isp.Get("ispadmin/reseller/reseller_resources.aspx").Text);
		}

		[Fact]
		public void AResellerTransfersCapacityItBoughtToAnotherOfItsPoolsAndSeesWhatItSoldOn()
		{
			AddReseller("rcx.test");
			ResellerData data = Reseller("rcx.test");
			// Sub-resellers are enabled so that rcx can sell on to rcx-sub.
			data.EnableSubResellers = true;
			Admin().SetResellerData(new OUKey("rcx.test"), data);
			// 700 MB sold to rcx from the ISP's default pool lands in rcx's own default pool.
			AddWebHosting(Admin(), "rcx.test", DefaultPool(Admin()), 700);
			IProvEngineConn reseller = web.Engine("adm-rcx.test", "pw");
			PoolData own = DefaultPool(reseller);
			PoolData second = new PoolData();
			second.name = "rcx-second";
			second.warningLevel = 80;
			second = reseller.AddPool(second);
			// a sub-reseller buys 100 MB of it
			CreateResellerInfo sub = new CreateResellerInfo();
			sub.Reseller = new ResellerData();
			sub.Reseller.Name = "rcx-sub.test";
			sub.Reseller.ContactEmail = "c@rcx-sub.test";
			UserData subAdmin = new UserData();
			subAdmin.UserName = "adm-rcx-sub.test";
			subAdmin.Password = "pw";
			reseller.AddReseller(sub, subAdmin);
			added.Insert(0, "rcx-sub.test");
			// 100 of rcx's 700 MB is sold on from its own pool.
			AddWebHosting(reseller, "rcx-sub.test", own, 100);

			Browser browser = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-rcx.test&password=pw");
			string servers = "ispadmin/rm/pool/pool_server_list.aspx?PoolID=" + own.id;
			string transfer = Regex.Match(browser.Get(servers).Page, "__doPostBack\\('([^']*)','transfer_capacity'\\)").Groups[1].Value;
			browser.PostBack(servers, transfer, "transfer_capacity");
			Assert.EndsWith("capacity_transfer.aspx", browser.Location);
			const string TRANSFER = "ispadmin/rm/capacity/capacity_transfer.aspx";
			browser.Get(TRANSFER);
			Assert.Contains("Current pool: rcx.test Target pool: rcx-second", browser.Text);
			Assert.Contains("Disk space [ MB ] 700", browser.Text);
			string disk = Regex.Match(browser.Page, "name=\"(X\\d+)\"").Groups[1].Value;
			// 5000 MB is more than the pool holds, so the transfer is refused.
			browser.Submit(TRANSFER, "Save", disk, "5000");
			Assert.Contains("Could not transfer the capacity.", browser.Text);
			browser.Get(TRANSFER).Submit(TRANSFER, "Save", disk, "300");
			Assert.Contains("pool_overview.aspx?PoolID=" + own.id, browser.Location);
			// 700 minus the 300 moved leaves 400, all of it available; the 100 sold to the
			// sub-reseller is 25% of 400.
			Assert.Contains("Disk space [ MB ] 400 400 (100%) 100 (25%)", browser.Get("ispadmin/rm/pool/pool_overview.aspx?PoolID=" + own.id).Text);
			// The second pool holds the 300 moved, all of it available.
			Assert.Contains("Disk space [ MB ] 300 300 (100%)", browser.Get("ispadmin/rm/pool/pool_overview.aspx?PoolID=" + second.id).Text);

			// the capacity's overview, by the transfer page's cancel, and what it sold on
			browser.Get(TRANSFER).Submit(TRANSFER, "Cancel");
			Assert.EndsWith("capacity_overview.aspx", browser.Location);
			Assert.Contains("Disk space [ MB ] 400", browser.Get("ispadmin/rm/capacity/capacity_overview.aspx").Text);
			// The allocation list shows the sale to the sub-reseller.
			Assert.Contains("Web Hosting rcx-sub.test", browser.Get("ispadmin/rm/capacity/allocation_list.aspx").Text);
		}
	}
}
