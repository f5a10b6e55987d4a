using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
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
using MailVirtualServiceComponentUser = Minonex.Services.mail.Backend.MailVirtualServiceComponentUser;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.WVH.ServicePlugin;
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
			// The arguments carry the API's name first, then the message.
			Assert.Equal(new string[] { "EAddSpamFilter", "Invalid spam filter address specified" }, refused.ExcDetails.Args);
		}
	}
}

namespace Minonex.Tests
{
	// The remoting host serving the mail server (mailBackendServer) with Mono's Windows path mapping, over a registry
	// of its own seeded by its --seed (the mail add-on's stand-in installed), the add-on's scripts marked as the
	// older (3.x) API. The plug-ins made in the tests' process read the add-on's key there too (their constructor
	// makes the mail server when the machine is an appliance), so the seed is also run in the tests' own registry,
	// as README's start runs it.
	public class Mail3xServerHost : RemotingHostFixture
	{
		public Mail3xServerHost() : base(true)
		{
			ProgramTests.Run("RemotingHost", "--seed");
		}

		protected override void Seeded()
		{
			string values = Path.Combine(m_Registry, "LocalMachine/software/minonex/webppliance/mailaddon/values.xml");
			// The value is written in the seeded file's own layout, with a newline between name
			// and type, just before the closing tag so that it stays inside the root.
			File.WriteAllText(values, File.ReadAllText(values).Replace("</values>", "<value name=\"3xcompliantapi\"\ntype=\"string\">1</value>\n</values>"));
		}
	}

	// The mail plug-ins of a site and its user, made and wired in-process as the engine makes them, what WebHosting
	// and the configuration manager export to them given here; their mail server the remoting host's, which they
	// reach as on a Unify server (the ports are the fixture's): for the 3.x argument forms, which README's start
	// does not take. Each result is read in the mail store.
	public static class MailPlugins
	{
		// what WebHosting and the configuration manager export to mail: the site's hosting and its administrator
		public class Hosting
		{
			public string Site;

			[Export]
			public string homedir { get { return @"C:\Domains\" + Site; } }

			[Export]
			public string ip { get { return "127.0.0.1"; } }

			[Export]
			public long MaxUsers { get { return 2; } }

			[Export]
			public bool IsIpbased { get { return false; } }

			[Export]
			public bool GlobalChangeIPNotification { get { return false; } }

			/// <summary>
			/// The key is ignored: every site gets the same administrator, adm with password
			/// secret.
			/// </summary>
			[Export]
			public UserData GetMainAdminData(OUKey ouid)
			{
				UserData admin = new UserData();
				admin.UserName = "adm";
				admin.Password = "secret";
				return admin;
			}
		}

		/// <summary>The mail store (the tests' store folder, which the programs they start share).</summary>
		internal static XmlElement Store()
		{
			string store = Environment.GetEnvironmentVariable("MINONEX_HOST_STORE");
			// An unset or empty variable falls back to run/hosts under the tests' root.
			if (store == null || store == "")
				store = Path.Combine(ProgramTests.Root, "run/hosts");
			XmlDocument mail = new XmlDocument();
			// A store not yet written reads as an empty mail root, so Domain then gives null
			// instead of throwing.
			if (File.Exists(Path.Combine(store, "mail.xml")))
				mail.Load(Path.Combine(store, "mail.xml"));
			else
				mail.LoadXml("<mail />");
			// Each call reloads the file, so it shows what the hosts have written since the last
			// read; an element returned earlier does not change.
			return mail.DocumentElement;
		}

		/// <summary>The site's domain in the mail store, or null.</summary>
		internal static XmlElement Domain(string site)
		{
			return (XmlElement) Store().SelectSingleNode("domain[@name='" + site + "']");
		}

		/// <summary>
		/// The plug-in's mail server (and agent) as a Unify server's constructor takes them, from the host at url.
		/// </summary>
		internal static void OnServer(object plugin, string url)
		{
			// Activator.GetObject only makes a proxy; the host is first reached by the
			// NeedBackwardCompatibility call below.
			mailRemotingInterface mail = (mailRemotingInterface) Activator.GetObject(typeof(mailRemotingInterface), url + "mail");
			SyteFen.MinonexServiceBackend backend = (SyteFen.MinonexServiceBackend) Activator.GetObject(typeof(SyteFen.ServiceBackendInterface), url + "MinonexServiceBackend");
			Set(plugin, "m_RemoteObject", mail);
			// The site and user plug-ins keep the agent under different field names.
			Set(plugin, plugin is MailVirtualServiceComponent ? "MinonexRemoteObject" : "m_eblib_RemoteObject", backend);
			// This replaces what the constructor would have set: true from the 3.x host, false
			// from the vendor host.
			Set(plugin, "m_bbackwardcompatible", mail.NeedBackwardCompatibility());
		}

		static void Set(object plugin, string field, object value)
		{
			// A misspelled or renamed field makes GetField return null, so SetValue then throws;
			// only instance fields the plug-in's own class can see are found.
			plugin.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(plugin, value);
		}

		/// <summary>The mail plug-in of the site "name" (administrator adm), with this mail config.</summary>
		internal static MailVirtualServiceComponent Site(string url, string name, EDictionary config)
		{
			PluginWiring wiring = new PluginWiring();
			Hosting hosting = new Hosting();
			hosting.Site = name;
			// The same object serves both exporters, as the plug-in imports from both.
			wiring.AddExporter("WebHosting", hosting);
			wiring.AddExporter("ConfigManager", hosting);
			VirtualServiceComponentData data = new VirtualServiceComponentData();
			data.ComponentName = "mail";
			data.ServerName = "localhost";
			data.SiteName = name;
			data.config = config;
			SiteData site = new SiteData();
			site.Name = name;
			site.AdminUserName = "adm";
			// Any key will do, as GetMainAdminData here ignores it.
			site.OUID = new OUKey(61);
			MailVirtualServiceComponent mail = (MailVirtualServiceComponent) wiring.Create("mail", typeof(MailVirtualServiceComponent), data, null, site);
			OnServer(mail, url);
			return mail;
		}

		/// <summary>The mail plug-in of the site's user ann (Ann Lee, password pw) with all the user's features.</summary>
		internal static MailVirtualServiceComponentUser User(string url, MailVirtualServiceComponent site)
		{
			PluginWiring wiring = new PluginWiring();
			Hosting hosting = new Hosting();
			wiring.AddExporter("WebHosting", hosting);
			UserData user = new UserData();
			user.UserName = "ann";
			// The site's name as the user's OUName puts the mailbox in the site's domain.
			user.OUName = site.Data.SiteName;
			user.Password = "pw";
			user.FirstName = "Ann";
			user.MiddleName = "";
			user.LastName = "Lee";
			VirtualServiceComponentUserData data = new VirtualServiceComponentUserData();
			data.ComponentName = "mail";
			data.config = new EDictionary();
			data.config["UserEnableForwards"] = true;
			data.config["UserEnableAutoresponders"] = true;
			data.config["UserEnableWebAccess"] = true;
			// The site plug-in is passed as the user plug-in's parent.
			MailVirtualServiceComponentUser mail = (MailVirtualServiceComponentUser) wiring.Create("mail", typeof(MailVirtualServiceComponentUser), data, site, null, null, user);
			OnServer(mail, url);
			return mail;
		}
	}

