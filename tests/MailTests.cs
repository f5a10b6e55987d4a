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
			Assert.Equal(new string[] { "EAddSpamFilter", "Invalid spam filter address specified" }, refused.ExcDetails.Args);
		}
	}
}

namespace Minonex.Tests
{
	// The engine stand-in and the remoting host as a managed server runs them for the mail back end, over a
	// registry of their own seeded by the host's --seed (the mail add-on's stand-in installed), with Mono's
	// Windows path mapping as README's start runs them: the engine with a copy of the catalogue that also names
	// mail's site and user classes (the default one leaves them out).
	public class MailHostFixture : CatalogueHostFixture
	{
		protected override void Name(XmlDocument catalogue)
		{
			XmlElement component = (XmlElement) catalogue.SelectSingleNode("/engine/service[@name='mail']/component[@name='mail']");
			component.SetAttribute("vsc", "Minonex.Services.mail.Backend.MailVirtualServiceComponent");
			component.SetAttribute("vscu", "Minonex.Services.mail.Backend.MailVirtualServiceComponentUser");
		}
	}

	// The mail back end run by the engine stand-in (in its own process, as on an appliance).
	public class MailEngineTests : IClassFixture<MailHostFixture>
	{
		private MailHostFixture host;

		public MailEngineTests(MailHostFixture host)
		{
			this.host = host;
		}

		// Enabling mail on a site provisions its mail plug-in, which reads the site's home folder, address, user
		// limit and IP-based flag from WebHosting's site class: with none in the catalogue nothing exports them, the
		// Provision fails before it reaches the mail server and the engine undoes the site.
		[Fact]
		public void EnablingMailOnASiteStopsWhereNothingExportsTheSitesHosting()
		{
			ProvEngineConn admin = host.Admin();
			Assert.Throws<SDPException>(() => admin.AddSite(EngineFixture.Site("m1.mail.test", "mail", "mail"), EngineFixture.Admin("m1")));
			EngineFixture.Step(admin, "Minonex.Services.mail.Backend.MailVirtualServiceComponent: nothing exports ip, homedir, MaxUsers, IsIpbased, GlobalChangeIPNotification, WVSCInstantiator, changeip, ChangeMaxUserCount");
			Assert.Contains("System.NullReferenceException", EngineFixture.Step(admin, "Provision mail for m1.mail.test").Exception);
			Assert.Throws<SDPException>(() => admin.GetSiteInfo(new OUKey("m1.mail.test")));
			Assert.Null(MailSiteTests.Domain("m1.mail.test"));
		}
	}

	// The remoting host serving the mail server (mailBackendServer) with Mono's Windows path mapping, over a registry
	// of its own seeded by its --seed: the mail add-on's stand-in installed. The plug-ins made in the tests' process
	// read the add-on's key there too (their constructor makes the mail server when the machine is an appliance), so
	// the seed is also run in the tests' own registry, as README's start runs it.
	public class MailServerHost : RemotingHostFixture
	{
		public MailServerHost() : base(true)
		{
			ProgramTests.Run("RemotingHost", "--seed");
		}
	}

	// The same with the add-on's scripts marked as the older (3.x) API.
	public class Mail3xServerHost : MailServerHost
	{
		protected override void Seeded()
		{
			string values = Path.Combine(m_Registry, "LocalMachine/software/minonex/webppliance/mailaddon/values.xml");
			File.WriteAllText(values, File.ReadAllText(values).Replace("</values>", "<value name=\"3xcompliantapi\"\ntype=\"string\">1</value>\n</values>"));
		}
	}

	// The mail plug-ins of a site and its user, made and wired in-process as the engine makes them, what WebHosting
	// and the configuration manager export to them given here; their mail server the remoting host's, which they
	// reach as on a Unify server (the ports are the fixture's). Each job's result is read in the mail store.
	public class MailSiteTests : IClassFixture<MailServerHost>
	{
		private MailServerHost host;

