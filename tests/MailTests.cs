using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.PEConnection;
using Minonex.ResourceManager;
using Minonex.Services.mail;
using Minonex.Services.mail.Backend;
using MailVirtualServiceComponent = Minonex.Services.mail.Backend.MailVirtualServiceComponent;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// The mail back end's own rules, before the mail server is reached.
	public class MailTests
	{
		[Fact]
		public void UserAliasNamesAreCheckedForTheirCharacters()
		{
			string error;
			Assert.False(MailGeneraicValidator.UserAliasNameValidate("-ann", out error));
			Assert.Equal("Invalid character '-' at the begining", error);
			Assert.False(MailGeneraicValidator.UserAliasNameValidate("ann smith", out error));
			Assert.Equal("Input contains invalid characters", error);
			Assert.True(MailGeneraicValidator.UserAliasNameValidate("ann.smith_1", out error));
			Assert.Equal("", error);
		}

		// A spam filter must be a domain, an e-mail address or an IP address; anything else is refused
		// before the mail server is called (the plug-in is taken without its constructor, which reaches
		// the mail server).
		[Fact]
		public void ASpamFilterThatIsNoDomainAddressOrIPIsRefused()
		{
			MailVirtualServiceComponent mail = (MailVirtualServiceComponent)
				FormatterServices.GetUninitializedObject(typeof(MailVirtualServiceComponent));
			CatchAllMailException refused = Assert.Throws<CatchAllMailException>(() => mail.AddSpamFilter("no such filter!"));
			Assert.Equal(new string[] { "EAddSpamFilter", "Invalid spam filter address specified" }, refused.ExcDetails.Args);
		}
	}
}

namespace Minonex.Tests
{
	// The engine stand-in and the remoting host as a managed server runs them for the mail back end, over a
	// registry of their own seeded by the host's --seed (the mail add-on's key is not in it): the engine with
	// a copy of the catalogue that names mail's server, site and user classes (the default one leaves them out).
	public class MailHostFixture : CatalogueHostFixture
	{
		protected override void Name(XmlDocument catalogue)
		{
			XmlElement component = (XmlElement) catalogue.SelectSingleNode("/engine/service[@name='mail']/component[@name='mail']");
			component.SetAttribute("instance", "Minonex.Services.mail.Backend.MailServiceComponentInstance");
			component.SetAttribute("vsc", "Minonex.Services.mail.Backend.MailVirtualServiceComponent");
			component.SetAttribute("vscu", "Minonex.Services.mail.Backend.MailVirtualServiceComponentUser");
		}
	}

	// The mail back end run by the engine stand-in: its plug-ins reach the mail server (in-process, as on an
	// appliance), which fails without the mail add-on's registry key.
	public class MailEngineTests : IClassFixture<MailHostFixture>
	{
		private MailHostFixture host;

		public MailEngineTests(MailHostFixture host)
		{
			this.host = host;
		}

		static ExceptionDetails Cause(SDPException e)
		{
			ExceptionDetails details = e.ExcDetails;
			while (details.suberrors.Count > 0)
				details = (ExceptionDetails) details.suberrors[0];
			return details;
		}

		// Enabling mail on a site provisions its mail plug-in, which reaches the mail server when it is
		// made: that fails, the step is in the action log and the engine undoes the site.
		[Fact]
		public void EnablingMailOnASiteFailsAtTheMailServerAndTheSiteIsUndone()
		{
			ProvEngineConn admin = host.Admin();
			SDPException failed = Assert.Throws<SDPException>(() => admin.AddSite(EngineFixture.Site("m1.mail.test", "mail", "mail"), EngineFixture.Admin("m1")));
			Assert.Equal("Mail addon is not installed OR is found to be corrupt", Cause(failed).Format);

			ActionLogEntryData step = EngineFixture.Step(admin, "Load Minonex.Services.mail.Backend.MailVirtualServiceComponent");
			Assert.Contains("Mail addon is not installed OR is found to be corrupt", step.Exception);
			Assert.Throws<SDPException>(() => admin.GetSiteInfo(new OUKey("m1.mail.test")));
		}