	// The mail back end's older (3.x) argument lists and answers, with the add-on's scripts marked so.
	public class Mail3xTests : IClassFixture<Mail3xServerHost>
	{
		private Mail3xServerHost host;

		public Mail3xTests(Mail3xServerHost host)
		{
			this.host = host;
		}

		// The domain is made without its features, a spam filter is sent with its 3.x type (2: an IP address) and
		// read back from "0 type address", the aliases from each mailbox's line, the forwards from the user's, an
		// autoresponder's lines joined with '#' and found through the user's info; a domain alias goes by its name.
		[Fact]
		public void The3xApiTakesTheOlderArgumentListsAndAnswers()
		{
			// An empty config makes the domain without features.
			MailVirtualServiceComponent site = MailPlugins.Site(host.Url, "o1.mail.test", new EDictionary());
			site.Provision();
			// GetAttribute gives "" for an absent attribute, so this checks that no mailing-list
			// flag was written at all.
			Assert.Equal("", MailPlugins.Domain("o1.mail.test").GetAttribute("mailinglists"));
			site.AddSpamFilter("10.0.0.9");
			// The 3.x form stores the type as "2", where the current API stores "IP".
			Assert.Equal("2", MailPlugins.Domain("o1.mail.test").SelectSingleNode("spamfilter/@type").Value);
			Assert.Equal("10.0.0.9", site.GetSpamFilterList()[0].SpamFilterAddress);
			site.AddDomainAlias("o1.alias.test");
			site.DeleteDomainAlias("o1.alias.test");
			Assert.Empty(site.GetDomainAliasList());

			MailVirtualServiceComponentUser user = MailPlugins.User(host.Url, site);
			user.Provision();
			user.AddUserAlias("annie");
			user.AddUserAlias("lee");
			Assert.Equal(2, user.GetUserAliasList().Length);
			user.AddForward("ann@elsewhere.test");
			Assert.Equal("ann@elsewhere.test", user.GetForwardList()[0].EmailAddress);
			Assert.False(user.GetAutoResponder().bAutoResponder);
			AutoResponder away = new AutoResponder();
			away.bAutoResponder = true;
			away.AutoResponderSubject = "Away";
			away.AutoResponderMessage = "Out of office.\nBack on Monday.";
			user.SetAutoResponder(away);
			Assert.Equal("Out of office.\nBack on Monday.", MailPlugins.Domain("o1.mail.test").SelectSingleNode("mailbox[@name='ann']/autoresponder").InnerText);
			// The store keeps the message as sent; reading it back joins its lines, each ending in
			// a newline, so a trailing "\n" appears.
			Assert.Equal("Out of office.\nBack on Monday.\n", user.GetAutoResponder().AutoResponderMessage);
		}
	}

	// The mail server on a machine where a mail vendor's add-on is recorded in the registry but none of its API
	// scripts is installed: the seeded key is changed to another vendor's (perl scripts) in an install folder of
	// the test's own, holding a script outside mailapi.
	public class VendorMailHost : RemotingHostFixture
	{
		/// <summary>The install folder (in the registry's folder, removed with it).</summary>
		public string Install
		{
			get { return Path.Combine(m_Registry, "install"); }
		}

		protected override void Seeded()
		{
			string product = Path.Combine(m_Registry, "LocalMachine/software/minonex/webppliance/values.xml");
			// "${1}" rather than "$1" keeps the text that follows from being read as part of the
			// group number; [^<]* takes the old value up to the next tag.
			File.WriteAllText(product, Regex.Replace(File.ReadAllText(product), "(name=\"InstallPath\"\ntype=\"string\">)[^<]*", "${1}" + Install + "/wvh/"));
			Directory.CreateDirectory(Path.Combine(Install, "wvh"));
			// An empty script outside mailapi, so that a name leading to it finds a real file.
			File.WriteAllText(Path.Combine(Install, "wvh/x.pl"), "");
			string key = Path.Combine(m_Registry, "LocalMachine/software/minonex/webppliance/mailaddon/values.xml");
			// With extension pl and interpreter perl, an API is looked for as a .pl script.
			File.WriteAllText(key, Regex.Replace(Regex.Replace(File.ReadAllText(key), "(name=\"MailAPIExtension\"\ntype=\"string\">)[^<]*", "${1}pl"),
				"(name=\"MailAPIInterpreter\"\ntype=\"string\">)[^<]*", "${1}perl"));
		}
	}