		public MailSiteTests(MailServerHost host)
		{
			this.host = host;
		}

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
			if (store == null || store == "")
				store = Path.Combine(ProgramTests.Root, "run/hosts");
			XmlDocument mail = new XmlDocument();
			if (File.Exists(Path.Combine(store, "mail.xml")))
				mail.Load(Path.Combine(store, "mail.xml"));
			else
				mail.LoadXml("<mail />");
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
			mailRemotingInterface mail = (mailRemotingInterface) Activator.GetObject(typeof(mailRemotingInterface), url + "mail");
			SyteFen.MinonexServiceBackend backend = (SyteFen.MinonexServiceBackend) Activator.GetObject(typeof(SyteFen.ServiceBackendInterface), url + "MinonexServiceBackend");
			Set(plugin, "m_RemoteObject", mail);
			Set(plugin, plugin is MailVirtualServiceComponent ? "MinonexRemoteObject" : "m_eblib_RemoteObject", backend);
			Set(plugin, "m_bbackwardcompatible", mail.NeedBackwardCompatibility());
		}

		static void Set(object plugin, string field, object value)
		{
			plugin.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(plugin, value);
		}

		/// <summary>The mail plug-in of the site "name" (administrator adm), with this mail config.</summary>
		internal static MailVirtualServiceComponent Site(string url, string name, EDictionary config)
		{
			PluginWiring wiring = new PluginWiring();
			Hosting hosting = new Hosting();
			hosting.Site = name;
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
			MailVirtualServiceComponentUser mail = (MailVirtualServiceComponentUser) wiring.Create("mail", typeof(MailVirtualServiceComponentUser), data, site, null, null, user);
			OnServer(mail, url);
			return mail;
		}

		static EDictionary Features(bool on)
		{
			EDictionary config = new EDictionary();
			foreach (string feature in new string[] { "EnableMailingLists", "EnableDomainAliases", "EnableDistributionLists", "EnableSpamFilters", "EnableWebAccess" })
				config[feature] = on;
			return config;
		}

		MailVirtualServiceComponent Provisioned(string name)
		{
			MailVirtualServiceComponent mail = Site(host.Url, name, Features(true));
			mail.Provision();
			return mail;
		}

		// The site's domain is made with the site's address, mail folder, user limit (one more: the administrator's
		// mailbox) and mail features; the administrator's mailbox has the administrator's password, and changes it.
		[Fact]
		public void ASiteWithMailIsADomainWithTheSitesLimitsAndOptionsAndItsAdministratorsMailbox()
		{
			EDictionary config = Features(false);
			config["EnableMailingLists"] = true;
			MailVirtualServiceComponent mail = Site(host.Url, "s1.mail.test", config);
			mail.Provision();
			XmlElement domain = Domain("s1.mail.test");
			Assert.Equal("127.0.0.1", domain.GetAttribute("ip"));
			Assert.Equal(@"C:\Domains\s1.mail.test\mail", domain.GetAttribute("maildir"));
			Assert.Equal("3", domain.GetAttribute("maxusers"));
			Assert.Equal("1", domain.GetAttribute("mailinglists"));
			Assert.Equal("0", domain.GetAttribute("domainaliases"));
			Assert.Equal("secret", domain.SelectSingleNode("mailbox[@name='adm']/@password").Value);
			Assert.True((bool) config["IsMailProvisioned"]);

			mail.ChangeMainAdminPassword("adm@s1.mail.test", "new");
			Assert.Equal("new", Domain("s1.mail.test").SelectSingleNode("mailbox[@name='adm']/@password").Value);
			CatchAllMailException off = Assert.Throws<CatchAllMailException>(() => mail.AddDomainAlias("other.test"));
			Assert.Contains("Domain aliases are not enabled for s1.mail.test", (string) off.ExcDetails.Args[1]);
		}