		// The server's mail component is started through its instance plug-in, which runs the mail server's
		// EStartMailServer script: the mail server fails first.
		[Fact]
		public void StartingTheServersMailFailsAtTheMailServer()
		{
			ProvEngineConn admin = host.Admin();
			ServiceKey key = new ServiceKey();
			key.Name = "mail";
			ServiceComponentKey mail = admin.GetServiceInfo(key).ServiceComponents[0].ServiceComponentID;
			ResourceData server = EngineFixture.Server(admin, "mail");
			SDPException failed = Assert.Throws<SDPException>(() => admin.StartServiceComponentInstance(server, mail));
			Assert.Equal("Mail addon is not installed OR is found to be corrupt", Cause(failed).Format);
		}
	}

	// The mail server on a machine where a mail vendor's add-on is recorded in the registry (its key written
	// here as Mono keeps the registry, in files) but none of its API scripts is installed.
	public class MailServerTests : IDisposable
	{
		private string m_Dir = Path.Combine(Path.GetTempPath(), "minonex-mailserver-" + Guid.NewGuid().ToString("N"));
		private Process m_Host;
		private string m_Url;

		public MailServerTests()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint) probe.LocalEndpoint).Port;
			probe.Stop();
			Start("--seed", port).WaitForExit();
			// the product installed in a folder of the test's own, holding a script outside mailapi
			string product = Path.Combine(m_Dir, "LocalMachine/software/minonex/webppliance/values.xml");
			File.WriteAllText(product, Regex.Replace(File.ReadAllText(product), "(name=\"InstallPath\"\ntype=\"string\">)[^<]*", "${1}" + m_Dir + "/wvh/"));
			Directory.CreateDirectory(Path.Combine(m_Dir, "wvh"));
			File.WriteAllText(Path.Combine(m_Dir, "wvh/x.pl"), "");
			string key = Path.Combine(m_Dir, "LocalMachine/software/minonex/webppliance/mailaddon");
			Directory.CreateDirectory(key);
			string values = "<values>\n";
			foreach (string name in new string[] { "VendorName", "MailServerName", "MailServerVersion", "MailAPIExtension", "MailAPIInterpreter", "MailAPIInterpreterParams" })
				values += "<value name=\"" + name + "\"\ntype=\"string\">" + (name == "MailAPIExtension" ? "pl" : name == "MailAPIInterpreter" ? "perl" : "") + "</value>\n";
			File.WriteAllText(Path.Combine(key, "values.xml"), values + "</values>\n");
			m_Host = Start("", port);
			m_Host.StandardOutput.ReadLine();
			m_Url = "tcp://localhost:" + port + "/mail";
		}

		private Process Start(string args, int port)
		{
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(ProgramTests.Root, "programs/RemotingHost/bin/Debug/net48/RemotingHost.exe") + "\" " + args);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.EnvironmentVariables["MONO_REGISTRY_PATH"] = m_Dir;
			info.EnvironmentVariables["MINONEX_REMOTING_PORT"] = port.ToString();
			return Process.Start(info);
		}

		// The scripts' arguments follow the current API unless the add-on marks it 3.x-compliant; an API
		// is run from the mailapi folder below the install path, and one that is not there is reported
		// as not implemented by the vendor, as is a name that leads out of that folder to a script there.
		[Fact]
		public void AnApiWhoseScriptIsMissingIsNotImplementedByTheVendor()
		{
			mailRemotingInterface mail = (mailRemotingInterface) Activator.GetObject(typeof(mailRemotingInterface), m_Url);
			Assert.False(mail.NeedBackwardCompatibility());
			string stdout;
			Exception missing = Assert.ThrowsAny<Exception>(() => mail.InvokeMailAPI("EGetDomainAliasList", new string[] { "m.test" }, out stdout));
			Assert.EndsWith("mailapi\\EGetDomainAliasList.pl is not implemented by the mail vendor", missing.Message);
			Exception outside = Assert.ThrowsAny<Exception>(() => mail.InvokeMailAPI("../../x", new string[0], out stdout));
			Assert.Equal(m_Dir + "/wvh/\\mailapi\\../../x.pl is not implemented by the mail vendor", outside.Message);
		}

		public void Dispose()
		{
			if (!m_Host.HasExited)
				m_Host.Kill();
			m_Host.WaitForExit();
			Directory.Delete(m_Dir, true);
		}
	}
}