	public class MailServerTests : IClassFixture<VendorMailHost>
	{
		private VendorMailHost host;

		public MailServerTests(VendorMailHost host)
		{
			this.host = host;
		}

		// The scripts' arguments follow the current API unless the add-on marks it 3.x-compliant; an API
		// is run from the mailapi folder below the install path, and one that is not there is reported
		// as not implemented by the vendor, as is a name that leads out of that folder to a script there.
		[Fact]
		public void AnApiWhoseScriptIsMissingIsNotImplementedByTheVendor()
		{
			mailRemotingInterface mail = (mailRemotingInterface) Activator.GetObject(typeof(mailRemotingInterface), host.Url + "mail");
			// The vendor host's key is not marked 3.x-compliant.
			Assert.False(mail.NeedBackwardCompatibility());
			string stdout;
			Exception missing = Assert.ThrowsAny<Exception>(() => mail.InvokeMailAPI("EGetDomainAliasList", new string[] { "m.test" }, out stdout));
			Assert.EndsWith("mailapi\\EGetDomainAliasList.pl is not implemented by the mail vendor", missing.Message);
			Exception outside = Assert.ThrowsAny<Exception>(() => mail.InvokeMailAPI("../../x", new string[0], out stdout));
			// The name is joined as given, without normalising: Install + "/wvh/" + "\mailapi\" +
			// "../../x" + ".pl".
			Assert.Equal(host.Install + "/wvh/\\mailapi\\../../x.pl is not implemented by the mail vendor", outside.Message);
		}
	}
}

namespace Minonex.Tests
{
	// The mail jobs from README's start (the engine stand-in, the remoting host and the web host as its start
	// command runs them, the mail add-on's stand-in installed by its seed), done by the ISP, a site's administrator
	// and its user on their pages; each job's result is read in the mail store of the fixture's processes. Each test
	// removes the sites it made, so that the paged lists of the other tests keep their rows.
	[Collection("Web")]
	public class MailPagesTests : IDisposable
	{
		private WebFixture web;
		private System.Collections.ArrayList m_Sites = new System.Collections.ArrayList();

		public MailPagesTests(WebFixture web)
		{
			this.web = web;
		}

		public void Dispose()
		{
			IProvEngineConn isp = web.Engine("admin", "minonex");
			foreach (string site in m_Sites)
			{
				try
				{
					isp.DeleteSite(new OUKey(site), true);
				}
				catch (SDPException)
				{
				}
			}
		}

		/// <summary>
		/// Adds, as the ISP, a site "name.mail.test" with Web Hosting (its web server) and mail with every feature,
		/// its administrator adm-name (password pw); returns the key of the site's mail.
		/// </summary>
		int MailSite(string name)
		{
			SiteInfo site = EngineFixture.Site(name + ".mail.test", "WebHosting", "w3svc");
			// Only this site's mail service is taken; the rest of it is discarded.
			VirtualServiceInfo mail = EngineFixture.Site(name, "mail", "mail").Services[0];
			EDictionary features = mail.VirtualServiceComponents[0].config = new EDictionary();
			foreach (string feature in new string[] { "EnableMailingLists", "EnableDomainAliases", "EnableDistributionLists", "EnableSpamFilters", "EnableUserAliases", "EnableForwards", "EnableAutoresponders", "EnableWebAccess" })
				features[feature] = true;
			// Web Hosting stays first, mail second.
			site.Services = new VirtualServiceInfo[] { site.Services[0], mail };
			IProvEngineConn isp = web.Engine("admin", "minonex");
			isp.AddSite(site, EngineFixture.Admin(name));
			m_Sites.Add(name + ".mail.test");
			foreach (VirtualServiceInfo service in isp.GetSiteInfo(new OUKey(name + ".mail.test")).Services)
			{
				if (service.Name == "mail")
					return service.VirtualServiceComponents[0].VirtualServiceComponentID.ID;
			}
			// Reached only if the site has no mail service; the caller then gets key 0.
			return 0;
		}

		/// <summary>
		/// Adds, as the site's administrator, the user name-ann (Ann Lee, password pw) with mail and its forwards,
		/// autoresponder and web access; returns the key of the user's mail.
		/// </summary>
		int MailUser(string name)
		{
			UserInfo user = EngineFixture.User(name + "-ann", "mail", "mail");
			user.User.FirstName = "Ann";
			user.User.LastName = "Lee";
			user.User.FullName = "Ann Lee";
			foreach (string feature in new string[] { "UserEnableForwards", "UserEnableAutoresponders", "UserEnableWebAccess" })
				user.Services[0].Components[0].config[feature] = true;
			IProvEngineConn admin = web.Engine("adm-" + name, "pw");
			admin.AddUser(user);
			// The user has only mail, so its first service's first component is the mail.
			return admin.GetUserInfo(new UserKey(name + "-ann")).Services[0].Components[0].VirtualServiceComponentUserID.ID;
		}

		/// <summary>The site's domain in the mail store, or null.</summary>
		XmlElement Domain(string name)
		{
			return (XmlElement) web.Store("mail").SelectSingleNode("/mail/domain[@name='" + name + ".mail.test']");
		}

		/// <summary>The mailbox in the site's domain, or null.</summary>
		XmlElement Mailbox(string name, string mailbox)
		{
			return (XmlElement) web.Store("mail").SelectSingleNode("/mail/domain[@name='" + name + ".mail.test']/mailbox[@name='" + mailbox + "']");
		}

		Browser SignIn(string user, string password)
		{
			return new Browser(web.Base).Get("login/testlogin.aspx?user=" + user + "&password=" + password);
		}

