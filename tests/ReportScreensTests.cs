/*
 * Drives the ISP admin's report and appliance pages through a Browser signed in by the shared
 * WebFixture, then checks each page's effect against the engine, the metabase store and the file
 * system. Forms are filled by finding their prefixed field names in the served HTML with Named and
 * Row. A test that starts a background task follows the redirect to the task status page and
 * reloads it with Status until the task stops running, then reads its outcome. The mass e-mail
 * tests start a local Smtp listener that records recipients and message text, and stop it in
 * finally.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using LanmeFen.DataBase;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// The ISP admin's reports and appliance screens, signed in behind the licence check: action log and task
	// status, export and import, e-mail templates, branding, usage reports, licence, restart, site data path
	// and mass e-mail.
	[Collection("Web")]
	public class ReportScreensTests
	{
		/// <summary>
		/// Shared through the "Web" collection, so each test gives its sites names of their own
		/// (al, xq, br, us, me, ...) to tell its rows apart in the shared lists.
		/// </summary>
		private WebFixture web;

		public ReportScreensTests(WebFixture web)
		{
			this.web = web;
		}

		/// <summary>The full name of the page's form field (input, select, radio group) with this own id.</summary>
		static string Named(Browser browser, string id)
		{
			// Matches the first name attribute that ends in "$" followed by the id. For example,
			// id "search" matches name="a$b$search" and returns "a$b$search". The assert fails
			// with the id as its message when the page has no such field.
			Match m = Regex.Match(browser.Page, "name=\"([^\"]*\\$" + Regex.Escape(id) + ")\"");
			Assert.True(m.Success, id);
			return m.Groups[1].Value;
		}

		/// <summary>Reloads a task status page until its task has ended.</summary>
		internal static Browser Status(Browser browser, string location)
		{
			// Gives up after 50 reloads 200 ms apart, about ten seconds, and returns the browser
			// either way; callers then assert on the status text, so a task still running fails
			// there.
			for (int i = 0; i < 50; i++)
			{
				browser.Get(location);
				if (!browser.Text.Contains("Status: Running"))
					break;
				Thread.Sleep(200);
			}
			return browser;
		}

		/// <summary>The export (or import) list searched for names holding this text, with the check box of each row found.</summary>
		static Browser Find(Browser isp, string page, string field, string text)
		{
			// The list is loaded before its search form is posted; both check boxes are posted as
			// on, and DoSearch is the button sent.
			isp.Get("ispadmin/exportimport/" + page);
			return isp.Post("ispadmin/exportimport/" + page, "sites$Search$FieldList", field, "sites$Search$SearchText", text,
				"sites$Search$ctl03", "on", "sites$Search$ctl04", "on", "sites$Search$DoSearch", "");
		}

		/// <summary>The check box of the list's row of this name.</summary>
		static string Row(Browser isp, string name)
		{
			// A row's element carries associated="name" immediately followed by its check box
			// input, whose name attribute is returned as the field to post "on" for.
			Match row = Regex.Match(isp.Page, "associated=\"" + Regex.Escape(name) + "\"><input[^>]*name=\"([^\"]*)\"");
			Assert.True(row.Success, name);
			return row.Groups[1].Value;
		}

		static string Day(DateTime day)
		{
			// Month and day are not padded, so a third month's second day ends in "-3-2"; this is
			// how the search redirect writes its StartTime and EndTime.
			return day.ToString("yyyy-M-d");
		}

		[Fact]
		public void TheActionLogListsSearchesByDateAndOpensAnEntryWithItsSteps()
		{
			web.AddSite("al1");
			web.AddSite("al2");
			Browser isp = web.Isp().Get("ispadmin/logs/actionlog_list.aspx");
			// Only entries whose link text is exactly AddSite count; at least the two sites just
			// added must be listed.
			MatchCollection ids = Regex.Matches(isp.Page, "actionlog_detail.aspx\\?actionID=(\\d+)\">AddSite<");
			Assert.True(ids.Count >= 2);
			isp.Get("ispadmin/logs/actionlog_detail.aspx?actionID=" + ids[0].Groups[1].Value);
			Assert.Contains("Task Details", isp.Text);
			Assert.Contains("User: admin", isp.Text);
			// The first listed AddSite entry is the later one, al2, so the list puts the newest
			// entry first.
			Assert.Contains("Info: AddSite al2.site.test", isp.Text);

			DateTime yesterday = DateTime.Now.AddDays(-1);
			isp.Get("ispadmin/logs/adsearch.aspx");
			// The search page has exactly six selects: month, day and year of the start, then of
			// the end, in that order.
			MatchCollection dates = Regex.Matches(isp.Page, "<select name=\"([^\"]*)\"");
			Assert.Equal(6, dates.Count);
			// Month, day, year as the selects take them; both ends of the range are set to
			// yesterday.
			string[] day = { yesterday.Month.ToString(), yesterday.Day.ToString(), yesterday.Year.ToString() };
			isp.Post("ispadmin/logs/adsearch.aspx", dates[0].Groups[1].Value, day[0], dates[1].Groups[1].Value, day[1],
				dates[2].Groups[1].Value, day[2], dates[3].Groups[1].Value, day[0], dates[4].Groups[1].Value, day[1],
				dates[5].Groups[1].Value, day[2], Named(isp, "search"), "Search");
			// The search answers with a redirect carrying the range; the sites were added today,
			// so a range of yesterday alone lists no AddSite.
			Assert.EndsWith("actionlog_list.aspx?StartTime=" + Day(yesterday) + "&EndTime=" + Day(yesterday), isp.Location);
			Assert.DoesNotContain(">AddSite<", isp.Get(isp.Location).Page);
			// the month's empty choice (0) stands for the current month
			isp.Get("ispadmin/logs/adsearch.aspx").Post("ispadmin/logs/adsearch.aspx", dates[0].Groups[1].Value, "0", dates[1].Groups[1].Value, day[1],
				dates[2].Groups[1].Value, day[2], dates[3].Groups[1].Value, day[0], dates[4].Groups[1].Value, day[1],
				dates[5].Groups[1].Value, day[2], Named(isp, "search"), "Search");
			// Only that a redirect to the list comes back is checked for the month 0 choice.
			Assert.Contains("actionlog_list.aspx?StartTime=", isp.Location);
			// Today's range does list the sites just added.
			isp.Get("ispadmin/logs/actionlog_list.aspx?StartTime=" + Day(DateTime.Now) + "&EndTime=" + Day(DateTime.Now));
			Assert.Contains(">AddSite<", isp.Page);
		}

		[Fact]
		public void TwoSitesAreExportedThroughTheTaskStatusPageAndOneIsImportedBackAfterItsRemoval()
		{
			web.AddSite("xq1");
			// the second has a short name (the export page sends it, its folder and export are named so) and a web site
			SiteInfo site = EngineFixture.Site("xq2.site.test", "WebHosting", "w3svc");
			site.Site.ShortName = "xq2s";
			site.Site.ContactEmail = "contact@xq2.site.test";
			// Added through the engine rather than web.AddSite so the short name, contact e-mail
			// and web site are set.
			web.Engine("admin", "minonex").AddSite(site, EngineFixture.Admin("xq2"));
			// The IIS metabase key of the site's web site, matched by its ServerComment; it is
			// checked to vanish on delete and return on import.
			string webSite = "/metabase/key[@name='W3SVC']/key[property[@name='ServerComment']/string='xq2.site.test']";
			// A fresh folder per run, so no site.xml left by an earlier run can satisfy the
			// File.Exists checks.
			string folder = Path.Combine(Path.GetTempPath(), "minonex-export-" + Guid.NewGuid().ToString("N"));
			Browser isp = web.Isp().Get("ispadmin/exportimport/settings.aspx");
			// Saves the export location, description, ConfigOnly backup type and AdminOnly user
			// option used by the export below.
			isp.Post("ispadmin/exportimport/settings.aspx", isp.Field("Location"), folder, isp.Field("Description"), "two sites",
				Named(isp, "BackupType"), "ConfigOnly", Named(isp, "UserOption"), "AdminOnly", isp.Button("Save"), "Save");
			Find(isp, "exportorglist.aspx", "name", "xq");
			// Rows are keyed by site name for xq1 but by short name for xq2.
			string first = Row(isp, "xq1.site.test"), second = Row(isp, "xq2s");
			isp.Post("ispadmin/exportimport/exportorglist.aspx", first, "on", second, "on", isp.Button("Export"), "Export");
			// The export answers with a redirect to the task status page rather than doing the
			// work in the request.
			Assert.Contains("logs/async_status.aspx", isp.Location);
			Status(isp, isp.Location);
			Assert.Contains("Task Status Description ExportSites Status: Completed Continue", isp.Text);
			// The Continue link leads back to the export list.
			Assert.Contains("href=\"/admin/ispadmin/exportimport/exportorglist.aspx\"", isp.Page);
			// Each exported site gets a folder of its own in the location, named by short name
			// where one is set.
			Assert.True(File.Exists(Path.Combine(folder, "xq1.site.test/site.xml")));
			Assert.True(File.Exists(Path.Combine(folder, "xq2s/site.xml")));

			// Deleting the site removes its web site node, so the import below has to recreate it.
			web.Engine("admin", "minonex").DeleteSite(new OUKey("xq2.site.test"), true);
			Assert.Null(web.Store("metabase").SelectSingleNode(webSite));
			Find(isp, "importorglist.aspx", "ouname", "xq");
			// The import list shows each export's site, description and folder, taken from the
			// settings saved above.
			Assert.Contains("xq1.site.test two sites " + folder, isp.Text);
			isp.Post("ispadmin/exportimport/importorglist.aspx", Row(isp, "xq2s"), "on", isp.Button("Import Organizations"), "Import Organizations");
			Status(isp, isp.Location);
			Assert.Contains("ImportSites Status: Completed", isp.Text);
			Assert.Equal("contact@xq2.site.test", web.Engine("admin", "minonex").GetSiteInfo(new OUKey("xq2.site.test")).Site.ContactEmail);
			// Find posts the same search field names on the sites list, which links the restored
			// site by its short name.
			Assert.Contains("overview.aspx?siteName=xq2s", Find(isp, "../sites/list.aspx", "name", "xq2").Page);
			Assert.NotNull(web.Store("metabase").SelectSingleNode(webSite));
			// Runs only when every assert above passed.
			Directory.Delete(folder, true);
		}

		[Fact]
		public void AnExportWithoutALocationFailsAndTheTaskStatusPageSaysSo()
		{
			web.AddSite("xq3");
			// The settings page still loads with an extra query string.
			Assert.Equal(200, web.Isp().Get("ispadmin/exportimport/settings.aspx?x=1").Status);
			Browser isp = web.Isp().Get("ispadmin/exportimport/settings.aspx");
			// An empty Location is accepted on save; the failure only shows when the export task
			// runs.
			isp.Post("ispadmin/exportimport/settings.aspx", isp.Field("Location"), "", isp.Button("Save"), "Save");
			Find(isp, "exportorglist.aspx", "name", "xq3");
			isp.Post("ispadmin/exportimport/exportorglist.aspx", Row(isp, "xq3.site.test"), "on", isp.Button("Export"), "Export");
			Status(isp, isp.Location);
			Assert.Contains("ExportSites Status: Failed", isp.Text);
			// The failed task's status page links to its action log entry, which holds the error.
			Match task = Regex.Match(isp.Page, "actionlog_detail.aspx\\?actionID=(\\d+)");
			isp.Get("ispadmin/logs/actionlog_detail.aspx?actionID=" + task.Groups[1].Value);
			Assert.Contains("Error: ExportSites", isp.Text);
			Assert.Contains("Error details A required value is empty.", isp.Text);
		}

		[Fact]
		public void AnEmailTemplateIsEditedAndReadBackAndAnEmptySubjectIsRefused()
		{
			Browser isp = web.Isp().Get("ispadmin/email_templates/list_templates.aspx");
			// The first template listed is edited.
			string id = Regex.Match(isp.Page, "edit_template.aspx\\?templateid=(\\d+)").Groups[1].Value;
			isp.Get("ispadmin/email_templates/edit_template.aspx?templateid=" + id);
			// Kept so the refused post's page can be put back and the form posted again from its
			// original state.
			string page = isp.Page;
			isp.Post("ispadmin/email_templates/edit_template.aspx", isp.Field("fromAddress"), "sales@isp.test", isp.Field("subject"), "",
				isp.Field("data"), "Empty", isp.Button("Add"), "Add");
			// No redirect means the empty subject was refused and the same page came back.
			Assert.Null(isp.Location);
			isp.Page = page;
			isp.Post("ispadmin/email_templates/edit_template.aspx", isp.Field("fromAddress"), "sales@isp.test", isp.Field("subject"), "Welcome $Login",
				isp.Field("data"), "Hello $Login", isp.Button("Add"), "Add");
			// A valid save redirects to the template list.
			Assert.EndsWith("list_templates.aspx", isp.Location);
			isp.Get("ispadmin/email_templates/edit_template.aspx?templateid=" + id);
			Assert.Contains("value=\"sales@isp.test\"", isp.Page);
			Assert.Contains("value=\"Welcome $Login\"", isp.Page);
			SearchObject search = new SearchObject();
			search.AddComparison("EmailTemplateID", id);
			// The stored body is trimmed before comparing, so whitespace the save adds around it
			// does not matter.
			EmailTemplateData stored = web.Engine("admin", "minonex").GetEmailTemplates(search).entries[0];
			Assert.Equal("Hello $Login", stored.Data.Trim());
		}

		[Fact]
		public void ALogoAndABannerAreUploadedShownToTheSitesAndResetAndAWrongFileIsRefused()
		{
			web.AddSite("br1");
			Browser isp = web.Isp().Get("ispadmin/branding/Branding.aspx");
			// Each upload is three strings: form field, file name, file content. The CSS slot is
			// given a .txt file on purpose.
			string result = isp.Upload("ispadmin/branding/Branding.aspx", "Update", new string[] {
				"Organization_Logo", "logo.gif", "GIF89a logo of the sites", "Organization_Banner", "banner.jpg", "GIF89a banner of the sites",
				"Organization_Css", "site.txt", "body { }" }).Text;
			Assert.Contains("The file logo.gif was uploaded successfully.", result);
			Assert.Contains("The file banner.jpg was uploaded successfully.", result);
			// The .txt file is refused with the list of supported types, and this does not stop
			// the two images from being saved.
			Assert.Matches("site\\.txt[^.]*\\. Supported file types: \\.css", result);

			// A site administrator of br1 sees the ISP's branding on the banner page.
			Browser site = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-br1&password=pw").Get("common/BannerPage.aspx");
			MatchCollection images = Regex.Matches(site.Page, "<img src=\"/admin/([^\"]*)\"");
			Assert.Equal(2, images.Count);
			// The two img sources are fetched and must return exactly the uploaded contents, logo
			// first and banner second.
			Assert.Equal("GIF89a logo of the sites", site.Get(images[0].Groups[1].Value).Page);
			Assert.Equal("GIF89a banner of the sites", site.Get(images[1].Groups[1].Value).Page);
			// the ISP downloads what it uploaded; a type with nothing uploaded downloads nothing, without an error
			Assert.Equal("GIF89a logo of the sites", isp.Get("ispadmin/branding/Branding.aspx?download=organization_logo").Page);
			Assert.Equal(200, isp.Get("ispadmin/branding/Branding.aspx?download=reseller_css").Status);
			Assert.Contains("Reseller", isp.Text);

			isp.Get("ispadmin/branding/Branding.aspx");
			// Takes the postback target of the eighth Use Default link; the asserts below check
			// that it clears the organization logo and leaves the banner.
			Match reset = Regex.Matches(isp.Page, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\"[^>]*>Use Default</a>")[7];
			// Puts that target in the hidden __EVENTTARGET field, so the next Post raises the
			// link's postback as the page's __doPostBack script would.
			isp.Page = isp.Page.Replace("name=\"__EVENTTARGET\" id=\"__EVENTTARGET\" value=\"\"", "name=\"__EVENTTARGET\" id=\"__EVENTTARGET\" value=\"" + reset.Groups[1].Value + "\"");
			isp.Post("ispadmin/branding/Branding.aspx");
			Assert.Contains("Defaults restored successfully!", isp.Text);
			Assert.Equal("", web.Engine("adm-br1", "pw").ReadBrandingConfig("OrganizationLogo")["value"]);
			Assert.Equal("banner.jpg", web.Engine("adm-br1", "pw").ReadBrandingConfig("OrganizationBanner")["value"]);
		}

		[Fact]
		public void LicenceIsNoneAndAnUpdateIsRefused()
		{
			Browser isp = web.Isp().Get("ispadmin/appliance/view_license.aspx");
			Assert.Contains("The license information is unavailable", isp.Text);
			isp.Get("ispadmin/appliance/update_license.aspx");
			// Any key is refused by the license server, and the engine call below throws for the
			// same missing license.
			isp.Post("ispadmin/appliance/update_license.aspx", isp.Field("license"), "MINONEX-LICENSE-KEY", isp.Button("Save"), "Save");
			Assert.Contains("Failed to update the license.", isp.Text);
			Assert.Contains("the license server refuses every license", isp.Text);
			Assert.Throws<SDPException>(delegate { web.Engine("admin", "minonex").GetLicenseInformation(); });
		}

		// The restart asks the server's system to reboot (WMI's Win32_OperatingSystem), a step of the action log.
		[Fact]
		public void TheServerIsRestarted()
		{
			Browser isp = web.Isp().Get("ispadmin/appliance/restart_server.aspx");
			isp.Post("ispadmin/appliance/restart_server.aspx", Named(isp, "yes"), "Yes");
			Assert.Contains("The server is being restarted.", isp.Text);
			SearchObject search = new SearchObject();
			search.AddComparison(new Comparison("Description", "RebootSystemServer"));
			ActionLogList log = web.Engine("admin", "minonex").GetActionLogList(search);
			Assert.Equal(1, log.entries[log.entries.Length - 1].LogLevel);
		}

		// The network settings: the server's address and mask, and the gateway and DNS servers of the network
		// adapter that holds the address (WMI's Win32_NetworkAdapterConfiguration).
		[Fact]
		public void TheNetworkSettingsShowTheAdapterOfTheServersAddress()
		{
			Browser isp = web.Isp().Get("ispadmin/appliance/network_settings.aspx");
			Assert.Equal(200, isp.Status);
			// The secondary DNS may be absent, so its address is optional in the pattern.
			Assert.Matches("Default Gateway: [0-9.]+ Primary DNS: [0-9.]+ Secondary DNS: ([0-9.]+ )?IP address: 127.0.0.1 Subnet Mask: 255.0.0.0", isp.Text);
		}

		[Fact]
		public void TheApplianceResourcesShowTheServersQuotas()
		{
			Browser isp = web.Isp().Get("ispadmin/appliance/resources/overview.aspx");
			// The overview shows the disk quota's value; the edit page shows Unlimited as a choice
			// next to it.
			Assert.Contains("Disk space [ MB ] 100000", isp.Text);
			Assert.Contains("Web sites Unlimited", isp.Text);
			isp.Get("ispadmin/appliance/resources/edit.aspx");
			Assert.Contains("Disk space [ MB ] Unlimited 100000", isp.Text);
		}

		// The site data path is changed to a folder of an NTFS drive of the server (WMI's Win32_LogicalDisk);
		// a drive the server lacks is refused.
		[Fact]
		public void TheSiteDataPathIsShownAndAnEditIsRefusedOffAnNtfsDrive()
		{
			Browser isp = web.Isp().Get("ispadmin/appliance/sitedatapath.aspx");
			// The path is read up to the first whitespace and compared after each change.
			string path = Regex.Match(isp.Text, "Site Data Path: (\\S+)").Groups[1].Value;
			Assert.EndsWith("sitedata/", path);
			isp.Get("ispadmin/appliance/edit_sitedatapath.aspx");
			// D: is refused as not an NTFS drive, and the shown path stays as it was.
			isp.Post("ispadmin/appliance/edit_sitedatapath.aspx", isp.Field("sitedatapath"), "D:\\sitedata", isp.Button("Save"), "Save");
			Assert.Contains("The drive of the site data path is not an NTFS drive.", isp.Text);
			Assert.Contains("Site Data Path: " + path, isp.Get("ispadmin/appliance/sitedatapath.aspx").Text);

			try
			{
				isp.Get("ispadmin/appliance/edit_sitedatapath.aspx");
				// A path on C: is accepted and shown back.
				isp.Post("ispadmin/appliance/edit_sitedatapath.aspx", isp.Field("sitedatapath"), "C:\\sitedata-wmi", isp.Button("Save"), "Save");
				Assert.Contains("Site Data Path: C:\\sitedata-wmi", isp.Get("ispadmin/appliance/sitedatapath.aspx").Text);
				// (the web host, without Mono's path mapping, made the folder under that name in its own folder)
				Directory.Delete(Path.Combine(ProgramTests.Root, "C:\\sitedata-wmi"));
			}
			finally
			{
				// the seeded path back (the seed run again), where the sites of the tests after this one are made
				ProgramTests.Run("RemotingHost", "--seed");
			}
		}

		[Fact]
		public void TheUsageCsvReportsListTheSitesAndResellersAndMeteringRunsAsATask()
		{
			web.AddSite("us1");
			web.AddSite("us2");
			CreateResellerInfo reseller = new CreateResellerInfo();
			reseller.Reseller = new ResellerData();
			reseller.Reseller.Name = "usreseller";
			UserData admin = new UserData();
			admin.UserName = "us-reseller";
			admin.Password = "pw";
			// A reseller is added so that the resellers report has a row of its own.
			web.Engine("admin", "minonex").AddReseller(reseller, admin);
			Browser isp = web.Isp().Get("ispadmin/usage/csv_report.aspx");
			Assert.Contains("csv_organizations.aspx", isp.Page);
			string sites = isp.Get("ispadmin/usage/csv_organizations.aspx").Page;
			// The sites CSV starts with this exact header line.
			Assert.StartsWith("Name,Domain,Service,Service Component,Resource,Units,Limit,Available,Allocated,Usage", sites);
			Assert.Contains(",us1.site.test,", sites);
			Assert.Contains(",us2.site.test,", sites);
			string resellers = isp.Get("ispadmin/usage/csv_resellers.aspx").Page;
			Assert.Contains("Sub-allocated", resellers);
			Assert.Contains(",usreseller,", resellers);
			// The resellers CSV lists resellers only, not sites.
			Assert.DoesNotContain("us1.site.test", resellers);
			isp.Get("ispadmin/usage/organization.aspx");
			// The first site's usage detail reports no services.
			Match detail = Regex.Match(isp.Page, "href=\"(org_overview.aspx\\?roleid=\\d+)\"");
			Assert.Contains("Services: 0", isp.Get("ispadmin/usage/" + detail.Groups[1].Value).Text);
			// The overview's domain count must equal the engine's total number of sites.
			int sitesCount = web.Engine("admin", "minonex").GetSiteInfoList(new SearchObject(), false).totalCount;
			Assert.Contains("Domains: " + sitesCount, isp.Get("ispadmin/usage/overview.aspx").Text);
			Assert.Contains("reseller_overview.aspx?roleid=", isp.Get("ispadmin/usage/reseller.aspx").Page);

			// Starting metering redirects to a task status page for CollectUsage.
			isp.Get("ispadmin/usage/start_metering.aspx");
			Status(isp, isp.Location);
			Assert.Contains("CollectUsage Status: Completed", isp.Text);
		}

		/// <summary>An SMTP server on this machine's port 25 that keeps the recipients of what it is sent.</summary>
		class Smtp
		{
			/// <summary>
			/// A fixed loopback port, so only one Smtp can be listening at once; each test stops
			/// its instance in finally.
			/// </summary>
			private TcpListener listener = new TcpListener(IPAddress.Loopback, 25);
			/// <summary>
			/// Synchronized because the server thread adds to these lists while the test thread
			/// reads them.
			/// </summary>
			public ArrayList Recipients = ArrayList.Synchronized(new ArrayList());
			public ArrayList Messages = ArrayList.Synchronized(new ArrayList());

			public Smtp()
			{
				listener.Start();
				Thread thread = new Thread(Serve);
				// A background thread does not keep the test process alive.
				thread.IsBackground = true;
				thread.Start();
			}

			void Serve()
			{
				// Stop closes the listener, which makes AcceptTcpClient throw; the empty catch
				// lets the thread end quietly.
				try
				{
					while (true)
					{
						// Clients are served one at a time, each until QUIT or the end of its
						// stream.
						using (TcpClient client = listener.AcceptTcpClient())
						{
							NetworkStream stream = client.GetStream();
							StreamReader reader = new StreamReader(stream);
							StreamWriter writer = new StreamWriter(stream);
							// SMTP lines end in CRLF, and AutoFlush sends each reply as soon as it
							// is written.
							writer.NewLine = "\r\n";
							writer.AutoFlush = true;
							writer.WriteLine("220 localhost");
							string line;
							while ((line = reader.ReadLine()) != null)
							{
								// The upper-cased copy is only for matching the verb; the address
								// is cut from the original line, so "RCPT TO:<a@x>" is kept as
								// "a@x".
								string verb = line.ToUpper();
								if (verb.StartsWith("RCPT TO:"))
									Recipients.Add(line.Substring(8).Trim().Trim('<', '>'));
								// An RCPT line falls through to the final else, so it is answered
								// with 250 like any other verb.
								if (verb == "DATA")
								{
									writer.WriteLine("354 go on");
									StringBuilder message = new StringBuilder();
									// The message is every line up to the lone "." that ends it,
									// joined with "\n".
									while ((line = reader.ReadLine()) != null && line != ".")
										message.Append(line).Append("\n");
									Messages.Add(message.ToString());
									writer.WriteLine("250 kept");
								}
								else if (verb == "QUIT")
								{
									writer.WriteLine("221 bye");
									break;
								}
								else
									writer.WriteLine("250 ok");
							}
						}
					}
				}
				catch (Exception)
				{
				}
			}

			public void Stop()
			{
				listener.Stop();
			}
		}

		[Fact]
		public void MassEmailIsSentToTheChosenSitesThroughTheMailServerAndNeedsARecipient()
		{
			web.AddSite("me1");
			web.AddSite("me2");
			Browser isp = web.Isp().Get("ispadmin/appliance/massemail_notifn.aspx");
			string page = isp.Page;
			// The name of the multi-select of recipients; a post with none chosen is refused.
			string users = Named(isp, "EmailUsers");
			isp.Post("ispadmin/appliance/massemail_notifn.aspx", isp.Field("fromAddress"), "admin@isp.test", isp.Field("subject"), "Maintenance",
				isp.Field("data"), "Tonight", Named(isp, "send"), "Send");
			Assert.Contains("Select atleast one email address", isp.Text);

			Smtp smtp = new Smtp();
			try
			{
				// Restores the page from before the refused post, so its form is posted again.
				isp.Page = page;
				ArrayList form = new ArrayList();
				foreach (string site in new string[] { "me1", "me2" })
				{
					form.Add(users);
					// Each chosen option is posted as the select's name with the option's value,
					// once per site, as a browser posts a multi-select.
					form.Add(Regex.Match(page, "<option value=\"(\\d+)\">contact@" + site + "\\.site\\.test\\[").Groups[1].Value);
				}
				form.AddRange(new string[] { isp.Field("fromAddress"), "admin@isp.test", isp.Field("subject"), "Maintenance",
					isp.Field("data"), "Tonight", Named(isp, "send"), "Send" });
				isp.Post("ispadmin/appliance/massemail_notifn.aspx", (string[]) form.ToArray(typeof(string)));
				Assert.EndsWith("massemail_notifn.aspx", isp.Location);
				// The recipients must arrive in the order the options were posted.
				Assert.Equal(new string[] { "contact@me1.site.test", "contact@me2.site.test" }, (string[]) smtp.Recipients.ToArray(typeof(string)));
				Assert.Contains("Subject: Maintenance", (string) smtp.Messages[0]);
			}
			finally
			{
				smtp.Stop();
			}
		}

		/// <summary>A site whose administrator "adm-name" (password "pw") has an e-mail address, with two users who have one too.</summary>
		void SiteWithUsers(string name)
		{
			// The site is added by the ISP admin; its administrator gets an e-mail address so it
			// is offered as a mass e-mail recipient.
			SiteInfo site = new SiteInfo();
			site.Site = new SiteData();
			site.Site.Name = name + ".site.test";
			UserData siteAdmin = new UserData();
			siteAdmin.UserName = "adm-" + name;
			siteAdmin.Password = "pw";
			siteAdmin.Email = "adm@" + name + ".site.test";
			siteAdmin.Enabled = true;
			web.Engine("admin", "minonex").AddSite(site, siteAdmin);
			foreach (string user in new string[] { "ann", "bob" })
			{
				UserInfo info = new UserInfo();
				info.User = new UserData();
				info.User.UserName = name + "-" + user;
				info.User.FullName = user;
				info.User.Password = "pw";
				info.User.Email = user + "@" + name + ".site.test";
				// Each user is added through the site administrator's own connection, so these
				// tasks are logged under that administrator.
				web.Engine("adm-" + name, "pw").AddUser(info);
			}
		}

		[Fact]
		public void TheSiteAdminsActionLogShowsItsOwnTasksOnlyAndOpensOne()
		{
			SiteWithUsers("sal");
			Browser site = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-sal&password=pw").Get("siteadmin/logs/actionlog_list.aspx");
			MatchCollection tasks = Regex.Matches(site.Page, "actionlog_detail.aspx\\?actionID=(\\d+)\">AddUser<");
			// Only the two AddUser tasks of its own users are listed; the site's AddSite, done by
			// the ISP admin, is not.
			Assert.Equal(2, tasks.Count);
			Assert.DoesNotContain(">AddSite<", site.Page);
			// The second of the two entries is opened; it names the site administrator as its
			// user.
			site.Get("siteadmin/logs/actionlog_detail.aspx?actionID=" + tasks[1].Groups[1].Value);
			Assert.Contains("Task Details", site.Text);
			Assert.Contains("User: adm-sal", site.Text);
		}

		[Fact]
		public void TheSiteAdminMailsItsChosenUsersThroughTheMailServer()
		{
			SiteWithUsers("sme");
			// a user without an e-mail address is not offered: the administrator, ann and bob are
			UserInfo noMail = new UserInfo();
			noMail.User = new UserData();
			noMail.User.UserName = "sme-cid";
			noMail.User.Password = "pw";
			web.Engine("adm-sme", "pw").AddUser(noMail);
			Browser site = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-sme&password=pw").Get("siteadmin/email_templates/mass_email_notifn.aspx");
			string users = Named(site, "EmailUsers");
			Assert.Equal(3, Regex.Matches(site.Page, "<option value=\"\\d+\">").Count);
			Smtp smtp = new Smtp();
			try
			{
				// Only ann and bob are chosen, so the administrator's own address must not be
				// among the recipients.
				site.Post("siteadmin/email_templates/mass_email_notifn.aspx", users, Regex.Match(site.Page, "<option value=\"(\\d+)\">ann@").Groups[1].Value,
					users, Regex.Match(site.Page, "<option value=\"(\\d+)\">bob@").Groups[1].Value, site.Field("fromAddress"), "adm@sme.site.test",
					site.Field("subject"), "Backup", site.Field("data"), "Sunday", Named(site, "send"), "Send");
				Assert.EndsWith("mass_email_notifn.aspx", site.Location);
				Assert.Equal(new string[] { "ann@sme.site.test", "bob@sme.site.test" }, (string[]) smtp.Recipients.ToArray(typeof(string)));
			}
			finally
			{
				smtp.Stop();
			}
		}

		// the appliance's service components: this server's components of the services it runs, with their versions
		[Fact]
		public void TheServiceComponentsPageListsThisServersComponents()
		{
			string page = web.Isp().Get("ispadmin/appliance/service_components.aspx").Text;
			Assert.Contains("Web Server 2.0.0", page);
			Assert.Contains("ODBC Data Sources 2.0.0", page);
		}

		[Fact]
		public void TheSystemTimePageShowsTheServersClock()
		{
			// The date is formed from UTC in the invariant culture, as the page is expected to
			// show it.
			Assert.Contains("System Time: " + DateTime.UtcNow.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture),
				web.Isp().Get("ispadmin/appliance/system_time.aspx").Text);
		}
	}
}