namespace Minonex.Tests
{
	// The mail pages, from sign-in, on a site with mail and a user with mail. The default catalogue names no
	// site or user class for mail (they reach the mail server, which fails here, when they are made), so each
	// page's call to the back end stops at the engine: it has no mail plug-in for the site or the user.
	[Collection("Web")]
	public class MailPagesTests
	{
		private const string Missing = "The plug-in for mail is not installed";
		private WebFixture web;

		public MailPagesTests(WebFixture web)
		{
			this.web = web;
		}

		// A site "name.mail.test" with mail, its administrator adm-name and its user name-ann with mail
		// (password pw); vscid and vscuid: the keys of the site's and the user's mail.
		void MailSite(string name, out int vscid, out int vscuid)
		{
			SiteInfo site = EngineFixture.Site(name + ".mail.test", "mail", "mail");
			web.Engine("admin", "minonex").AddSite(site, EngineFixture.Admin(name));
			vscid = web.Engine("admin", "minonex").GetSiteInfo(new OUKey(site.Site.Name)).Services[0].VirtualServiceComponents[0].VirtualServiceComponentID.ID;

			UserInfo user = new UserInfo();
			user.User = new UserData();
			user.User.UserName = name + "-ann";
			user.User.FullName = "Ann";
			user.User.Password = "pw";
			user.User.Enabled = true;
			VirtualServiceUserInfo userMail = new VirtualServiceUserInfo();
			userMail.Name = "mail";
			VirtualServiceComponentUserData userComponent = new VirtualServiceComponentUserData();
			userComponent.ComponentName = "mail";
			userMail.Components = new VirtualServiceComponentUserData[] { userComponent };
			user.Services = new VirtualServiceUserInfo[] { userMail };
			IProvEngineConn admin = web.Engine("adm-" + name, "pw");
			admin.AddUser(user);
			vscuid = admin.GetUserInfo(new UserKey(name + "-ann")).Services[0].Components[0].VirtualServiceComponentUserID.ID;
		}

		static void Refused(Browser browser, string message)
		{
			Assert.Equal(500, browser.Status);
			Assert.Contains(message, browser.Text);
		}

		// The site administrator's mail pages: the mail overview, the domain aliases, distribution lists,
		// mailing lists (and a list's members) and spam filters; a site without mail is told so.
		[Fact]
		public void TheSitesMailPagesAskTheEngineForTheSitesMailPlugin()
		{
			int vscid, vscuid;
			MailSite("mp1", out vscid, out vscuid);
			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-mp1&password=pw");
			// the site's services list: mail's overview action, then the mail plug-in's overview page
			admin.Get("siteadmin/services/list.aspx");
			string target = Regex.Match(admin.Page, "__doPostBack\\('([^']*)','overview'\\)").Groups[1].Value;
			admin.Page = admin.Page.Replace("name=\"__EVENTTARGET\"", "").Replace("name=\"__EVENTARGUMENT\"", "");
			admin.Post("siteadmin/services/list.aspx", "__EVENTTARGET", target, "__EVENTARGUMENT", "overview");
			Assert.EndsWith("service_overview.aspx", admin.Location);
			Match link = Regex.Match(admin.Get("siteadmin/services/service_overview.aspx").Page, "href=\"/admin/(siteadmin/services/mail/Overview.aspx\\?[^\"]*)\"");
			Assert.True(link.Success);
			Refused(admin.Get(HttpUtility.HtmlDecode(link.Groups[1].Value)), Missing);
			foreach (string page in new string[] { "ListDomainAliases", "ListDistributionLists", "ListMailingLists", "ListSpamFilters" })
				Refused(admin.Get("siteadmin/services/mail/" + page + ".aspx?vscid=" + vscid), Missing);
			Refused(admin.Get("siteadmin/services/mail/ListMailingListMembers.aspx?vscid=" + vscid + "&selectedMailingList=staff"), Missing);

			web.AddSite("mp1none");
			Browser none = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-mp1none&password=pw");
			Refused(none.Get("siteadmin/services/mail/Overview.aspx"), "The service is currently disabled");
		}