		/// <summary>Runs the list's action on the row of this key, as its link does.</summary>
		internal static Browser OnRow(Browser browser, string path, string key, string action)
		{
			// The row is the radio input whose next cell shows the key; if none matches, the group
			// is empty and the next match fails with the key and action in the message.
			string row = Regex.Match(browser.Page, "id=\"([^\"]*)\" type=\"radio\"[^>]*/></td><td><span>" + Regex.Escape(key) + "</span>").Groups[1].Value;
			// Singleline lets .*? cross lines; being lazy, it takes the first postback for this
			// action after the row's array.
			Match m = Regex.Match(browser.Page, "new Array\\('" + row + "', new Array\\(.*?__doPostBack\\('([^']*)','" + Regex.Escape(action) + "'\\)", RegexOptions.Singleline);
			Assert.True(m.Success, key + " " + action);
			return browser.PostBack(path, m.Groups[1].Value, action);
		}

		/// <summary>Whether the condition holds within ten seconds (a task the page started runs on in the engine).</summary>
		internal static bool Until(Func<bool> condition)
		{
			// 100 tries of 100 ms give the ten seconds; the condition is checked once more after
			// the loop, so the last wait counts.
			for (int i = 0; i < 100 && !condition(); i++)
				System.Threading.Thread.Sleep(100);
			return condition();
		}

		/// <summary>Waits for the engine's task that the page sent to the task status page.</summary>
		void Done(Browser browser, string user, string password)
		{
			// The location is resolved against the base URL, so a relative redirect still yields
			// its QueueID.
			string queue = HttpUtility.ParseQueryString(new Uri(new Uri(web.Base), browser.Location).Query)["QueueID"];
			// Gives up silently after ten seconds; an unfinished task then shows in the assertions
			// that follow.
			for (int i = 0; i < 100 && !web.Engine(user, password).CheckCompletion(queue); i++)
				System.Threading.Thread.Sleep(100);
		}

		// The ISP stops and starts this server's mail in the server's component list: the mail server through the
		// mail add-on, its state in the mail store.
		[Fact]
		public void TheIspStopsAndStartsTheMailServer()
		{
			string overview = "ispadmin/rm/server/resource_overview.aspx?ResourceID=" + EngineFixture.Server(web.Engine("admin", "minonex"), "mail").id;
			Browser isp = web.Isp().Get(overview);
			Assert.Contains("Mail 1.5.0", isp.Text);
			foreach (string action in new string[] { "suspendresume?suspend", "suspendresume?resume" })
			{
				string target = Regex.Match(isp.Page, "__doPostBack\\('([^']*)','" + Regex.Escape(action) + "'\\)").Groups[1].Value;
				isp.PostBack(overview, target, action);
				// "suspendresume?suspend" ends in "suspend" and expects "0"; the resume action
				// expects "1".
				Assert.Equal(action.EndsWith("suspend") ? "0" : "1", web.Store("mail").DocumentElement.GetAttribute("running"));
				// Reloaded so that the next action's postback target is read from the current
				// page.
				isp.Get(overview);
			}
		}

		// The ISP's add-site wizard with Web Hosting and mail: mail's options step (the plug-in's options form) sets
		// the site's mail features; the site's domain is made with the site's address, user limit (one more: the
		// administrator's mailbox) and those features, and the administrator's mailbox with its password, which
		// follows the administrator's own password change.
		[Fact]
		public void TheIspAddsASiteWithMailThroughTheWizard()
		{
			const string ADD_ORG = "ispadmin/sites/add_org.aspx";
			ServiceKey key = new ServiceKey();
			key.Name = "mail";
			int mail = web.Engine("admin", "minonex").GetServiceInfo(key).ServiceID.ID;
			Browser admin = web.Isp().Get(ADD_ORG);
			// Recorded before the wizard runs, so a site left half made by a failing step is still
			// removed by Dispose.
			m_Sites.Add("mw1.mail.test");
			SiteWizardTests.Next(admin, ADD_ORG, "displayname", "Site mw1", "name", "mw1.mail.test", "shortname", "mw1", "contact_email", "c@mw1.mail.test");
			SiteWizardTests.Next(admin, ADD_ORG, "adminname", "Ann Admin", "username", "adm-mw1", "password", "pw1", "confirm", "pw1", "adminemail", "ann@mw1.mail.test");
			SiteWizardTests.Next(admin, ADD_ORG, "serviceID1", "on", "serviceID" + mail, "on");
			SiteWizardTests.Next(admin, ADD_ORG, SiteWizardTests.Component(admin, "Web Server", false), "on", "MaxUsers\\$TextBox", "4");
			Assert.Contains("Mail Features", admin.Text);
			// The field's prefix depends on the page's controls, so the name is read from the
			// page; it is escaped because Next takes field names as patterns.
			SiteWizardTests.Next(admin, ADD_ORG, Regex.Escape(Regex.Match(admin.Page, "name=\"Wizard\\$WizardPage\\$([^\"]*EnableMailingLists)\"").Groups[1].Value), "on");
			Assert.Contains("Summary", admin.Text);
			SiteWizardTests.Step(admin, ADD_ORG, "Finish");
			Done(admin, "admin", "minonex");

			XmlElement domain = Domain("mw1");
			Assert.Equal("127.0.0.1", domain.GetAttribute("ip"));
			// The user limit of 4 given in the wizard becomes 5: one more for the administrator's
			// mailbox.
			Assert.Equal("5", domain.GetAttribute("maxusers"));
			Assert.Equal("1", domain.GetAttribute("mailinglists"));
			Assert.Equal("0", domain.GetAttribute("domainaliases"));
			Assert.Equal("1", domain.GetAttribute("distributionlists"));
			Assert.Equal("pw1", Mailbox("mw1", "adm-mw1").GetAttribute("password"));

			// the administrator's own new password is its mailbox's
			Browser own = SignIn("adm-mw1", "pw1").Get("siteadmin/admins/change_own_password.aspx");
			own.Post("siteadmin/admins/change_own_password.aspx", own.Field("oldpassword"), "pw1", own.Field("password"), "pw2", own.Field("confirm"), "pw2", own.Button("Save"), "Save");
			Assert.Equal("pw2", Mailbox("mw1", "adm-mw1").GetAttribute("password"));
		}

