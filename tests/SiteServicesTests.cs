/*
 * Tests of the ISP administrator's service pages for a site: the overview, the services list,
 * editing a service, its components and moving it to another server. Each test builds its own site
 * through the engine with a WebHosting service, optionally DNS and named components, then drives
 * the pages with the fixture's Browser. Results are checked in the engine, in the fixture's
 * "metabase" and "quotas" XML stores, or in the site's folder. Row actions in fliplists are posted
 * through Action, which takes each row's postback from the page script. Asynchronous results are
 * awaited either by Until, which polls a condition, or by Task, which polls the action log by the
 * QueueID of the task status page. Some tests delete their sites, servers and pool at the end.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using LanmeFen.DataBase;
using Minonex.ResourceManager;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// The ISP administrator's pages of a site's services (/admin/ispadmin/sites): the site's overview with its
	// quotas, the services list, a service's overview, edit and components, and moving a service.
	[Collection("Web")]
	public class SiteServicesTests
	{
		/// <summary>
		/// The shared fixture from the "Web" collection; the edit test shadows this name with a
		/// local variable and reaches the fixture through this.web.
		/// </summary>
		private WebFixture web;

		public SiteServicesTests(WebFixture web)
		{
			this.web = web;
		}

		IProvEngineConn Admin()
		{
			return web.Engine("admin", "minonex");
		}

		/// <summary>Adds a site with WebHosting (and these of its components) and, if asked, DNS.</summary>
		void AddSite(string name, int pool, bool dns, params string[] components)
		{
			SiteInfo site = new SiteInfo();
			site.Site = new SiteData();
			site.Site.Name = name;
			// The pool is 0 for most tests; the move test passes the pool it creates so the
			// service lands on that pool's servers.
			VirtualServiceInfo hosting = new VirtualServiceInfo();
			hosting.Name = "WebHosting";
			hosting.VirtualService = new VirtualServiceData();
			hosting.VirtualService.PoolID = pool;
			// The array is sized from the params list and is empty when no component names are
			// given.
			hosting.VirtualServiceComponents = new VirtualServiceComponentData[components.Length];
			for (int i = 0; i < components.Length; i++)
			{
				hosting.VirtualServiceComponents[i] = new VirtualServiceComponentData();
				hosting.VirtualServiceComponents[i].ComponentName = components[i];
			}
			// The DNS service is always built but is added to the site only when dns is true;
			// hosting always comes first, so it is row 0 in the services list.
			VirtualServiceInfo msdns = new VirtualServiceInfo();
			msdns.Name = "msdns";
			msdns.VirtualServiceComponents = new VirtualServiceComponentData[0];
			site.Services = dns ? new VirtualServiceInfo[] { hosting, msdns } : new VirtualServiceInfo[] { hosting };
			UserData siteAdmin = new UserData();
			siteAdmin.UserName = "adm-" + name;
			siteAdmin.Password = "pw";
			Admin().AddSite(site, siteAdmin);
		}

		VirtualServiceInfo Service(string site, string name)
		{
			// The services are looked up by Name in fresh site info from the engine; null means
			// none matched, as after DNS has been removed.
			foreach (VirtualServiceInfo info in Admin().GetSiteInfo(new OUKey(site)).Services)
			{
				if (info.Name == name)
					return info;
			}
			return null;
		}

		/// <summary>Posts the action of a fliplist row back (the row's record in the action bar's script).</summary>
		static Browser Action(Browser browser, string path, int row, string command)
		{
			// Each row is a "new Array('...', new Array(...]))" record in the action bar's script,
			// and group 1 is that row's body. Rows count from 0 in page order, and an index past
			// the last row throws.
			MatchCollection rows = Regex.Matches(browser.Page, "new Array\\('[^']*', new Array\\((.*?)\\]\\)\\)", RegexOptions.Singleline);
			// The command is escaped because commands such as "suspendresume?suspend" contain '?'.
			Match action = Regex.Match(rows[row].Groups[1].Value, "__doPostBack\\('([^']*)','" + Regex.Escape(command) + "'\\)");
			Assert.True(action.Success, rows[row].Groups[1].Value);
			string target = action.Groups[1].Value;
			// The form's own __EVENTTARGET and __EVENTARGUMENT inputs are removed so that the
			// posted values are the only ones.
			browser.Page = Regex.Replace(browser.Page, "<input[^>]*name=\"__EVENT(TARGET|ARGUMENT)\"[^>]*>", "");
			return browser.Post(path, "__EVENTTARGET", target, "__EVENTARGUMENT", command);
		}

		/// <summary>
		/// Waits until the engine shows what a task did (pages that go back to their list after
		/// sending the task status page may end on the list, as Mono's Response.End lets them).
		/// </summary>
		static void Until(Func<bool> done)
		{
			// Tries up to 50 times, 100 ms apart. The assertion checks once more after the loop,
			// so a condition that turns true just after the last wait still passes.
			for (int i = 0; i < 50 && !done(); i++)
				Thread.Sleep(100);
			Assert.True(done());
		}

		/// <summary>The action log entry of the task the task status page was sent for, once it ended.</summary>
		ActionLogEntryData Task(string location)
		{
			// Unlike the copy in the site screens tests, this first asserts that the page actually
			// redirected to the task status page.
			Assert.Contains("logs/async_status.aspx", location);
			string queue = HttpUtility.ParseQueryString(new Uri(new Uri(web.Base), location).Query)["QueueID"];
			SearchObject search = new SearchObject();
			search.AddComparison("TransactionID", queue.Split(':')[1]);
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
		public void TheOverviewShowsTheSiteAndTheQuotasOfTheServicesItHolds()
		{
			// ov1 has DNS and the w3svc component, while ov2 has neither, so only ov1's overview
			// may show the web server and DNS quotas.
			AddSite("ov1.svc.test", 0, true, "w3svc");
			AddSite("ov2.svc.test", 0, false);
			Browser isp = web.Isp();
			string one = isp.Get("ispadmin/sites/overview.aspx?siteName=ov1.svc.test").Text;
			Assert.Contains("Domain Name: ov1.svc.test", one);
			// The page text is compared as one flattened run of words, so the service header, the
			// column titles and the disk space row must appear in this order.
			Assert.Contains("Web Hosting 2.0.0 Description Limit Usage Service Disk space [ MB ] Unlimited 0", one);
			Assert.Contains("Web Server Web sites Unlimited 1", one);
			Assert.Contains("DNS 2.0.0", one);
			string two = isp.Get("ispadmin/sites/overview.aspx?siteName=ov2.svc.test").Text;
			Assert.Contains("Web Hosting 2.0.0", two);
			Assert.DoesNotContain("Web Server", two);
			Assert.DoesNotContain("DNS 2.0.0", two);
		}

		[Fact]
		public void TheServiceListListsRemovesAndSuspendsTheSitesServices()
		{
			AddSite("sl1.svc.test", 0, true);
			Browser isp = web.Isp();
			string list = isp.Get("ispadmin/sites/service_list.aspx?siteName=sl1.svc.test").Text;
			Assert.Contains("Status Service Version Web Hosting 2.0.0 DNS 2.0.0", list);

			// Row 1 is DNS, since hosting is listed first; removing it redirects straight back to
			// the services list.
			Action(isp, "ispadmin/sites/service_list.aspx", 1, "remove");
			Assert.Equal(302, isp.Status);
			Assert.EndsWith("service_list.aspx", isp.Location);
			Assert.Null(Service("sl1.svc.test", "msdns"));
			Assert.DoesNotContain("DNS", isp.Get("ispadmin/sites/service_list.aspx").Text);

			Action(isp, "ispadmin/sites/service_list.aspx", 0, "suspendresume?suspend");
			// Suspending runs asynchronously, so the test polls until WebHosting's CurrentStatus
			// turns false.
			Until(() => !Service("sl1.svc.test", "WebHosting").VirtualService.CurrentStatus);
		}

		// Suspending a site's Web Hosting from its services list stops its IIS web site and FTP site (their
		// ServerState in the metabase: 4 stopped, 2 started); resuming starts them again.
		[Fact]
		public void SuspendingTheHostingStopsTheSitesWebAndFtpSitesAndResumingStartsThem()
		{
			AddSite("sr1.svc.test", 0, false, "w3svc", "msftpsvc");
			Browser isp = web.Isp();
			isp.Get("ispadmin/sites/service_list.aspx?siteName=sr1.svc.test");
			Action(isp, "ispadmin/sites/service_list.aspx", 0, "suspendresume?suspend");
			Until(() => !Service("sr1.svc.test", "WebHosting").VirtualService.CurrentStatus);
			// "4 4" means the web site and then the FTP site are both stopped.
			Assert.Equal("4 4", States("sr1.svc.test"));

			isp.Get("ispadmin/sites/service_list.aspx?siteName=sr1.svc.test");
			Action(isp, "ispadmin/sites/service_list.aspx", 0, "suspendresume?resume");
			Until(() => Service("sr1.svc.test", "WebHosting").VirtualService.CurrentStatus);
			Assert.Equal("2 2", States("sr1.svc.test"));
			// The site is deleted here, as it is in the disk quota test.
			Admin().DeleteSite(new OUKey("sr1.svc.test"), false);
		}

		// The ServerState of the site's IIS web site and FTP site, as the metabase stand-in keeps them.
		string States(string site)
		{
			// Builds "web ftp" states separated by a space, with "none" for a site kind that has
			// no key.
			string states = "";
			foreach (string kind in new string[] { "IIsWebServer", "IIsFtpServer" })
			{
				// Finds the key of the given class whose ServerComment string equals the site
				// name, and takes its ServerState property.
				System.Xml.XmlNode state = web.Store("metabase").SelectSingleNode("//key[@class='" + kind + "'][property[@name='ServerComment']/string='"
					+ site + "']/property[@name='ServerState']");
				states += (states == "" ? "" : " ") + (state == null ? "none" : state.InnerText.Trim());
			}
			return states;
		}

		// A site's disk quota changed from its hosting's edit page: below what the site's folder holds it is
		// refused; above, the site administrator's quota on the system drive (WMI) is the new one.
		[Fact]
		public void TheDiskQuotaIsChangedAndRefusedBelowTheSitesUsage()
		{
			AddSite("dq1.svc.test", 0, false, "w3svc");
			// A 3 MiB file in the site's ROOT puts usage between the two quotas tried below: 2 MB
			// is under the usage and 40 MB is over it.
			string root = System.IO.Path.Combine(ProgramTests.Wvh, "sitedata/Domains/dq1.svc.test/ROOT");
			System.IO.File.WriteAllBytes(System.IO.Path.Combine(root, "big.bin"), new byte[3 * 1048576]);
			Browser isp = web.Isp();
			isp.Get("ispadmin/sites/service_list.aspx?siteName=dq1.svc.test");
			string edit = "ispadmin/sites/org_service_edit.aspx?serviceID=" + Service("dq1.svc.test", "WebHosting").ServiceID.ID + "&returnTo=service_list.aspx";
			foreach (string megabytes in new string[] { "2", "40" })
			{
				isp.Get(edit);
				// Field returns the full control name ending in "Timeout"; removing that suffix
				// leaves the w3svc component's prefix. The same is done with BillingCycleStartDay
				// for the hosting's own controls.
				string timeout = isp.Field("Timeout");
				string w3 = timeout.Substring(0, timeout.Length - "Timeout".Length);
				string day = isp.Field("BillingCycleStartDay");
				string hosting = day.Substring(0, day.Length - "BillingCycleStartDay".Length);
				// Selects the w3svc options row, fills in its required values and sets the
				// hosting's disk quota to a finite value of the current megabytes.
				isp.Post(edit, Selection(timeout), "on", "FiniteInfiniteRadioGroup" + w3 + "MaxSubDomains", "rbFinite", w3 + "MaxSubDomains$TextBox", "5",
					w3 + "Timeout", "120", "FiniteInfiniteRadioGroup" + w3 + "MaxConnections", "rbFinite", w3 + "MaxConnections$TextBox", "100",
					w3 + "BandwidthQuota", "10", day, "1", "FiniteInfiniteRadioGroup" + hosting + "DiskQuota", "rbFinite", hosting + "DiskQuota$TextBox", megabytes,
					"FiniteInfiniteRadioGroup" + hosting + "BandwidthQuota", "rbInfinite", "FiniteInfiniteRadioGroup" + hosting + "MaxUsers", "rbInfinite",
					isp.Button("Save"), "Save");
				// The 2 MB save must end with LogLevel 0 (refused, since it is below the 3 MiB in
				// use) and the 40 MB save with LogLevel 1.
				Assert.Equal(megabytes == "2" ? 0 : 1, Task(isp.Location).LogLevel);
			}
			// The limit is stored in bytes: 40 × 1048576 = 41943040 for adm-dq1.svc.test.
			Assert.Equal((40L * 1048576).ToString(), ((System.Xml.XmlElement) web.Store("quotas").SelectSingleNode("/quotas/quota[@user='adm-dq1.svc.test']")).GetAttribute("limit"));
			Admin().DeleteSite(new OUKey("dq1.svc.test"), false);
		}

		/// <summary>The selection box of the options row that holds a form field (by the field's full name).</summary>
		static string Selection(string field)
		{
			// For example, "a$b$ctl03$ctl00$Timeout" gives "a$b$service_component_selected"; a
			// name without "$ctl03$ctl00$" makes IndexOf return -1, and Substring throws.
			return field.Substring(0, field.IndexOf("$ctl03$ctl00$")) + "$service_component_selected";
		}

		[Fact]
		public void EditingAServiceRefusesAMissingOptionThenAddsComponentsWithTheirOptions()
		{
			AddSite("ed1.svc.test", 0, false);
			Browser isp = this.web.Isp();
			isp.Get("ispadmin/sites/service_list.aspx?siteName=ed1.svc.test");
			int id = Service("ed1.svc.test", "WebHosting").ServiceID.ID;
			string edit = "ispadmin/sites/org_service_edit.aspx?serviceID=" + id + "&returnTo=service_list.aspx";
			isp.Get(edit);
			string timeout = isp.Field("Timeout");
			// Here "web" is the w3svc control prefix, not the fixture.
			string web = timeout.Substring(0, timeout.Length - "Timeout".Length);
			string sender = isp.Field("MailSender");
			string day = isp.Field("BillingCycleStartDay");
			// Unlike the disk quota test, this prefix already includes "FiniteInfiniteRadioGroup".
			string hosting = "FiniteInfiniteRadioGroup" + day.Substring(0, day.Length - "BillingCycleStartDay".Length);
			string save = isp.Button("Save");

			// the web server's connection timeout is required
			isp.Post(edit, Selection(timeout), "on", "FiniteInfiniteRadioGroup" + web + "MaxSubDomains", "rbFinite", web + "MaxSubDomains$TextBox", "5",
				"FiniteInfiniteRadioGroup" + web + "MaxConnections", "rbFinite", web + "MaxConnections$TextBox", "100", web + "BandwidthQuota", "10", save, "Save");
			Assert.Equal(200, isp.Status);
			Assert.Contains("Connection Timeout (seconds) is required.", isp.Text);
			Assert.Equal(1, Service("ed1.svc.test", "WebHosting").VirtualServiceComponents.Length);

			isp.Get(edit);
			// Selects the w3svc row and the row that holds MailSender, and sets the billing start
			// day to 12, so the saved service must gain two components.
			isp.Post(edit, Selection(timeout), "on", "FiniteInfiniteRadioGroup" + web + "MaxSubDomains", "rbFinite", web + "MaxSubDomains$TextBox", "5",
				web + "Timeout", "120", "FiniteInfiniteRadioGroup" + web + "MaxConnections", "rbFinite", web + "MaxConnections$TextBox", "100",
				web + "BandwidthQuota", "10", Selection(sender), "on", sender, "web@ed1.svc.test", day, "12",
				hosting + "BandwidthQuota", "rbInfinite", hosting + "DiskQuota", "rbInfinite", hosting + "MaxUsers", "rbInfinite", save, "Save");
			Assert.Equal(1, Task(isp.Location).LogLevel);
			Assert.Equal("12", Service("ed1.svc.test", "WebHosting").VirtualService.config["BillingCycleStartDay"].ToString());
			VirtualServiceComponentData[] components = Service("ed1.svc.test", "WebHosting").VirtualServiceComponents;
			// The component that was already there stays at index 0, with w3svc added after it and
			// the MailSender component last.
			Assert.Equal(3, components.Length);
			Assert.Equal("w3svc", components[1].ComponentName);
			Assert.Equal("120", components[1].config["Timeout"].ToString());
			Assert.Equal("frontpage", components[2].ComponentName);
			Assert.Equal("web@ed1.svc.test", components[2].config["MailSender"]);
			Assert.Contains("web@ed1.svc.test", isp.Get("ispadmin/sites/org_service_overview.aspx?serviceID=" + id).Page);
			Assert.Contains("Advanced Settings", isp.Get("ispadmin/sites/org_service_advanced_settings.aspx?serviceID=" + id).Text);
		}

		[Fact]
		public void TheComponentListSuspendsResumesAndRemovesAComponent()
		{
			// The list shows Web Hosting, ODBC and Ignite as rows 0 to 2, and row 2 lines up with
			// VirtualServiceComponents[2].
			AddSite("cl1.svc.test", 0, false, "odbc", "ignite");
			Browser isp = web.Isp();
			isp.Get("ispadmin/sites/service_list.aspx?siteName=cl1.svc.test");
			// Opening the service overview first lets the component list page be requested without
			// a serviceID.
			isp.Get("ispadmin/sites/org_service_overview.aspx?serviceID=" + Service("cl1.svc.test", "WebHosting").ServiceID.ID);
			Assert.Contains("Web Hosting 2.0.0 ODBC Data Sources 2.0.0 Ignite 1.0.0", isp.Get("ispadmin/sites/svc_component_list.aspx").Text);

			Action(isp, "ispadmin/sites/svc_component_list.aspx", 2, "suspendresume?suspend");
			Until(() => !Service("cl1.svc.test", "WebHosting").VirtualServiceComponents[2].Status);
			isp.Get("ispadmin/sites/svc_component_list.aspx");
			Action(isp, "ispadmin/sites/svc_component_list.aspx", 2, "suspendresume?resume");
			Until(() => Service("cl1.svc.test", "WebHosting").VirtualServiceComponents[2].Status);

			isp.Get("ispadmin/sites/svc_component_list.aspx");
			// Removing row 1 (ODBC) leaves two components, with Ignite now at index 1.
			Action(isp, "ispadmin/sites/svc_component_list.aspx", 1, "remove");
			Until(() => Service("cl1.svc.test", "WebHosting").VirtualServiceComponents.Length == 2);
			VirtualServiceComponentData[] left = Service("cl1.svc.test", "WebHosting").VirtualServiceComponents;
			Assert.Equal(2, left.Length);
			Assert.Equal("ignite", left[1].ComponentName);
		}

		[Fact]
		public void AServiceMovesToAnotherServerOfItsPoolAndIsRefusedWhenThereIsNone()
		{
			IProvEngineConn admin = Admin();
			PoolData pool = new PoolData();
			pool.name = "move.svc.test";
			pool = admin.AddPool(pool);
			ServiceKey hosting = new ServiceKey();
			hosting.Name = "WebHosting";
			// All of WebHosting's component keys are registered on each server so that either
			// server can host the service.
			ServiceComponentData[] components = admin.GetServiceInfo(hosting).ServiceComponents;
			ServiceComponentKey[] keys = new ServiceComponentKey[components.Length];
			for (int i = 0; i < keys.Length; i++)
				keys[i] = components[i].ServiceComponentID;
			ResourceData first = new ResourceData();
			first.name = "node1.move.svc.test";
			first.poolId = pool.id;
			first = admin.RegisterServer(first, keys, null, new QuotaData[0]);
			// The new pool's id is cast to int for the service's PoolID.
			AddSite("mv1.svc.test", (int) pool.id, false);
			int id = Service("mv1.svc.test", "WebHosting").ServiceID.ID;

			// one server only: nowhere to move to
			Browser isp = web.Isp();
			isp.Get("ispadmin/sites/service_list.aspx?siteName=mv1.svc.test");
			isp.Get("ispadmin/sites/service_move.aspx?serviceID=" + id);
			// With only one server in the pool, the move page redirects back to the list, which
			// then shows the refusal.
			Assert.EndsWith("service_list.aspx", isp.Location);
			Assert.Contains("The service cannot be moved", isp.Get("ispadmin/sites/service_list.aspx").Text);

			ResourceData second = new ResourceData();
			second.name = "node2.move.svc.test";
			second.poolId = pool.id;
			second = admin.RegisterServer(second, keys, null, new QuotaData[0]);
			isp.Get("ispadmin/sites/service_move.aspx?serviceID=" + id);
			Assert.Contains("node2.move.svc.test", isp.Page);
			// The server the service already runs on is not offered as a destination.
			Assert.DoesNotContain("node1.move.svc.test", isp.Page);
			isp.Post("ispadmin/sites/service_move.aspx?serviceID=" + id, isp.Field("moveToServer"), second.id.ToString(), isp.Button("Save"), "Save");
			Assert.Equal(1, Task(isp.Location).LogLevel);
			// The first component must now report the second server.
			Assert.Equal("node2.move.svc.test", Service("mv1.svc.test", "WebHosting").VirtualServiceComponents[0].ServerName);

			// Cleanup runs in this order: the site first, then each server is unregistered and
			// deleted, and the pool is removed last.
			admin.DeleteSite(new OUKey("mv1.svc.test"), false);
			foreach (ResourceData server in new ResourceData[] { first, second })
			{
				admin.UnregisterServer(server);
				SystemServerKey key = new SystemServerKey();
				key.Name = server.name;
				admin.DeleteSystemServer(key);
			}
			admin.DeletePool(pool);
		}
	}
}