		// The site administrator's domain aliases and lists: mailing lists (members with name and address) and
		// distribution lists (members by address); an alias or a member that is there already is refused.
		[Fact]
		public void TheSiteAdminKeepsDomainAliasesAndListsWithTheirMembers()
		{
			MailVirtualServiceComponent mail = Provisioned("s2.mail.test");
			mail.AddDomainAlias("s2.alias.test");
			Assert.Equal("s2.alias.test", mail.GetDomainAliasList()[0].DomainAliasName);
			CatchAllMailException again = Assert.Throws<CatchAllMailException>(() => mail.AddDomainAlias("s2.alias.test"));
			Assert.Equal("EAddDomainAlias", again.ExcDetails.Args[0]);
			Assert.Contains("Domain alias s2.alias.test already exists", (string) again.ExcDetails.Args[1]);
			mail.DeleteDomainAlias("s2.alias.test");
			Assert.Empty(mail.GetDomainAliasList());

			mail.AddMailingList("staff");
			mail.AddMailingListMember("staff", new MailingListMember("Ann Lee", "ann@example.test"));
			MailingListMember member = mail.GetMailingListMemberList("staff")[0];
			Assert.Equal("Ann Lee", member.MailingListMemberName);
			Assert.Equal("ann@example.test", member.MailingListMemberEmail);
			Assert.Equal("staff", mail.GetMailingListList()[0].MailingListName);
			mail.DeleteMailingListMember("staff", "ann@example.test");
			Assert.Empty(mail.GetMailingListMemberList("staff"));

			mail.AddDistributionList("all");
			mail.AddDistributionListMember("all", "bob@example.test");
			Assert.Equal("bob@example.test", mail.GetDistributionListMemberList("all")[0].DistributionListMemberAddress);
			CatchAllMailException member2 = Assert.Throws<CatchAllMailException>(() => mail.AddDistributionListMember("all", "bob@example.test"));
			Assert.Contains("bob@example.test is already a member of all", (string) member2.ExcDetails.Args[1]);
			mail.DeleteDistributionList("all");
			Assert.Empty(mail.GetDistributionListList());
			Assert.Equal(1, Domain("s2.mail.test").SelectNodes("mailinglist").Count);
		}

		// A spam filter is told by its address: an IP address, an e-mail address or a domain; the catch-all user
		// (at first the administrator) is one of the domain's mailboxes; the webmail URL is the domain's mail host.
		[Fact]
		public void TheSiteAdminsSpamFiltersCatchAllUserAndWebmail()
		{
			MailVirtualServiceComponent mail = Provisioned("s3.mail.test");
			mail.AddSpamFilter("10.0.0.9");
			mail.AddSpamFilter("spam@junk.test");
			mail.AddSpamFilter("junk.test");
			XmlElement domain = Domain("s3.mail.test");
			Assert.Equal("IP", domain.SelectSingleNode("spamfilter[@address='10.0.0.9']/@type").Value);
			Assert.Equal("EMAIL", domain.SelectSingleNode("spamfilter[@address='spam@junk.test']/@type").Value);
			Assert.Equal("DOMAIN", domain.SelectSingleNode("spamfilter[@address='junk.test']/@type").Value);
			mail.DeleteSpamFilter("spam@junk.test");
			Assert.Equal(2, mail.GetSpamFilterList().Length);

			Assert.Equal("adm", mail.GetCatchallUser());
			CatchAllMailException unknown = Assert.Throws<CatchAllMailException>(() => mail.SetCatchallUser("nobody"));
			Assert.Contains("Mailbox nobody@s3.mail.test does not exist", (string) unknown.ExcDetails.Args[1]);
			Assert.Equal("http://mail.s3.mail.test/", mail.GetMailUrl());
		}