		// The site administrator adds a domain alias on its page (the aliases' Add), back on the list with it; the
		// same alias again is refused with the mail server's message; the list's remove action takes it away. The
		// mail overview gives the webmail URL.
		[Fact]
		public void TheSiteAdminAddsADomainAliasOnItsPage()
		{
			VirtualServiceComponentKey vsc = new VirtualServiceComponentKey(MailSite("mla1"));
			Browser admin = SignIn("adm-mla1", "pw");
			// The page carries the URL with its u tags escaped, so the escaped form is matched.
			Assert.Contains("&lt;u>http://mail.mla1.mail.test/&lt;/u>", admin.Get("siteadmin/services/mail/Overview.aspx?vscid=" + vsc.ID).Page);
			const string ADD = "siteadmin/services/mail/AddDomainAlias.aspx";
			admin.Get(ADD).Post(ADD, admin.Field("domainalias"), "mla1.alias.test", admin.Button("Add"), "Add");
			Assert.EndsWith("/ListDomainAliases.aspx", admin.Location);
			Assert.Contains("mla1.alias.test", admin.Get("siteadmin/services/mail/ListDomainAliases.aspx").Text);
			Assert.NotNull(Domain("mla1").SelectSingleNode("alias[@name='mla1.alias.test']"));
			admin.Get(ADD).Post(ADD, admin.Field("domainalias"), "mla1.alias.test", admin.Button("Add"), "Add");
			Assert.Contains("Cannot add domain alias.", admin.Text);
			Assert.Contains("Domain alias mla1.alias.test already exists", admin.Text);
			OnRow(admin.Get("siteadmin/services/mail/ListDomainAliases.aspx"), "siteadmin/services/mail/ListDomainAliases.aspx", "mla1.alias.test", "remove");
			// Any alias left would match, so null means none is left.
			Assert.Null(Domain("mla1").SelectSingleNode("alias"));
		}

		// The site administrator adds a mailing list on its page (its name is required: left empty, nothing is
		// added), then on the list's page a member (one already there refused), removed again, and the list.
		[Fact]
		public void TheSiteAdminAddsAMailingListAndItsMembersOnTheirPages()
		{
			VirtualServiceComponentKey vsc = new VirtualServiceComponentKey(MailSite("mla2"));
			const string ADD = "siteadmin/services/mail/AddMailingList.aspx";
			Browser admin = SignIn("adm-mla2", "pw").Get(ADD + "?vscid=" + vsc.ID);
			admin.Post(ADD, admin.Field("mailinglistname"), "", admin.Button("Add"), "Add");
			Assert.Contains("Mailing list name is required.", admin.Text);
			// The refused empty name leaves no mailing list in the store.
			Assert.Null(Domain("mla2").SelectSingleNode("mailinglist"));
			admin.Post(ADD, admin.Field("mailinglistname"), "staff", admin.Button("Add"), "Add");
			Assert.EndsWith("/ListMailingLists.aspx", admin.Location);
			Assert.Contains("staff", admin.Get("siteadmin/services/mail/ListMailingLists.aspx").Text);

			string members = "siteadmin/services/mail/ListMailingListMembers.aspx?selectedMailingList=staff";
			admin.Get(members);
			admin.Post(members, admin.Field("MailingListMemberEmail"), "ann@example.test", admin.Field("MailingListMemberName"), "Ann Lee", admin.Button("Add"), "Add");
			Assert.Equal("Ann Lee", ((XmlElement) Domain("mla2").SelectSingleNode("mailinglist[@name='staff']/member")).GetAttribute("name"));
			// The page is fetched again so that the post is sent from a fresh form.
			admin.Get(members);
			admin.Post(members, admin.Field("MailingListMemberEmail"), "ann@example.test", admin.Field("MailingListMemberName"), "Ann Lee", admin.Button("Add"), "Add");
			Assert.Contains("Cannot add mailing list member.", admin.Text);
			OnRow(admin.Get(members), members, "ann@example.test", "remove");
			Assert.Null(Domain("mla2").SelectSingleNode("mailinglist/member"));
			OnRow(admin.Get("siteadmin/services/mail/ListMailingLists.aspx"), "siteadmin/services/mail/ListMailingLists.aspx", "staff", "remove");
			Assert.Null(Domain("mla2").SelectSingleNode("mailinglist"));
		}

		// The site administrator adds a distribution list on its page, opens it from the lists' Edit action and
		// adds a member on its page, which lists the member and removes it from its row; the list is removed.
		[Fact]
		public void TheSiteAdminAddsADistributionListWithAMemberOnTheirPages()
		{
			VirtualServiceComponentKey vsc = new VirtualServiceComponentKey(MailSite("mla3"));
			const string ADD = "siteadmin/services/mail/AddDistributionList.aspx";
			Browser admin = SignIn("adm-mla3", "pw").Get(ADD + "?vscid=" + vsc.ID);
			admin.Post(ADD, admin.Field("distributionlist"), "all", admin.Button("Add"), "Add");
			Assert.EndsWith("/ListDistributionLists.aspx", admin.Location);
			// the list's Edit action
			string members = "siteadmin/services/mail/" + Regex.Match(admin.Get("siteadmin/services/mail/ListDistributionLists.aspx").Page, "\"(ListDistributionListMembers.aspx\\?selectedDistributionList=all)\"").Groups[1].Value;
			admin.Get(members).Post(members, admin.Field("distributionlistmember"), "bob@example.test", admin.Button("Add"), "Add");
			Assert.EndsWith("/ListDistributionListMembers.aspx?selectedDistributionList=all", admin.Location);
			Assert.Contains("bob@example.test", admin.Get(members).Text);
			Assert.NotNull(Domain("mla3").SelectSingleNode("distributionlist[@name='all']/member[@address='bob@example.test']"));
			// admin still holds the members page fetched above, so the row is found there.
			OnRow(admin, members, "bob@example.test", "remove");
			Assert.Null(Domain("mla3").SelectSingleNode("distributionlist/member"));
			OnRow(admin.Get("siteadmin/services/mail/ListDistributionLists.aspx"), "siteadmin/services/mail/ListDistributionLists.aspx", "all", "remove");
			Assert.Null(Domain("mla3").SelectSingleNode("distributionlist"));
		}