		// The ISP's add-site wizard with mail: mail's options step (the plug-in's options form, with its
		// defaults) sets the site's mail features, which the engine keeps as the site's mail config.
		[Fact]
		public void TheIspEnablesMailOnASiteThroughTheWizardWithItsFeatures()
		{
			const string ADD_ORG = "ispadmin/sites/add_org.aspx";
			ServiceKey key = new ServiceKey();
			key.Name = "mail";
			int mail = web.Engine("admin", "minonex").GetServiceInfo(key).ServiceID.ID;
			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=admin&password=minonex").Get(ADD_ORG);
			SiteWizardTests.Next(admin, ADD_ORG, "displayname", "Site mw1", "name", "mw1.mail.test", "shortname", "mw1", "contact_email", "c@mw1.mail.test");
			SiteWizardTests.Next(admin, ADD_ORG, "adminname", "Ann Admin", "username", "adm-mw1", "password", "pw1", "confirm", "pw1", "adminemail", "ann@mw1.mail.test");
			SiteWizardTests.Next(admin, ADD_ORG, "serviceID" + mail, "on");
			Assert.Contains("Mail Features", admin.Text);
			Assert.Contains("Enable distribution lists", admin.Text);
			SiteWizardTests.Next(admin, ADD_ORG, Regex.Escape(Regex.Match(admin.Page, "name=\"Wizard\\$WizardPage\\$([^\"]*EnableMailingLists)\"").Groups[1].Value), "on");
			Assert.Contains("Summary", admin.Text);
			SiteWizardTests.Step(admin, ADD_ORG, "Finish");
			Assert.Contains("logs/async_status.aspx?QueueID=", admin.Location);

			IProvEngineConn isp = web.Engine("admin", "minonex");
			string queue = HttpUtility.ParseQueryString(new Uri(new Uri(web.Base), admin.Location).Query)["QueueID"];
			for (int i = 0; i < 100 && !isp.CheckCompletion(queue); i++)
				System.Threading.Thread.Sleep(100);
			EDictionary config = isp.GetSiteInfo(new OUKey("mw1.mail.test")).Services[0].VirtualServiceComponents[0].config;
			Assert.Equal(true, config["EnableMailingLists"]);
			Assert.Equal(false, config["EnableDomainAliases"]);
			Assert.Equal(true, config["EnableDistributionLists"]);
		}