		// A user given mail has a mailbox with the user's names and password and the user's features; the user
		// changes the password and keeps forwards, aliases and an autoresponder.
		[Fact]
		public void AUserGivenMailHasAMailboxWithForwardsAliasesAndAnAutoresponder()
		{
			MailVirtualServiceComponent site = Provisioned("u1.mail.test");
			MailVirtualServiceComponentUser user = User(host.Url, site);
			user.Provision();
			XmlElement mailbox = (XmlElement) Domain("u1.mail.test").SelectSingleNode("mailbox[@name='ann']");
			Assert.Equal("Ann", mailbox.GetAttribute("first"));
			Assert.Equal("Lee", mailbox.GetAttribute("last"));
			Assert.Equal("1", mailbox.GetAttribute("autoresponders"));
			Assert.Equal("ann@u1.mail.test", user.GetMailUser());
			user.ChangePassword("pw2");
			Assert.Equal("pw2", Domain("u1.mail.test").SelectSingleNode("mailbox[@name='ann']/@password").Value);

			user.AddForward("ann@elsewhere.test");
			Assert.Equal("ann@elsewhere.test", user.GetForwardList()[0].EmailAddress);
			user.DeleteForward("ann@elsewhere.test");
			Assert.Empty(user.GetForwardList());
			user.AddUserAlias("annie");
			Assert.Equal("annie", user.GetUserAliasList()[0].UserAliasName);

			AutoResponder away = new AutoResponder();
			away.bAutoResponder = true;
			away.AutoResponderSubject = "Away";
			away.AutoResponderMessage = "Out of office.\nBack on Monday.";
			user.SetAutoResponder(away);
			AutoResponder read = user.GetAutoResponder();
			Assert.True(read.bAutoResponder);
			Assert.Equal("Away", read.AutoResponderSubject);
			Assert.Equal("Out of office.\nBack on Monday.\n", read.AutoResponderMessage);
			away.bAutoResponder = false;
			user.SetAutoResponder(away);
			Assert.False(user.GetAutoResponder().bAutoResponder);
		}

		// Suspending a site suspends its domain, suspending a user the user's mailbox; resuming undoes each.
		[Fact]
		public void SuspendingAndResumingASiteAndAUser()
		{
			MailVirtualServiceComponent site = Provisioned("u2.mail.test");
			MailVirtualServiceComponentUser user = User(host.Url, site);
			user.Provision();
			site.Stop();
			user.Stop();
			Assert.Equal("1", Domain("u2.mail.test").GetAttribute("suspended"));
			Assert.Equal("1", Domain("u2.mail.test").SelectSingleNode("mailbox[@name='ann']/@suspended").Value);
			site.Start();
			user.Start();
			Assert.Equal("0", Domain("u2.mail.test").GetAttribute("suspended"));
			Assert.Equal("0", Domain("u2.mail.test").SelectSingleNode("mailbox[@name='ann']/@suspended").Value);
		}

		// Deleting a user removes its aliases and then its mailbox; deleting the site its domain.
		[Fact]
		public void DeletingAUserAndTheSiteRemoveTheMailboxAndTheDomain()
		{
			MailVirtualServiceComponent site = Provisioned("u3.mail.test");
			MailVirtualServiceComponentUser user = User(host.Url, site);
			user.Provision();
			user.AddUserAlias("annie");
			user.Destroy();
			Assert.Null(Domain("u3.mail.test").SelectSingleNode("mailbox[@name='ann']"));
			site.Destroy();
			Assert.Null(Domain("u3.mail.test"));
		}