		// The site administrator adds spam filters on their page (an IP address, a domain: each kept with its type),
		// listed, and removes one from the list.
		[Fact]
		public void TheSiteAdminAddsSpamFiltersOnTheirPage()
		{
			VirtualServiceComponentKey vsc = new VirtualServiceComponentKey(MailSite("mla4"));
			const string ADD = "siteadmin/services/mail/AddSpamFilter.aspx";
			Browser admin = SignIn("adm-mla4", "pw").Get(ADD + "?vscid=" + vsc.ID);
			admin.Post(ADD, admin.Field("spamfilteraddress"), "10.0.0.9", admin.Button("Add"), "Add");
			Assert.EndsWith("/ListSpamFilters.aspx", admin.Location);
			admin.Get(ADD).Post(ADD, admin.Field("spamfilteraddress"), "junk.test", admin.Button("Add"), "Add");
			// The current API stores the type as "IP" or "DOMAIN".
			Assert.Equal("IP", Domain("mla4").SelectSingleNode("spamfilter[@address='10.0.0.9']/@type").Value);
			Assert.Equal("DOMAIN", Domain("mla4").SelectSingleNode("spamfilter[@address='junk.test']/@type").Value);
			Assert.Contains("junk.test", admin.Get("siteadmin/services/mail/ListSpamFilters.aspx").Text);
			OnRow(admin, "siteadmin/services/mail/ListSpamFilters.aspx", "junk.test", "remove");
			// Only the IP filter is left.
			Assert.Equal(1, Domain("mla4").SelectNodes("spamfilter").Count);
		}

		// The catch-all user page shows the domain's catch-all user (at first the administrator's mailbox) and sets
		// another of its mailboxes, given by address; an address that is no mailbox of the domain is refused.
		[Fact]
		public void TheSiteAdminSetsTheCatchAllUserOnItsPage()
		{
			VirtualServiceComponentKey vsc = new VirtualServiceComponentKey(MailSite("mla5"));
			MailUser("mla5");
			const string PAGE = "siteadmin/services/mail/CatchallUser.aspx";
			Browser admin = SignIn("adm-mla5", "pw").Get(PAGE + "?vscid=" + vsc.ID);
			Assert.Contains("value=\"adm-mla5@mla5.mail.test\"", admin.Page);
			admin.Post(PAGE, admin.Field("catchalluser"), "mla5-ann@mla5.mail.test", admin.Button("Add"), "Add");
			// The catch-all user is stored by mailbox name, without the domain.
			Assert.Equal("mla5-ann", Domain("mla5").GetAttribute("catchall"));
			Assert.Contains("value=\"mla5-ann@mla5.mail.test\"", admin.Get(PAGE).Page);
			admin.Post(PAGE, admin.Field("catchalluser"), "nobody@mla5.mail.test", admin.Button("Add"), "Add");
			Assert.Contains("Mailbox nobody@mla5.mail.test does not exist", admin.Text);
			// The refused address leaves the catch-all user unchanged.
			Assert.Equal("mla5-ann", Domain("mla5").GetAttribute("catchall"));
		}

		// The site administrator adds an alias to a user's mailbox on its page, from the user's aliases (reached
		// from the user's actions), back on the aliases with it; its remove action takes it away.
		[Fact]
		public void TheSiteAdminAddsAUserAliasOnItsPage()
		{
			MailSite("mla6");
			MailUser("mla6");
			Browser admin = SignIn("adm-mla6", "pw");
			string actions = "siteadmin/users/user_actions.aspx?userid=" + web.Engine("adm-mla6", "pw").GetUserInfo(new UserKey("mla6-ann")).User.UserID.ID;
			// The postback's quotes are HTML-encoded in the attribute, so the target runs up to
			// the first '&'.
			Match aliases = Regex.Match(admin.Get(actions).Page, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">User Aliases<");
			admin.PostBack(actions, aliases.Groups[1].Value, "");
			// The location is cut to a path from "siteadmin/" on, as Get takes it.
			string list = admin.Location.Substring(admin.Location.IndexOf("siteadmin/"));
			const string ADD = "siteadmin/services/mail/AddUserAlias.aspx";
			admin.Get(list).Get(ADD).Post(ADD, admin.Field("useralias"), "annie", admin.Button("Add"), "Add");
			Assert.EndsWith("/ListUserAliases.aspx", admin.Location);
			Assert.Equal("annie", Mailbox("mla6", "mla6-ann").SelectSingleNode("alias/@name").Value);
			Assert.Contains("annie", admin.Get("siteadmin/services/mail/ListUserAliases.aspx").Text);
			OnRow(admin, "siteadmin/services/mail/ListUserAliases.aspx", "annie", "remove");
			Assert.Null(Mailbox("mla6", "mla6-ann").SelectSingleNode("alias"));
		}