		// The site administrator gives a user mail through the add-user wizard: mail's options step offers only
		// the features the site's mail has (here no forwards), what is ticked is the user's mail config, and the
		// user's home lists the mail pages that config allows.
		[Fact]
		public void ASiteAdminEnablesMailOnAUserWithTheSitesFeaturesOnly()
		{
			SiteInfo site = EngineFixture.Site("mu1.mail.test", "mail", "mail");
			EDictionary features = site.Services[0].VirtualServiceComponents[0].config = new EDictionary();
			features["EnableWebAccess"] = true;
			features["EnableForwards"] = false;
			features["EnableAutoresponders"] = true;
			web.Engine("admin", "minonex").AddSite(site, EngineFixture.Admin("mu1"));
			const string ADD_USER = "siteadmin/users/add_user.aspx";
			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-mu1&password=pw").Get(ADD_USER);
			admin.Post(ADD_USER, admin.Field("username"), "mu1-dan", admin.Field("password"), "pw1", admin.Field("pwconfirm"), "pw1", admin.Button("Next"), "Next");
			admin.Post(ADD_USER, admin.Field("serviceID" + web.Engine("adm-mu1", "pw").GetSiteInfo(new OUKey("mu1.mail.test")).Services[0].ServiceID.ID), "on", admin.Button("Next"), "Next");
			Assert.Contains("Enable web access", admin.Text);
			Assert.DoesNotContain("Enable forwards", admin.Text);
			admin.Post(ADD_USER, admin.Field("UserEnableWebAccess"), "on", admin.Button("Next"), "Next");
			admin.Post(ADD_USER, admin.Field("service_component_selected"), "on", admin.Button("Finish"), "Finish");
			string queue = HttpUtility.ParseQueryString(new Uri(new Uri(web.Base), admin.Location).Query)["QueueID"];
			for (int i = 0; i < 100 && !web.Engine("adm-mu1", "pw").CheckCompletion(queue); i++)
				System.Threading.Thread.Sleep(100);

			EDictionary config = web.Engine("adm-mu1", "pw").GetUserInfo(new UserKey("mu1-dan")).Services[0].Components[0].config;
			Assert.Equal(true, config["UserEnableWebAccess"]);
			Assert.Equal(false, config["UserEnableAutoresponders"]);
			Assert.False(config.Contains("UserEnableForwards"));
			string home = new Browser(web.Base).Get("login/testlogin.aspx?user=mu1-dan&password=pw1").Get("useradmin/").Text;
			Assert.Contains("Mail Mail Overview", home);
			Assert.DoesNotContain("Auto Responder", home);
		}

		// The user's own mail pages: the overview (which shows its webmail notes without the mailbox's
		// name and address when the calls fail), the forwards and the auto-responder. The site
		// administrator's page on a user's aliases works on the user chosen by the user's mail actions in
		// the site's user list; with none chosen, on the administrator's own mail, which it has not.
		[Fact]
		public void TheUsersMailPagesAskTheEngineForTheUsersMailPlugin()
		{
			int vscid, vscuid;
			MailSite("mp2", out vscid, out vscuid);
			string query = ".aspx?vcsid=" + vscid + "&vscuid=" + vscuid;
			Browser user = new Browser(web.Base).Get("login/testlogin.aspx?user=mp2-ann&password=pw");
			string overview = user.Get("useradmin/services/mail/Overview" + query).Text;
			Assert.Equal(200, user.Status);
			Assert.Contains("Imail You are now connected with webmail server", overview);
			Assert.Contains("with your username. \"\" The login name", overview);
			foreach (string page in new string[] { "ListUserForwards", "SetupAutoResponder" })
				Refused(user.Get("useradmin/services/mail/" + page + query), Missing);

			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-mp2&password=pw");
			Refused(admin.Get("siteadmin/services/mail/ListUserAliases.aspx?vscid=" + vscid + "&vscuid=" + vscuid), "The service is currently disabled");
			// the user's actions in the site's user list: its mail's aliases, now for that user
			int ann = web.Engine("adm-mp2", "pw").GetUserInfo(new UserKey("mp2-ann")).User.UserID.ID;
			string actions = "siteadmin/users/user_actions.aspx?userid=" + ann;
			Match aliases = Regex.Match(admin.Get(actions).Page, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">User Aliases<");
			Assert.Contains("Actions for Ann Mail mail User Aliases", admin.Text);
			admin.Page = admin.Page.Replace("name=\"__EVENTTARGET\"", "").Replace("name=\"__EVENTARGUMENT\"", "");
			admin.Post(actions, "__EVENTTARGET", aliases.Groups[1].Value, "__EVENTARGUMENT", "");
			Assert.Contains("siteadmin/services/mail/ListUserAliases.aspx", admin.Location);
			Refused(admin.Get(admin.Location.Substring(admin.Location.IndexOf("siteadmin/"))), Missing);
		}
	}
}