		// The site's export runs the add-on's pre and post steps (its record of the domain in the data folder)
		// around the back end's own files of the lists; the import into the site made again brings them back.
		[Fact]
		public void ASitesMailIsExportedAndImportedWithTheAddOnsSteps()
		{
			string folder = Path.Combine(Path.GetTempPath(), "minonex-mailexport-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				MailVirtualServiceComponent site = Provisioned("x1.mail.test");
				site.AddMailingList("staff");
				site.AddMailingListMember("staff", new MailingListMember("Ann Lee", "ann@example.test"));
				site.Export(folder);
				Assert.True(File.Exists(Path.Combine(folder, "maildomain.xml")));
				Assert.True(File.Exists(Path.Combine(folder, "mailinglist.xml")));
				site.Destroy();

				site = Provisioned("x1.mail.test");
				site.Import(folder);
				Assert.Equal("Ann Lee", site.GetMailingListMemberList("staff")[0].MailingListMemberName);
			}
			finally
			{
				Directory.Delete(folder, true);
			}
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
			MailVirtualServiceComponent site = MailSiteTests.Site(host.Url, "o1.mail.test", new EDictionary());
			site.Provision();
			Assert.Equal("", MailSiteTests.Domain("o1.mail.test").GetAttribute("mailinglists"));
			site.AddSpamFilter("10.0.0.9");
			Assert.Equal("2", MailSiteTests.Domain("o1.mail.test").SelectSingleNode("spamfilter/@type").Value);
			Assert.Equal("10.0.0.9", site.GetSpamFilterList()[0].SpamFilterAddress);
			site.AddDomainAlias("o1.alias.test");
			site.DeleteDomainAlias("o1.alias.test");
			Assert.Empty(site.GetDomainAliasList());

			MailVirtualServiceComponentUser user = MailSiteTests.User(host.Url, site);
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
			Assert.Equal("Out of office.\nBack on Monday.", MailSiteTests.Domain("o1.mail.test").SelectSingleNode("mailbox[@name='ann']/autoresponder").InnerText);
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
			File.WriteAllText(product, Regex.Replace(File.ReadAllText(product), "(name=\"InstallPath\"\ntype=\"string\">)[^<]*", "${1}" + Install + "/wvh/"));
			Directory.CreateDirectory(Path.Combine(Install, "wvh"));
			File.WriteAllText(Path.Combine(Install, "wvh/x.pl"), "");
			string key = Path.Combine(m_Registry, "LocalMachine/software/minonex/webppliance/mailaddon/values.xml");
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
			Assert.False(mail.NeedBackwardCompatibility());
			string stdout;
			Exception missing = Assert.ThrowsAny<Exception>(() => mail.InvokeMailAPI("EGetDomainAliasList", new string[] { "m.test" }, out stdout));
			Assert.EndsWith("mailapi\\EGetDomainAliasList.pl is not implemented by the mail vendor", missing.Message);
			Exception outside = Assert.ThrowsAny<Exception>(() => mail.InvokeMailAPI("../../x", new string[0], out stdout));
			Assert.Equal(host.Install + "/wvh/\\mailapi\\../../x.pl is not implemented by the mail vendor", outside.Message);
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
				isp.Page = isp.Page.Replace("name=\"__EVENTTARGET\"", "").Replace("name=\"__EVENTARGUMENT\"", "");
				isp.Post(overview, "__EVENTTARGET", target, "__EVENTARGUMENT", action);
				Assert.Equal(action.EndsWith("suspend") ? "0" : "1", MailSiteTests.Store().GetAttribute("running"));
				isp.Get(overview);
			}
		}

		// The ISP's usage collection on a server with a site with mail asks the server's mail for the sites' figures.
		[Fact]
		public void TheUsageCollectionAsksTheServersMail()
		{
			web.Engine("admin", "minonex").AddSite(EngineFixture.Site("mc1.mail.test", "mail", "mail"), EngineFixture.Admin("mc1"));
			Browser isp = web.Isp().Get("ispadmin/usage/start_metering.aspx");
			Assert.Contains("CollectUsage Status: Completed", ReportScreensTests.Status(isp, isp.Location).Text);
			SearchObject search = new SearchObject();
			search.AddComparison("Description", "GetOrgStatistics mail on localhost");
			ActionLogList steps = web.Engine("admin", "minonex").GetActionLogList(search);
			Assert.True(steps.totalCount > 0);
			Assert.Null(steps.entries[0].Exception);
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