		// The site administrator gives a user mail through the add-user wizard: mail's options step offers only
		// the features the site's mail has (here no forwards); the user's mailbox is made with its password and
		// the features ticked, and the user's home lists the mail pages that config allows. Another user is given
		// mail later, through the add-services wizard.
		[Fact]
		public void ASiteAdminGivesAUserMailThroughTheAddUserWizard()
		{
			SiteInfo site = EngineFixture.Site("mu1.mail.test", "WebHosting", "w3svc");
			VirtualServiceInfo mail = EngineFixture.Site("mu1", "mail", "mail").Services[0];
			EDictionary features = mail.VirtualServiceComponents[0].config = new EDictionary();
			features["EnableWebAccess"] = true;
			// Forwards are off, so the user's options step must not offer them.
			features["EnableForwards"] = false;
			features["EnableAutoresponders"] = true;
			site.Services = new VirtualServiceInfo[] { site.Services[0], mail };
			web.Engine("admin", "minonex").AddSite(site, EngineFixture.Admin("mu1"));
			m_Sites.Add("mu1.mail.test");
			int service = 0;
			foreach (VirtualServiceInfo info in web.Engine("adm-mu1", "pw").GetSiteInfo(new OUKey("mu1.mail.test")).Services)
			{
				if (info.Name == "mail")
					service = info.ServiceID.ID;
			}
			const string ADD_USER = "siteadmin/users/add_user.aspx";
			Browser admin = SignIn("adm-mu1", "pw").Get(ADD_USER);
			admin.Post(ADD_USER, admin.Field("username"), "mu1-dan", admin.Field("password"), "pw1", admin.Field("pwconfirm"), "pw1", admin.Button("Next"), "Next");
			admin.Post(ADD_USER, admin.Field("serviceID" + service), "on", admin.Button("Next"), "Next");
			Assert.Contains("Enable web access", admin.Text);
			Assert.DoesNotContain("Enable forwards", admin.Text);
			admin.Post(ADD_USER, admin.Field("UserEnableWebAccess"), "on", admin.Button("Next"), "Next");
			admin.Post(ADD_USER, admin.Field("service_component_selected"), "on", admin.Button("Finish"), "Finish");
			Done(admin, "adm-mu1", "pw");

			XmlElement mailbox = Mailbox("mu1", "mu1-dan");
			Assert.Equal("pw1", mailbox.GetAttribute("password"));
			Assert.Equal("1", mailbox.GetAttribute("webaccess"));
			// The site allows autoresponders, but they were not ticked for this user.
			Assert.Equal("0", mailbox.GetAttribute("autoresponders"));
			string home = SignIn("mu1-dan", "pw1").Get("useradmin/").Text;
			Assert.Contains("Mail Mail Overview", home);
			Assert.DoesNotContain("Auto Responder", home);

			// a user added without services is given mail later, on the user's add-services page
			UserInfo eve = new UserInfo();
			eve.User.UserName = "mu1-eve";
			eve.User.FirstName = "Eve";
			eve.User.Password = "pw2";
			eve.User.Enabled = true;
			web.Engine("adm-mu1", "pw").AddUser(eve);
			string later = "siteadmin/users/add_svcs.aspx?userid=" + web.Engine("adm-mu1", "pw").GetUserInfo(new UserKey("mu1-eve")).User.UserID.ID;
			admin.Get(later);
			admin.Post(later, admin.Field("serviceID" + service), "on", admin.Button("Next"), "Next");
			admin.Post(later, admin.Field("UserEnableAutoresponders"), "on", admin.Button("Next"), "Next");
			admin.Post(later, admin.Field("service_component_selected"), "on", admin.Button("Finish"), "Finish");
			Done(admin, "adm-mu1", "pw");
			Assert.Equal("pw2", Mailbox("mu1", "mu1-eve").GetAttribute("password"));
			Assert.Equal("1", Mailbox("mu1", "mu1-eve").GetAttribute("autoresponders"));
		}

		// A user with mail on the user's own pages: the overview names the mailbox, forwards are added and removed,
		// the autoresponder set; the site administrator changes the user's password (the mailbox's with it).
		[Fact]
		public void AUserKeepsForwardsAndAnAutoresponderOnTheMailPages()
		{
			int vscid = MailSite("mp1");
			int vscuid = MailUser("mp1");
			string query = ".aspx?vcsid=" + vscid + "&vscuid=" + vscuid;
			Browser user = SignIn("mp1-ann", "pw");
			Assert.Contains("mp1-ann@mp1.mail.test", user.Get("useradmin/services/mail/Overview" + query).Text);
			string forwards = "useradmin/services/mail/ListUserForwards.aspx";
			user.Get("useradmin/services/mail/ListUserForwards" + query);
			user.Post(forwards, user.Field("forward"), "ann@elsewhere.test", user.Button("Add"), "Add");
			Assert.Equal("ann@elsewhere.test", Mailbox("mp1", "mp1-ann").SelectSingleNode("forward/@address").Value);
			OnRow(user.Get(forwards), forwards, "ann@elsewhere.test", "remove");
			Assert.Null(Mailbox("mp1", "mp1-ann").SelectSingleNode("forward"));
			string responder = "useradmin/services/mail/SetupAutoResponder.aspx";
			user.Get("useradmin/services/mail/SetupAutoResponder" + query);
			user.Post(responder, user.Field("autoresponderonoff"), "on", user.Field("subject"), "Away", user.Field("message"), "Out of office.", user.Button("Save"), "Save");
			Assert.Equal("Out of office.", Mailbox("mp1", "mp1-ann").SelectSingleNode("autoresponder").InnerText);

			Browser admin = SignIn("adm-mp1", "pw");
			int ann = web.Engine("adm-mp1", "pw").GetUserInfo(new UserKey("mp1-ann")).User.UserID.ID;
			string password = "siteadmin/users/change_password.aspx?userid=" + ann;
			admin.Get(password);
			admin.Post(password, admin.Field("password"), "new-pw", admin.Field("confirm"), "new-pw", admin.Button("Save"), "Save");
			Assert.Equal("new-pw", Mailbox("mp1", "mp1-ann").GetAttribute("password"));
		}

