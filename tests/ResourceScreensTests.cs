/*
 * End-to-end tests that drive the ISP administrator's resource pages through a signed-in Browser
 * and check the outcome both on the pages and through the provisioning engine's own queries. A
 * test usually loads a form with Get, so that Field, Button and the helpers can read control names
 * off Browser.Page, and then posts it; Location then holds the redirect. When a page queues an
 * asynchronous task, Task follows the redirect's QueueID to the matching action-log entry before
 * anything is checked. Private helpers look up scopes, pools and action-log entries by name and
 * pull ASP.NET postback targets out of the HTML with regular expressions. Every test shares the
 * "Web" collection's fixture, so data one test changes is seen by the others.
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
	// The ISP administrator's servers and resources screens: IP scopes and their addresses, pools, servers and the
	// monitor, signed in behind the licence check.
	[Collection("Web")]
	public class ResourceScreensTests
	{
		/// <summary>
		/// Shared fixture of the "Web" collection; it supplies the base URL, signed-in browsers,
		/// engine connections and site creation.
		/// </summary>
		private WebFixture web;

		/// <summary>
		/// xUnit injects the collection fixture here.
		/// </summary>
		public ResourceScreensTests(WebFixture web)
		{
			this.web = web;
		}

		/// <summary>
		/// An engine connection opened with the admin user name, used to check on the back end what
		/// the pages did.
		/// </summary>
		IProvEngineConn Engine()
		{
			return web.Engine("admin", "minonex");
		}

		/// <summary>Waits for the asynchronous task the task status page (the redirect's target) follows.</summary>
		void Task(string location)
		{
			// The location must point at the task status page, or the test fails here before any
			// polling.
			Assert.Contains("ispadmin/logs/async_status.aspx", location);
			// The location may be relative, so it is resolved against the site's base URL before
			// its query is read.
			string queue = HttpUtility.ParseQueryString(new Uri(new Uri(web.Base), location).Query)["QueueID"];
			SearchObject search = new SearchObject();
			// QueueID must contain a colon; the part after the first colon is the action log's
			// TransactionID.
			search.AddComparison("TransactionID", queue.Split(':')[1]);
			// Polls 50 times at 100 ms, roughly five seconds, before giving up with the queue id
			// in the exception.
			for (int i = 0; i < 50; i++)
			{
				ActionLogList list = Engine().GetActionLogList(search);
				// A DateTime that was never set has the year 1, so an entry with an end time in
				// any other year is a task that has finished.
				if (list.totalCount > 0 && list.entries[0].EndTime.Year != 1)
					return;
				Thread.Sleep(100);
			}
			throw new TimeoutException(queue);
		}

		/// <summary>
		/// Returns null when no scope has that name, so tests can assert that a scope was removed
		/// or renamed.
		/// </summary>
		ScopeData Scope(string name)
		{
			SearchObject search = new SearchObject();
			search.AddComparison("Name", name);
			ScopeInfoList list = Engine().GetScopeInfoList(search, false);
			return list.totalCount == 0 ? null : list.list[0].scope;
		}

		/// <summary>The scope's addresses with that status (U free, R reserved).</summary>
		int Addresses(ScopeData scope, string status)
		{
			SearchObject search = new SearchObject();
			search.AddComparison("Status", status);
			// Only the number of matches is used; ScopeKey limits the count to this scope's
			// addresses.
			return Engine().GetIPAddressDataCollection(search, new ScopeKey(scope.ID)).totalCount;
		}

		Browser AddScope(Browser isp, string name, string mask, string start, string end, bool addIPs)
		{
			// Loads the form first so that the fields and button are read from the current page.
			isp.Get("ispadmin/ip_manager/addScope.aspx");
			if (addIPs)
				isp.Post("ispadmin/ip_manager/addScope.aspx", isp.Field("scopename"), name, isp.Field("description"), "About " + name,
					isp.Field("subnetmask"), mask, isp.Field("startip"), start, "RadioGroupendip", "useendip", isp.Field("endipaddress"), end,
					isp.Field("addips"), "on", isp.Button("Add"), "Add");
			else
				isp.Post("ispadmin/ip_manager/addScope.aspx", isp.Field("scopename"), name, isp.Field("description"), "About " + name,
					isp.Field("subnetmask"), mask, isp.Field("startip"), start, "RadioGroupendip", "blnuseendip", isp.Button("Add"), "Add");
			// Adding a scope redirects to the task status page, and the scope only exists once
			// that task ends.
			Task(isp.Location);
			return isp;
		}

		[Fact]
		public void IpScopesAreAddedListedEditedGivenAddressesAndRemoved()
		{
			Browser isp = web.Isp();
			AddScope(isp, "scope-a", "255.255.255.0", "10.20.1.0", "10.20.1.9", true);
			// No end address and no addresses, to test the end that comes from the mask.
			AddScope(isp, "scope-b", "255.255.255.0", "10.20.2.0", null, false);
			ScopeData a = Scope("scope-a");
			ScopeData b = Scope("scope-b");
			Assert.Equal(9, a.TotalIPs); // without the subnet's own address
			Assert.Equal("10.20.2.255", b.EndIPAddress);
			Assert.Equal(0, b.TotalIPs);
			string list = isp.Get("ispadmin/ip_manager/scope_list.aspx").Text;
			// Name, start, end, then the address counts and their percentage as the list renders
			// them.
			Assert.Contains("scope-a 10.20.1.0 10.20.1.9 9 9 (100%)", list);
			Assert.Contains("scope-b 10.20.2.0 10.20.2.255 0 0 (0%)", list);

			// a range across two subnets is refused and the scope stays as it was
			string edit = "ispadmin/ip_manager/editScope.aspx?scopeid=" + a.ID;
			// The form is saved so it can be restored after the refused post, whose response page
			// replaces it.
			string page = isp.Get(edit).Page;
			isp.Post(edit, isp.Field("scopename"), "scope-a1", isp.Field("endipaddress"), "10.20.3.9", "RadioGroupendip", "useendip", isp.Button("Save"), "Save");
			Assert.Contains("Could not save the scope. The IP address range is invalid", isp.Text);
			// Read from the engine, to prove the refused save changed nothing.
			Assert.Equal("10.20.1.9", Scope("scope-a").EndIPAddress);
			// Puts the original edit form back, so the second post does not build on the error
			// page.
			isp.Page = page;
			isp.Post(edit, isp.Field("scopename"), "scope-a1", isp.Field("description"), "Renamed", isp.Field("endipaddress"), "10.20.1.99",
				"RadioGroupendip", "useendip", isp.Button("Save"), "Save");
			Assert.Contains("scope_list.aspx", isp.Location);
			// A rename keeps the scope's ID, so the old name no longer matches and a.ID still
			// opens the renamed scope.
			Assert.Null(Scope("scope-a"));
			Assert.Equal("10.20.1.99", Scope("scope-a1").EndIPAddress);
			Assert.Contains("Description: Renamed Subnet mask: 255.255.255.0 IP range: 10.20.1.0 - 10.20.1.99", isp.Get("ispadmin/ip_manager/scope_IPs.aspx?scopeid=" + a.ID).Text);

			isp.Get("ispadmin/ip_manager/addIPAddress.aspx?scopeid=" + b.ID);
			isp.Post("ispadmin/ip_manager/addIPAddress.aspx", isp.Field("startip"), "10.20.2.10", isp.Field("endip"), "10.20.2.14", isp.Button("Add"), "Add");
			Task(isp.Location);
			Assert.Equal(5, Scope("scope-b").TotalIPs);

			// Quotes inside the onclick attribute are HTML-encoded as &#39;; group 1 is the
			// control's postback target, whose name ends in $remove.
			Match remove = Regex.Match(isp.Get("ispadmin/ip_manager/scope_IPs.aspx?scopeid=" + b.ID).Page, "__doPostBack\\(&#39;([^&]*\\$remove)&#39;");
			PostBack(isp, "ispadmin/ip_manager/scope_IPs.aspx?scopeid=" + b.ID, remove.Groups[1].Value);
			Assert.Contains("scope_list.aspx", isp.Location);
			// Removal finishes after the redirect, so the engine is polled for up to about five
			// seconds until the scope is gone.
			for (int i = 0; i < 50 && Scope("scope-b") != null; i++)
				Thread.Sleep(100);
			Assert.Null(Scope("scope-b"));
			Assert.DoesNotContain("scope-b", isp.Get("ispadmin/ip_manager/scope_list.aspx").Text);
		}

		[Fact]
		public void AScopesAddressesAreReservedReleasedAndRemoved()
		{
			Browser isp = AddScope(web.Isp(), "scope-r", "255.255.255.0", "10.30.1.1", "10.30.1.5", true);
			ScopeData scope = Scope("scope-r");
			string ips = "ispadmin/ip_manager/scope_IPs.aspx?scopeid=" + scope.ID;
			isp.Get(ips);
			// Select reads the checkbox names from the scope page loaded just before.
			isp.Post(ips, Select(isp, "10.30.1.1"), "on", Select(isp, "10.30.1.2"), "on", isp.Button("Reserve"), "Reserve");
			// Status R counts reserved addresses: .1 and .2.
			Assert.Equal(2, Addresses(scope, "R"));
			Assert.Contains("10.30.1.1 Reserved 10.30.1.2 Reserved 10.30.1.3 Available", isp.Get(ips).Text);

			// Releasing .2 leaves only .1 reserved.
			isp.Post(ips, Select(isp, "10.30.1.2"), "on", isp.Button("Release"), "Release");
			Assert.Equal(1, Addresses(scope, "R"));
			// The receiver isp.Get(ips) runs before the arguments, so Select reads the freshly
			// loaded page.
			isp.Get(ips).Post(ips, Select(isp, "10.30.1.4"), "on", Select(isp, "10.30.1.5"), "on", isp.Button("Remove"), "Remove");
			// Of the free addresses .2 to .5, removing .4 and .5 leaves two with status U.
			Assert.Equal(2, Addresses(scope, "U"));
			Assert.Contains("Capacity: 5 Available: 2 In use: 0 Reserved: 1", isp.Get(ips).Text);
		}

		Minonex.ResourceManager.PoolData Pool(string name)
		{
			SearchObject search = new SearchObject();
			search.AddComparison("PoolName", name);
			Minonex.ResourceManager.PoolDataList list = Engine().ListPools(search);
			// Null when no pool has the name, so removal and the refused empty name can be
			// checked.
			return list.totalCount == 0 ? null : list.items[0];
		}

		[Fact]
		public void PoolsAreAddedWithANameListedAndEdited()
		{
			Browser isp = web.Isp().Get("ispadmin/rm/pool/pool_add.aspx");
			// The blank form is kept so that each later add starts from it and not from the
			// previous response.
			string page = isp.Page;
			// An empty pool name is refused by the page's validation.
			isp.Post("ispadmin/rm/pool/pool_add.aspx", isp.Field("PoolName"), "", isp.Field("PoolDesc"), "No name", isp.Button("Add"), "Add");
			Assert.Contains("Full Name is required.", isp.Text);
			foreach (string name in new string[] { "pool-1", "pool-2" })
			{
				isp.Page = page;
				isp.Post("ispadmin/rm/pool/pool_add.aspx", isp.Field("PoolName"), name, isp.Field("PoolDesc"), "About " + name,
					isp.Field("WarningLevel"), "70", isp.Button("Add"), "Add");
				Assert.Contains("pool_list.aspx", isp.Location);
			}
			// Proves the refused post created no pool with an empty name.
			Assert.Null(Pool(""));
			Assert.Equal(70, Pool("pool-2").warningLevel);
			string list = isp.Get("ispadmin/rm/pool/pool_list.aspx").Text;
			Assert.Contains("pool-1 About pool-1 pool-2 About pool-2", list);

			string edit = "ispadmin/rm/pool/pool_edit.aspx?PoolID=" + Pool("pool-2").id;
			// The receiver Get runs before the arguments, so Field and Button read the edit form.
			isp.Get(edit).Post(edit, isp.Field("PoolDesc"), "Second pool", isp.Field("WarningLevel"), "55", isp.Button("Save"), "Save");
			Assert.Contains("pool_overview.aspx", isp.Location);
			Assert.Equal("Second pool", Pool("pool-2").description);
			Assert.Equal(55, Pool("pool-2").warningLevel);
			Assert.Contains("pool-2 Second pool", isp.Get("ispadmin/rm/pool/pool_list.aspx").Text);

			// the default pool cannot be removed; another pool with nothing in it can
			string overview = "ispadmin/rm/pool/pool_overview.aspx?PoolID=" + Pool("pool-1").id;
			// Checks the markup: the default pool's overview offers no remove postback at all.
			Assert.DoesNotContain("$remove", isp.Get("ispadmin/rm/pool/pool_overview.aspx?PoolID=" + Pool("Base Pool").id).Page);
			// The overview is loaded here, and the text check below reads the same page.
			Match remove = Regex.Match(isp.Get(overview).Page, "__doPostBack\\(&#39;([^&]*\\$remove)&#39;");
			Assert.Contains("Full Name: pool-1 Description: About pool-1", isp.Text);
			// pool-1 holds nothing, so removing it succeeds and redirects to the list.
			PostBack(isp, overview, remove.Groups[1].Value);
			Assert.Contains("pool_list.aspx", isp.Location);
			Assert.Null(Pool("pool-1"));
			Assert.DoesNotContain("pool-1", isp.Get("ispadmin/rm/pool/pool_list.aspx").Text);
		}

		[Fact]
		public void ResourcesAreSearchedViewedAndListedWithTheirPoolAndSoldCapacity()
		{
			// a server's page opened with none chosen goes back to the list
			Assert.EndsWith("resource_list.aspx", web.Isp().Get("ispadmin/rm/server/resource_overview.aspx").Location);
			Browser isp = web.Isp().Get("ispadmin/rm/server/resource_list.aspx");
			string page = isp.Page;
			// Resource ids are taken from the unfiltered list, before the search below narrows it.
			MatchCollection ids = Regex.Matches(page, "resource_overview.aspx\\?ResourceID=(\\d+)");
			Assert.True(ids.Count >= 2);
			Assert.Contains("localhost Base Pool Unassigned", isp.Text);
			// The search posts the field to search on, the text and the search button with an
			// empty value.
			isp.Post("ispadmin/rm/server/resource_list.aspx", isp.Field("Search\\$FieldList"), "ResourceName",
				isp.Field("Search\\$SearchText"), "no-such-host", isp.Field("Search\\$DoSearch"), "");
			Assert.DoesNotContain("localhost", isp.Text);

			// The first resource on the unfiltered list, here expected to be localhost in the base
			// pool.
			string id = ids[0].Groups[1].Value;
			isp.Get("ispadmin/rm/server/resource_overview.aspx?ResourceID=" + id);
			Assert.Contains("Full Name: localhost", isp.Text);
			Assert.Contains("Resource Pool Name Base Pool Status:", isp.Text);
			Assert.Contains("Customer Revoke Sale Customer", isp.Get("ispadmin/rm/server/resource_sold_capacity_list.aspx?ResourceID=" + id).Text);
			// The pool's server list must link back to the same resource's overview.
			Assert.Contains("resource_overview.aspx?ResourceID=" + id, isp.Get("ispadmin/rm/pool/pool_server_list.aspx?PoolID=" + Pool("Base Pool").id).Page);
		}

		[Fact]
		public void ServersAreListedEditedSuspendedAndResumedButNotRemovedWithResourcesOnThem()
		{
			SystemServerKey key = new SystemServerKey();
			key.Name = "localhost";
			// The localhost server record is kept unchanged and restored at the end of the test.
			SystemServerData server = Engine().GetSystemServer(key);
			string detail = "ispadmin/sdpmgmt/server_detail.aspx?id=" + server.SystemServerID.ID;
			string edit = "ispadmin/sdpmgmt/server_edit.aspx?id=" + server.SystemServerID.ID;
			Browser isp = web.Isp().Get(edit);
			// Only the external name is changed; the other fields keep what the form loaded.
			isp.Post(edit, isp.Field("externalname"), "host.isp.test", isp.Button("Save"), "Save");
			Assert.Equal("host.isp.test", Engine().GetSystemServer(server.SystemServerID).ExternalName);
			Assert.Contains("localhost host.isp.test Provisioning Engine", isp.Get("ispadmin/sdpmgmt/server_list.aspx").Text);

			// The server list's script uses plain quotes; group 1 is the target whose argument is
			// suspendresume?suspend.
			Match suspend = Regex.Match(isp.Page, "__doPostBack\\('([^']*)','suspendresume\\?suspend'\\)");
			// Strips those names from the page's hidden inputs, so the post carries only the event
			// target and argument given here.
			isp.Page = isp.Page.Replace("name=\"__EVENTTARGET\"", "").Replace("name=\"__EVENTARGUMENT\"", "");
			isp.Post("ispadmin/sdpmgmt/server_list.aspx", "__EVENTTARGET", suspend.Groups[1].Value, "__EVENTARGUMENT", "suspendresume?suspend");
			// Suspending disables the server in the engine.
			Assert.False(Engine().GetSystemServer(server.SystemServerID).IsEnabled);

			// the server's resources keep it from being removed
			Match remove = Regex.Match(isp.Get(detail).Page, "__doPostBack\\(&#39;([^&]*\\$remove)&#39;");
			PostBack(isp, detail, remove.Groups[1].Value);
			Assert.Contains("Could not remove the server.", isp.Text);
			// The refused removal must leave the server record in place.
			Assert.NotNull(Engine().GetSystemServer(server.SystemServerID));

			// The resume action's target ends in $suspendresume?resume.
			Match resume = Regex.Match(isp.Get(detail).Page, "__doPostBack\\(&#39;([^&]*\\$suspendresume\\?resume)&#39;");
			PostBack(isp, detail, resume.Groups[1].Value);
			Assert.True(Engine().GetSystemServer(server.SystemServerID).IsEnabled);
			Engine().SetSystemServerData(server); // its display name back for the other tests
		}

		[Fact]
		public void TheMonitorChecksTheServersComponentsAndLogsEachCheck()
		{
			Browser isp = web.Isp();
			// Two runs, each waited for through its task, so every component has two logged
			// checks.
			for (int run = 0; run < 2; run++)
			{
				isp.Get("ispadmin/monitor/start_monitoring.aspx");
				Task(isp.Location);
			}
			MonitorLogDataList logs = Engine().GetServerStatusLogs(new SearchObject());
			// Two runs, so at least two components with one log entry each per run.
			Assert.True(logs.totalCount >= 4);
			MonitorLogDataList current = Engine().GetCurrentServerStatus(new SearchObject());
			// The current status holds one entry per component, so it is half the logs: eight logs
			// give four.
			Assert.Equal(logs.totalCount / 2, current.totalCount);

			string status = isp.Get("ispadmin/monitor/monitor.aspx").Text;
			string page = isp.Page;
			Assert.Contains("Current Status", status);
			// the list's first page: ten of them
			int shown = Math.Min(current.totalCount, 10), listed = 0;
			foreach (MonitorLogData log in current.monitorlogs)
			{
				// The trailing space keeps a display name from matching a longer one that starts
				// the same way.
				if (status.Contains(log.ServerName + " " + log.DisplayName + " "))
					listed++;
			}
			Assert.Equal(shown, listed);
			// Each row shown has exactly one up or down status icon.
			Assert.Equal(shown, Regex.Matches(isp.Page, "status_(up|down).gif").Count);
			// all of them, chosen in the list's items-per-page box
			string perPage = Regex.Match(page, "<select name=\"([^\"]*itemsPerPage)\"").Groups[1].Value;
			// with the status filters' boxes checked, as the browser posts them
			System.Collections.ArrayList fields = new System.Collections.ArrayList(new string[] { perPage, "all" });
			// A browser posts only checked boxes, so each one checked on the page is posted with
			// "on", keeping the status filters as they were.
			foreach (Match box in Regex.Matches(page, "<input[^>]*type=\"checkbox\" name=\"([^\"]*)\" checked=\"checked\""))
				fields.AddRange(new string[] { box.Groups[1].Value, "on" });
			// The ArrayList holds name and value pairs in order, turned into the string array Post
			// takes.
			status = isp.Post("ispadmin/monitor/monitor.aspx", (string[]) fields.ToArray(typeof(string))).Text;
			page = isp.Page;
			Assert.Equal(current.totalCount, Regex.Matches(page, "status_(up|down).gif").Count);
			foreach (MonitorLogData log in current.monitorlogs)
				Assert.Contains(log.ServerName + " " + log.DisplayName + " ", status);
			string logged = isp.Get("ispadmin/monitor/monitor_logs.aspx").Text;
			Assert.Contains("Monitor Logs", logged);
			Assert.Equal(2 * current.totalCount, logs.totalCount); // one a check
			listed = 0;
			foreach (MonitorLogData log in current.monitorlogs)
			{
				// The log page names the server as localhost, not by its display name, so at least
				// one component must be found this way.
				if (logged.Contains("localhost " + log.DisplayName + " "))
					listed++;
			}
			Assert.True(listed > 0);

			// a server's status is its Windows service's: the FTP server's (msftpsvc) and SQL Server's (MSSQLSERVER,
			// MSDE's) run; the DNS server's plug-in asks the DNS server's WMI namespace, then its service: both there
			Assert.Contains(Status("Running", "FTP Server"), page);
			Assert.Contains(Status("Running", "MSDE Database"), page);
			// The last logged check of the msde component recorded no exception.
			Assert.Null(Check("msde").Exception);
			Assert.Contains(Status("Running", "DNS"), page);
		}

		static string Status(string title, string component)
		{
			// Builds the markup of a status row. For example, Status("Running", "DNS") gives the
			// up icon and ends in "<span>DNS<", and the closing "<" keeps a longer name from
			// matching.
			return "title=\"" + title + "\" src=\"/admin/images/status_" + (title == "Running" ? "up" : "down") + ".gif\" /></td><td><span>localhost</span></td><td><span>"
				+ component + "<";
		}

		/// <summary>The action log's last check of the component by the monitor.</summary>
		ActionLogEntryData Check(string component)
		{
			// The description filter finds the monitor's action-log entries for that component on
			// localhost.
			SearchObject search = new SearchObject();
			search.AddComparison("Description", "Monitor " + component + " on localhost");
			ActionLogList log = Engine().GetActionLogList(search);
			// The last entry is taken as the latest check; with no entries at all the index is -1
			// and this throws.
			return log.entries[log.entries.Length - 1];
		}

		[Fact]
		public void NameBasedIpsAreCheckedAddedToTheAdapterListedAndRemoved()
		{
			Browser isp = web.Isp().Get("ispadmin/appliance/list_namebasedip.aspx");
			// (the server's own address: the name-based sites use it)
			Assert.Matches("IP address Sites using it 127\\.0\\.0\\.1 [0-9]+", isp.Text);
			// The first remove action on the list belongs to the server's own address.
			Match remove = Regex.Match(isp.Page, "__doPostBack\\('([^']*)','remove'\\)");
			// Same as on the server list: only the explicit event target and argument are posted.
			isp.Page = isp.Page.Replace("name=\"__EVENTTARGET\"", "").Replace("name=\"__EVENTARGUMENT\"", "");
			isp.Post("ispadmin/appliance/list_namebasedip.aspx", "__EVENTTARGET", remove.Groups[1].Value, "__EVENTARGUMENT", "remove");
			Assert.Contains("Cannot delete Server IP", isp.Text);

			isp.Get("ispadmin/appliance/add_namebasedip.aspx");
			// The blank form is kept to repost after the invalid address is refused.
			string page = isp.Page;
			// An address with only three parts is refused.
			isp.Post("ispadmin/appliance/add_namebasedip.aspx", isp.Field("ipaddress"), "10.9.9", isp.Button("Add"), "Add");
			Assert.Contains("Invalid IP address.", isp.Text);
			// the address goes onto the server's network adapter (WMI), then into the list, and comes off again
			isp.Page = page;
			isp.Post("ispadmin/appliance/add_namebasedip.aspx", isp.Field("ipaddress"), "10.9.9.9", isp.Button("Add"), "Add");
			// The new address is listed after the server's own, with no sites using it.
			Assert.Matches("IP address Sites using it 127\\.0\\.0\\.1 [0-9]+ 10\\.9\\.9\\.9 0", isp.Get("ispadmin/appliance/list_namebasedip.aspx").Text);
			// Index 1 is the second row's remove action, the one for the address just added.
			remove = Regex.Matches(isp.Page, "__doPostBack\\('([^']*)','remove'\\)")[1];
			isp.Page = isp.Page.Replace("name=\"__EVENTTARGET\"", "").Replace("name=\"__EVENTARGUMENT\"", "");
			isp.Post("ispadmin/appliance/list_namebasedip.aspx", "__EVENTTARGET", remove.Groups[1].Value, "__EVENTARGUMENT", "remove");
			Assert.DoesNotContain("10.9.9.9", isp.Get("ispadmin/appliance/list_namebasedip.aspx").Text);
		}

		[Fact]
		public void AServerIsRegisteredThroughTheWizardAndItsQuotasEditedUnlimitedOrWithAnEnforcementLimit()
		{
			const string REGISTER = "ispadmin/rm/server/register.aspx";
			// A key that the quota fields' names are built from, for the disk-space quota.
			const string DISK = "A053B184-325C-4F0B-9F45-0A3E095667CE;F0758450-3059-459E-8549-999EFD94A8E9";
			Browser isp = web.Isp().Get(REGISTER);
			// The first step with an empty host name stays put and shows the required message.
			SiteWizardTests.Next(isp, REGISTER, "hostname", "", "service_selection", "Wizard_WizardPage_ctl00_service_selection_0");
			Assert.Contains("Host Name is required.", isp.Text);
			SiteWizardTests.Next(isp, REGISTER, "hostname", "srvwiz.test", "desc", "Wizard server",
				"service_selection", "Wizard_WizardPage_ctl00_service_selection_0");
			Assert.Contains("Set the quotas of the service on this server.", isp.Text);
			// Sets the disk quota to 5000 and its real limit to 6000.
			SiteWizardTests.Next(isp, REGISTER, DISK + "\\$TextBox", "5000", "RealLimit" + DISK, "6000");
			Assert.Contains("Warning Level: 80 %", isp.Text);
			Assert.Contains("Disk space [ MB ] 5000 6000", isp.Text);
			// Finish registers the server and redirects to the resource list.
			SiteWizardTests.Step(isp, REGISTER, "Finish");
			Assert.EndsWith("resource_list.aspx", isp.Location);
			// The new server's id comes from the list link whose text is exactly srvwiz.test.
			string id = Regex.Match(isp.Get("ispadmin/rm/server/resource_list.aspx").Page,
				"resource_overview.aspx\\?ResourceID=(\\d+)\">srvwiz.test<").Groups[1].Value;
			ResourceData server = new ResourceData(int.Parse(id));
			// try/finally unregisters the server even when an assertion fails, so it does not stay
			// behind for the other tests.
			try
			{
				// Quota, real limit, and the amount in use with its share.
				Assert.Contains("Disk space [ MB ] 5000 6000 5000 (100%)", isp.Get("ispadmin/rm/server/resource_overview.aspx?ResourceID=" + id).Text);

				// disk space down to 4000 to be enforced at 4500, bandwidth unlimited
				string edit = "ispadmin/rm/server/resource_edit.aspx?ResourceID=" + id;
				// Quota boxes are named X<number>$TextBox; the first on the form is disk space and
				// the second is bandwidth.
				MatchCollection boxes = Regex.Matches(isp.Get(edit).Page, "name=\"X(\\d+)\\$TextBox\"");
				string disk = boxes[0].Groups[1].Value, bandwidth = boxes[1].Groups[1].Value;
				// R<number> is the enforcement limit of the same quota, and the rbInfinite radio
				// makes bandwidth unlimited.
				isp.Submit(edit, "Save", "ctl56$ResourceDesc", "Edited server", "X" + disk + "$TextBox", "4000", "R" + disk, "4500",
					"FiniteInfiniteRadioGroupX" + bandwidth, "rbInfinite");
				Assert.EndsWith("resource_overview.aspx", isp.Location);
				string overview = isp.Get("ispadmin/rm/server/resource_overview.aspx?ResourceID=" + id).Text;
				Assert.Contains("Description: Edited server", overview);
				Assert.Contains("Disk space [ MB ] 4000 4500 4000 (100%)", overview);
				Assert.Contains("Bandwidth [ MB ] Unlimited 0 Unlimited", overview);
			}
			finally
			{
				Engine().UnregisterServer(server);
			}
		}

		// Unregistering is the systems administrator's (a login whose primary role is Systems): a server is
		// registered and unregistered from its overview; the server that holds a site is refused.
		[Fact]
		public void TheSystemsAdministratorUnregistersAServerButNotOneThatHoldsASite()
		{
			const string REGISTER = "ispadmin/rm/server/register.aspx";
			// A separate Browser that signs in as the systems administrator, not as the ISP
			// administrator.
			Browser systems = new Browser(web.Base).Get("login/testlogin.aspx?user=sysadmin&password=minonex").Get(REGISTER);
			SiteWizardTests.Next(systems, REGISTER, "hostname", "srvgone.test", "service_selection", "Wizard_WizardPage_ctl00_service_selection_0");
			// A Next with no fields keeps the wizard's default quotas.
			SiteWizardTests.Next(systems, REGISTER);
			SiteWizardTests.Step(systems, REGISTER, "Finish");
			string id = Regex.Match(systems.Get("ispadmin/rm/server/resource_list.aspx").Page,
				"resource_overview.aspx\\?ResourceID=(\\d+)\">srvgone.test<").Groups[1].Value;
			Unregister(systems, id);
			Assert.EndsWith("resource_list.aspx", systems.Location);
			Assert.DoesNotContain("srvgone.test", systems.Get("ispadmin/rm/server/resource_list.aspx").Page);

			VirtualServiceComponentData server = new VirtualServiceComponentData();
			server.ComponentName = "w3svc";
			// A site on the web server component gives the localhost web resource a service that
			// blocks unregistering.
			web.AddSite("ur1.site.test", "ur1", server);
			// localhost may appear more than once; only the resource whose overview lists Web
			// Server 2.0.0 holds the site.
			foreach (Match m in Regex.Matches(systems.Get("ispadmin/rm/server/resource_list.aspx").Page, "resource_overview.aspx\\?ResourceID=(\\d+)\">localhost<"))
			{
				if (!systems.Get("ispadmin/rm/server/resource_overview.aspx?ResourceID=" + m.Groups[1].Value).Text.Contains("Web Server 2.0.0"))
					continue;
				Unregister(systems, m.Groups[1].Value);
				// The refusal shows on the list, and the resource stays listed.
				Assert.Contains("One or more services on this resource need to be cleaned up", systems.Get("ispadmin/rm/server/resource_list.aspx").Text);
				Assert.Contains("ResourceID=" + m.Groups[1].Value + "\"", systems.Page);
			}
		}

		/// <summary>The overview of this server's web resource (the one whose components include the web server).</summary>
		static string WebOverview(Browser isp)
		{
			// Stays null when no localhost resource lists the web server.
			string overview = null;
			foreach (Match m in Regex.Matches(isp.Get("ispadmin/rm/server/resource_list.aspx").Page, "resource_overview.aspx\\?ResourceID=(\\d+)\">localhost<"))
			{
				if (isp.Get("ispadmin/rm/server/resource_overview.aspx?ResourceID=" + m.Groups[1].Value).Text.Contains("Web Server 2.0.0"))
					overview = "ispadmin/rm/server/resource_overview.aspx?ResourceID=" + m.Groups[1].Value;
			}
			return overview;
		}

		// The web and FTP servers are Windows services (W3SVC, msftpsvc): suspending a server's component stops
		// its service through the instance plug-in and the server's agent, resuming starts it again; a stopped
		// service is not stopped again.
		[Fact]
		public void TheWebAndFtpServersAreStoppedAndStartedFromTheServersPage()
		{
			Browser isp = web.Isp();
			string overview = WebOverview(isp);
			foreach (string server in new string[] { "Web Server", "FTP Server" })
			{
				// Finds the postback target of the suspend action on the row whose link reads the
				// server's name.
				string stop = RowAction(isp.Get(overview), server, "suspendresume?suspend");
				isp.PostBack(overview, stop, "suspendresume?suspend");
				Assert.Matches("status_down.gif\" /></td><td><a [^>]*>" + server + "<", isp.Page);
				// Suspending a service that is already stopped must be refused; the same target is
				// reused after reloading the page.
				isp.Get(overview).PostBack(overview, stop, "suspendresume?suspend");
				Assert.Contains("Could not stop the service component.", isp.Text);
				// The receiver Get runs first, so RowAction reads the reloaded overview.
				isp.Get(overview).PostBack(overview, RowAction(isp, server, "suspendresume?resume"), "suspendresume?resume");
				Assert.Matches("status_up.gif\" /></td><td><a [^>]*>" + server + "<", isp.Page);
			}
		}

		static void Unregister(Browser browser, string id)
		{
			string overview = "ispadmin/rm/server/resource_overview.aspx?ResourceID=" + id;
			// The receiver Get runs before the argument, so the regex reads the overview just
			// loaded; the unregister action posts an empty argument.
			browser.Get(overview).PostBack(overview, Regex.Match(browser.Page, "__doPostBack\\(&#39;([^&]*unregister_server)&#39;").Groups[1].Value, "");
		}

		// The services list (Resources, Services): the ISP's administrator (the older ROOT of the page's code) gets every
		// service with its actions, and suspends and resumes one from its row.
		[Fact]
		public void TheServicesListShowsTheServicesAndSuspendsAndResumesOne()
		{
			Browser isp = web.Isp().Get("ispadmin/services/list.aspx");
			Assert.Contains("Web Hosting 2.0.0", isp.Text);
			// Suspends DNS from its row in the services list.
			isp.PostBack("ispadmin/services/list.aspx", RowAction(isp, "DNS", "suspendresume?suspend"), "suspendresume?suspend");
			// Reloads the list first so that the resume target is read from the current page.
			isp.Get("ispadmin/services/list.aspx").PostBack("ispadmin/services/list.aspx", RowAction(isp, "DNS", "suspendresume?resume"), "suspendresume?resume");
			// RowAction asserts the suspend action is offered again, which shows that DNS resumed.
			RowAction(isp.Get("ispadmin/services/list.aspx"), "DNS", "suspendresume?suspend");
		}

		[Fact]
		public void AServersComponentsAreStoppedAndStartedAndOpenTheirShortcuts()
		{
			Browser isp = web.Isp();
			string overview = WebOverview(isp);
			isp.Get(overview).PostBack(overview, RowAction(isp, "PHP", "suspendresume?suspend"), "suspendresume?suspend");
			// A suspended component shows the Disabled title and the down icon; PHP's row has no
			// link.
			Assert.Contains("title=\"Disabled\" src=\"/admin/images/status_down.gif\" /></td><td><a title=\"There is no link to display\" style=\"color:#000000;\">PHP<", isp.Page);
			isp.Get(overview).PostBack(overview, RowAction(isp, "PHP", "suspendresume?resume"), "suspendresume?resume");
			Assert.Contains("title=\"Enabled\" src=\"/admin/images/status_up.gif\" /></td><td><a title=\"There is no link to display\" style=\"color:#000000;\">PHP<", isp.Page);

			// The Web Server link's href goes to its shortcuts page; group 1 is the path below
			// /admin/.
			string shortcuts = Regex.Match(isp.Page, "href=\"/admin/(ispadmin/svc-comp-inst/shortcuts.aspx[^\"]*)\">Web Server<").Groups[1].Value;
			Assert.Contains("Shortcuts Click a shortcut to open its page. The tasks of this service component on the server. Web Server Application Pools SSL Components",
				isp.Get(HttpUtility.HtmlDecode(shortcuts)).Text);
		}

		/// <summary>A link's postback, with no argument.</summary>
		static Browser PostBack(Browser browser, string path, string target)
		{
			// Link postbacks in these pages carry no argument, so it is posted empty.
			return browser.PostBack(path, target, "");
		}

		/// <summary>The postback target of a list action on the row whose link reads label.</summary>
		static string RowAction(Browser browser, string label, string action)
		{
			// Finds the id of the radio input in the row whose link reads label. The tempered
			// pattern cannot pass over another radio, so the nearest one before the label is
			// taken, and Singleline lets the match span line breaks.
			string row = Regex.Match(browser.Page, "id=\"([^\"]*)\" type=\"radio\"(?:(?!type=\"radio\").)*?>" + Regex.Escape(label) + "</a>",
				RegexOptions.Singleline).Groups[1].Value;
			// Looks for the script entry keyed by that row id, then the first __doPostBack with
			// the action after it. Without Singleline, the entry and the postback must be on one
			// line.
			Match m = Regex.Match(browser.Page, "'" + row + "', new Array\\(.*?__doPostBack\\('([^']*)','" + Regex.Escape(action) + "'\\)");
			// Fails with the label and action when the row or the action is not on the page.
			Assert.True(m.Success, label + " " + action);
			return m.Groups[1].Value;
		}

		/// <summary>The name of the selection box of the address's row.</summary>
		static string Select(Browser browser, string ip)
		{
			// The checkbox must sit in the cell right before the cell holding the address.
			Match m = Regex.Match(browser.Page, "name=\"([^\"]*CheckBox_selectScope_\\d+)\" /></span></td><td><span>" + Regex.Escape(ip) + "</span>");
			Assert.True(m.Success, ip);
			return m.Groups[1].Value;
		}
	}
}