		// The ISP suspends the site's services on its access page (the domain suspended) and resumes them; the
		// site administrator suspends a user (the mailbox suspended) and resumes it through the engine, as the user
		// page's toolbar does (the pages draw no top toolbar yet).
		[Fact]
		public void SuspendingAndResumingASiteAndAUser()
		{
			MailSite("msu1");
			MailUser("msu1");
			Browser isp = web.Isp().Get("ispadmin/sites/access_control.aspx?siteName=msu1.mail.test");
			// The form as first loaded is saved so the second Save can be posted from it.
			string page = isp.Page;
			// A checkbox left out of a post counts as unticked, so this Save turns the site's
			// services off.
			isp.Post("ispadmin/sites/access_control.aspx", isp.Button("Save"), "Save");
			// The change runs as an engine task, so the store is polled.
			Assert.True(Until(delegate { return Domain("msu1").GetAttribute("suspended") == "1"; }));
			isp.Page = page;
			isp.Post("ispadmin/sites/access_control.aspx", isp.Field("servicesenabled"), "on", isp.Button("Save"), "Save");
			Assert.True(Until(delegate { return Domain("msu1").GetAttribute("suspended") == "0"; }));

			IProvEngineConn admin = web.Engine("adm-msu1", "pw");
			admin.SuspendUser(new UserKey("msu1-ann"));
			// A user's suspension is in the store by the time the call returns, so no polling is
			// needed.
			Assert.Equal("1", Mailbox("msu1", "msu1-ann").GetAttribute("suspended"));
			admin.ResumeUser(new UserKey("msu1-ann"));
			Assert.Equal("0", Mailbox("msu1", "msu1-ann").GetAttribute("suspended"));
		}

		// The site administrator deletes a user (its mailbox gone) and the ISP the site (its domain gone), each
		// after the page's question.
		[Fact]
		public void DeletingAUserAndASiteRemovesTheMailboxAndTheDomain()
		{
			MailSite("mde1");
			MailUser("mde1");
			Browser admin = SignIn("adm-mde1", "pw");
			string url = "siteadmin/users/removemsg.aspx?userid=" + web.Engine("adm-mde1", "pw").GetUserInfo(new UserKey("mde1-ann")).User.UserID.ID;
			admin.Get(url);
			admin.Post(url, admin.Field("yes"), "Yes");
			Assert.Null(Mailbox("mde1", "mde1-ann"));
			// Deleting the user leaves the administrator's mailbox in place.
			Assert.NotNull(Mailbox("mde1", "adm-mde1"));

			Browser isp = web.Isp().Get("ispadmin/sites/removemsg.aspx?siteName=mde1.mail.test");
			isp.Post("ispadmin/sites/removemsg.aspx", isp.Button("Yes"), "Yes");
			// Waits on the task's status page until the deletion is done.
			ReportScreensTests.Status(isp, isp.Location);
			Assert.Null(Domain("mde1"));
		}

		// The ISP's usage collection on a server with a site with mail asks the site's mail for its usage and the
		// server's mail for the sites' figures, both without a failure.
		[Fact]
		public void TheUsageCollectionAsksTheSitesAndTheServersMail()
		{
			MailSite("mc1");
			Browser isp = web.Isp().Get("ispadmin/usage/start_metering.aspx");
			Assert.Contains("CollectUsage Status: Completed", ReportScreensTests.Status(isp, isp.Location).Text);
			Assert.Null(EngineFixture.Step(web.Engine("admin", "minonex"), "GetUsageAndAllocations mail for mc1.mail.test").Exception);
			SearchObject search = new SearchObject();
			search.AddComparison("Description", "GetOrgStatistics mail on localhost");
			ActionLogList steps = web.Engine("admin", "minonex").GetActionLogList(search);
			Assert.True(steps.totalCount > 0);
			Assert.Null(steps.entries[0].Exception);
		}

		// The site's export runs the add-on's pre and post steps (its record of the domain in the export's folder)
		// around the back end's own file of the lists; the import into the site brings back a list deleted since.
		[Fact]
		public void ASitesMailIsExportedAndImportedWithTheAddOnsSteps()
		{
			VirtualServiceComponentKey vsc = new VirtualServiceComponentKey(MailSite("mx1"));
			IProvEngineConn isp = web.Engine("admin", "minonex");
			isp.InvokeSvcMethodOnSite(vsc, "AddMailingList", "staff");
			isp.InvokeSvcMethodOnSite(vsc, "AddMailingListMember", "staff", new MailingListMember("Ann Lee", "ann@example.test"));
			// A folder unique to each run, deleted in finally even when an assertion fails.
			string folder = Path.Combine(Path.GetTempPath(), "minonex-mailexport-" + Guid.NewGuid().ToString("N"));
			try
			{
				ExportImportOptionsSite options = new ExportImportOptionsSite("mx1.mail.test", folder, null, false);
				options.WithAllServices = true;
				isp.ExportSites(new ExportImportOptionsSite[] { options });
				Assert.True(File.Exists(Path.Combine(folder, "mx1.mail.test/maildomain.xml")));
				Assert.True(File.Exists(Path.Combine(folder, "mx1.mail.test/mailinglist.xml")));
				// The list is deleted after the export, so only the import can bring it back with
				// its member.
				isp.InvokeSvcMethodOnSite(vsc, "DeleteMailingList", "staff");
				Assert.Null(Domain("mx1").SelectSingleNode("mailinglist"));
				isp.ImportSites(new ExportImportOptionsSite[] { options });
				Assert.Equal("Ann Lee", ((XmlElement) Domain("mx1").SelectSingleNode("mailinglist[@name='staff']/member")).GetAttribute("name"));
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}
	}
}
