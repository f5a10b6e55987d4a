// Stand-in for the third-party mail server's add-on (not in the tree): the vendor's API scripts, one per operation,
// which mail's back end (mailBackendServer, 019) runs as
//     <MailAPIInterpreter> <MailAPIInterpreterParams> "<InstallPath>\mailapi\<API>.<MailAPIExtension>" "arg" ...
// and the mail server behind them. Here the interpreter is mono and its parameter this program, so one program serves
// every API and takes the API from the script path's file name: the files in the mailapi folder (written with the
// add-on's registry key by programs/RemotingHost --seed) only mark each API as installed, as the back end checks; they
// are not read. Each API does its work on a plain mail store, mail.xml in the stand-ins' store folder (stubs/HostStore):
// the domains with their settings, IP and features, mailboxes with passwords and names, domain and user aliases,
// forwards, autoresponders, mailing and distribution lists with their members, spam filters, the catch-all user,
// suspended states, and the server's running state. It answers as the back end parses: a list one item a line, a
// refusal as its message on standard output with exit code 1. The arguments are the current API's, or the older
// (3.x) lists when the add-on's key holds 3xcompliantapi, as the back end then sends them.
using System;
using System.IO;
using System.Text;
using System.Xml;
using Microsoft.Win32;

namespace Minonex.Stubs
{
	/// <summary>
	/// A refusal of the mail server; its message is the API's answer.
	/// </summary>
	internal class MailRefused : Exception
	{
		public MailRefused(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// Runs one API of the mail add-on on the mail store.
	/// </summary>
	public sealed class MailAddon
	{
		/// <summary>The APIs the add-on installs: the script names the back end runs.</summary>
		public static readonly string[] Apis = new string[]
		{
			"EStartMailServer", "EStopMailServer",
			"EAddDomain", "EEditDomain", "EDeleteDomain", "ESuspendDomain", "EResumeDomain", "EChangeDomainIP",
			"EPreExportDomain", "EPostExportDomain", "EPreImportDomain", "EPostImportDomain",
			"EGetDomainAliasList", "EAddDomainAlias", "EDeleteDomainAlias",
			"EGetDistributionListList", "EAddDistributionList", "EDeleteDistributionList",
			"EGetDistributionListMemberList", "EAddDistributionListMember", "EDeleteDistributionListMember",
			"EGetMailingListList", "EAddMailingList", "EDeleteMailingList",
			"EGetMailingListMemberList", "EAddMailingListMember", "EDeleteMailingListMember",
			"EGetSpamFilterList", "EAddSpamFilter", "EDeleteSpamFilter",
			"EGetCatchallUser", "ESetCatchallUser", "EGetMailUrl",
			"EAddUser", "EEditUser", "EDeleteUser", "ESuspendUser", "EResumeUser", "EGetUserInfo",
			"EPreExportUser", "EPostExportUser", "EPreImportUser", "EPostImportUser",
			"EGetForwardList", "EAddForward", "EDeleteForward",
			"EGetAutoResponder", "ESetAutoResponder", "EDeleteAutoResponder",
			"EGetUserAliasList", "EAddUserAlias", "EDeleteUserAlias"
		};

		/// <summary>A domain's features, in the order of the APIs' eight "1"/"0" flags; a mailbox's are the last three.</summary>
		private static readonly string[] Features = new string[]
		{
			"mailinglists", "domainaliases", "distributionlists", "spamfilters", "useraliases", "forwards", "autoresponders", "webaccess"
		};

		private const string STORE = "mail";
		private const string DOMAIN_EXPORT = "maildomain.xml";
		private const string MAILBOX_EXPORT = "mailbox.xml";

		private string[] m_Args;
		private bool m_Old;
		private StringBuilder m_Out = new StringBuilder();

		private MailAddon(string[] args, bool old)
		{
			m_Args = args;
			m_Old = old;
		}

		public static int Main(string[] args)
		{
			if (args.Length == 0)
			{
				Console.Out.Write("usage: MailAddon.exe <mailapi script> [argument ...]\n");
				return 2;
			}
			string api = args[0].Substring(args[0].LastIndexOfAny(new char[] { '\\', '/' }) + 1);
			if (api.LastIndexOf('.') > 0)
				api = api.Substring(0, api.LastIndexOf('.'));
			string[] rest = new string[args.Length - 1];
			Array.Copy(args, 1, rest, 0, rest.Length);
			MailAddon addon = new MailAddon(rest, OldApi());
			try
			{
				addon.Run(api);
			}
			catch (MailRefused e)
			{
				Console.Out.Write(e.Message + "\n");
				return 1;
			}
			Console.Out.Write(addon.m_Out.ToString());
			return 0;
		}

		/// <summary>Whether the add-on's key marks its APIs as the 3.x ones.</summary>
		private static bool OldApi()
		{
			RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Minonex\WEBppliance\mailaddon");
			if (key == null)
				return false;
			bool old = key.GetValue("3xcompliantapi") != null;
			key.Close();
			return old;
		}

		private void Run(string api)
		{
			switch (api)
			{
				case "EStartMailServer": Expect(0, 0); Change(new StoreChange(StartServer)); break;
				case "EStopMailServer": Expect(0, 0); Change(new StoreChange(StopServer)); break;
				case "EAddDomain": Expect(15, 6); Change(new StoreChange(AddDomain)); break;
				case "EEditDomain": Expect(10, 2); Change(new StoreChange(EditDomain)); break;
				case "EDeleteDomain": Expect(1, 1); Change(new StoreChange(DeleteDomain)); break;
				case "ESuspendDomain": Expect(1, 1); Change(new StoreChange(SuspendDomain)); break;
				case "EResumeDomain": Expect(1, 1); Change(new StoreChange(ResumeDomain)); break;
				case "EChangeDomainIP": Expect(2, 2); Change(new StoreChange(ChangeDomainIP)); break;
				case "EPreExportDomain": Expect(12, 12); Look(new StoreChange(PreExportDomain)); break;
				case "EPostExportDomain":
				case "EPreImportDomain":
				case "EPostImportDomain": Expect(12, 12); Look(new StoreChange(CheckDomainExport)); break;
				case "EGetDomainAliasList": Expect(1, 1); Look(new StoreChange(GetDomainAliasList)); break;
				case "EAddDomainAlias": Expect(2, 2); Change(new StoreChange(AddDomainAlias)); break;
				case "EDeleteDomainAlias": Expect(2, 1); Change(new StoreChange(DeleteDomainAlias)); break;
				case "EGetDistributionListList": Expect(1, 1); Look(new StoreChange(GetDistributionListList)); break;
				case "EAddDistributionList": Expect(2, 2); Change(new StoreChange(AddDistributionList)); break;
				case "EDeleteDistributionList": Expect(2, 2); Change(new StoreChange(DeleteDistributionList)); break;
				case "EGetDistributionListMemberList": Expect(2, 2); Look(new StoreChange(GetDistributionListMemberList)); break;
				case "EAddDistributionListMember": Expect(3, 3); Change(new StoreChange(AddDistributionListMember)); break;
				case "EDeleteDistributionListMember": Expect(3, 3); Change(new StoreChange(DeleteDistributionListMember)); break;
				case "EGetMailingListList": Expect(1, 1); Look(new StoreChange(GetMailingListList)); break;
				case "EAddMailingList": Expect(2, 2); Change(new StoreChange(AddMailingList)); break;
				case "EDeleteMailingList": Expect(2, 2); Change(new StoreChange(DeleteMailingList)); break;
				case "EGetMailingListMemberList": Expect(2, 2); Look(new StoreChange(GetMailingListMemberList)); break;
				case "EAddMailingListMember": Expect(4, 4); Change(new StoreChange(AddMailingListMember)); break;
				case "EDeleteMailingListMember": Expect(3, 3); Change(new StoreChange(DeleteMailingListMember)); break;
				case "EGetSpamFilterList": Expect(1, 1); Look(new StoreChange(GetSpamFilterList)); break;
				case "EAddSpamFilter": Expect(3, 4); Change(new StoreChange(AddSpamFilter)); break;
				case "EDeleteSpamFilter": Expect(2, 4); Change(new StoreChange(DeleteSpamFilter)); break;
				case "EGetCatchallUser": Expect(1, 1); Look(new StoreChange(GetCatchallUser)); break;
				case "ESetCatchallUser": Expect(2, 2); Change(new StoreChange(SetCatchallUser)); break;
				case "EGetMailUrl": Expect(1, 1); Look(new StoreChange(GetMailUrl)); break;
				case "EAddUser": Expect(9, 6); Change(new StoreChange(AddUser)); break;
				case "EEditUser": Expect(9, 6); Change(new StoreChange(EditUser)); break;
				case "EDeleteUser": Expect(2, 2); Change(new StoreChange(DeleteUser)); break;
				case "ESuspendUser": Expect(2, 2); Change(new StoreChange(SuspendUser)); break;
				case "EResumeUser": Expect(2, 2); Change(new StoreChange(ResumeUser)); break;
				case "EGetUserInfo": Expect(2, 2); Look(new StoreChange(GetUserInfo)); break;
				case "EPreExportUser": Expect(7, 7); Look(new StoreChange(PreExportUser)); break;
				case "EPostExportUser":
				case "EPreImportUser":
				case "EPostImportUser": Expect(7, 7); Look(new StoreChange(CheckUserExport)); break;
				case "EGetForwardList": Expect(2, 2); Look(new StoreChange(GetForwardList)); break;
				case "EAddForward": Expect(3, 3); Change(new StoreChange(AddForward)); break;
				case "EDeleteForward": Expect(3, 3); Change(new StoreChange(DeleteForward)); break;
				case "EGetAutoResponder": Expect(2, 2); Look(new StoreChange(GetAutoResponder)); break;
				case "ESetAutoResponder": Expect(4, 4); Change(new StoreChange(SetAutoResponder)); break;
				case "EDeleteAutoResponder": Expect(2, 2); Change(new StoreChange(DeleteAutoResponder)); break;
				case "EGetUserAliasList": Expect(2, 1); Look(new StoreChange(GetUserAliasList)); break;
				case "EAddUserAlias": Expect(3, 3); Change(new StoreChange(AddUserAlias)); break;
				case "EDeleteUserAlias": Expect(3, 3); Change(new StoreChange(DeleteUserAlias)); break;
				default: throw new MailRefused("Unknown mail API " + api);
			}
		}

		// ---- the store ----

		private void Change(StoreChange change)
		{
			HostStore.Update(STORE, STORE, change);
		}

		private void Look(StoreChange look)
		{
			look(HostStore.Read(STORE, STORE));
		}

		/// <summary>Refuses an argument list of another length than this API's (current or 3.x).</summary>
		private void Expect(int count, int oldCount)
		{
			int expected = m_Old ? oldCount : count;
			if (m_Args.Length != expected)
				throw new MailRefused(String.Format("The API takes {0} arguments, not {1}", expected, m_Args.Length));
		}

		private void Line(string text)
		{
			m_Out.Append(text).Append('\n');
		}

		/// <summary>The child element of that name whose attribute has the value (without case), or null.</summary>
		private static XmlElement Find(XmlNode parent, string element, string attribute, string value)
		{
			foreach (XmlNode node in parent.ChildNodes)
			{
				XmlElement e = node as XmlElement;
				if (e != null && e.Name == element && String.Compare(e.GetAttribute(attribute), value, true) == 0)
					return e;
			}
			return null;
		}

		private static XmlElement Add(XmlNode parent, string element, string attribute, string value)
		{
			XmlElement e = parent.OwnerDocument.CreateElement(element);
			e.SetAttribute(attribute, value);
			parent.AppendChild(e);
			return e;
		}

		private static XmlElement Domain(XmlDocument doc, string name)
		{
			XmlElement domain = Find(doc.DocumentElement, "domain", "name", name);
			if (domain == null)
				throw new MailRefused("Domain " + name + " does not exist");
			return domain;
		}

		private static XmlElement Mailbox(XmlElement domain, string user)
		{
			XmlElement mailbox = Find(domain, "mailbox", "name", user);
			if (mailbox == null)
				throw new MailRefused("Mailbox " + user + "@" + domain.GetAttribute("name") + " does not exist");
			return mailbox;
		}

		private static XmlElement Member(XmlElement parent, string element, string attribute, string value, string what)
		{
			XmlElement found = Find(parent, element, attribute, value);
			if (found == null)
				throw new MailRefused(what + " " + value + " does not exist");
			return found;
		}

		/// <summary>Whether a domain has the name, or a domain alias.</summary>
		private static bool Named(XmlDocument doc, string name)
		{
			foreach (XmlNode node in doc.DocumentElement.SelectNodes("domain"))
			{
				if (String.Compare(((XmlElement) node).GetAttribute("name"), name, true) == 0 || Find(node, "alias", "name", name) != null)
					return true;
			}
			return false;
		}

		/// <summary>Refuses a feature that the domain or mailbox has turned off ("0").</summary>
		private static void Feature(XmlElement holder, string feature, string what)
		{
			if (holder.GetAttribute(feature) == "0")
				throw new MailRefused(what + " are not enabled for " + holder.GetAttribute("name"));
		}

		/// <summary>Sets the features from the flags starting at args[first] (count of them, the last ones of Features).</summary>
		private void SetFeatures(XmlElement holder, int first, int count)
		{
			for (int i = 0; i < count; i++)
				holder.SetAttribute(Features[Features.Length - count + i], m_Args[first + i] == "1" ? "1" : "0");
		}

		/// <summary>Refuses a local name the domain already gives an address (mailbox, user alias, list).</summary>
		private static void Free(XmlElement domain, string name)
		{
			bool taken = Find(domain, "mailinglist", "name", name) != null || Find(domain, "distributionlist", "name", name) != null;
			foreach (XmlNode node in domain.SelectNodes("mailbox"))
			{
				XmlElement mailbox = (XmlElement) node;
				if (String.Compare(mailbox.GetAttribute("name"), name, true) == 0 || Find(mailbox, "alias", "name", name) != null)
					taken = true;
			}
			if (taken)
				throw new MailRefused("Address " + name + "@" + domain.GetAttribute("name") + " already exists");
		}

		/// <summary>Refuses what is not one e-mail address (local@domain, no blanks).</summary>
		private static void Address(string address)
		{
			int at = address.IndexOf('@');
			if (at <= 0 || at != address.LastIndexOf('@') || at == address.Length - 1 || address.IndexOf(' ') >= 0)
				throw new MailRefused("Invalid e-mail address " + address);
		}

		private static void List(XmlElement parent, string element, string attribute, MailAddon to)
		{
			foreach (XmlNode node in parent.SelectNodes(element))
				to.Line(((XmlElement) node).GetAttribute(attribute));
		}

		// ---- the server ----

		private void StartServer(XmlDocument doc)
		{
			if (doc.DocumentElement.GetAttribute("running") != "0")
				throw new MailRefused("The mail server is already running");
			doc.DocumentElement.SetAttribute("running", "1");
		}

		private void StopServer(XmlDocument doc)
		{
			if (doc.DocumentElement.GetAttribute("running") == "0")
				throw new MailRefused("The mail server is not running");
			doc.DocumentElement.SetAttribute("running", "0");
		}

		// ---- domains: name, ip, maildir, maxusers, admin[, pwd, ipbased, F8] ----

		private void AddDomain(XmlDocument doc)
		{
			string name = m_Args[0];
			if (Named(doc, name))
				throw new MailRefused("Domain " + name + " already exists");
			long max;
			if (!Int64.TryParse(m_Args[3], out max) || max < -1 || max == 0)
				throw new MailRefused("Invalid mailbox count " + m_Args[3]);
			XmlElement domain = Add(doc.DocumentElement, "domain", "name", name);
			domain.SetAttribute("ip", m_Args[1]);
			domain.SetAttribute("maildir", m_Args[2]);
			domain.SetAttribute("maxusers", m_Args[3]);
			if (!m_Old)
			{
				domain.SetAttribute("ipbased", m_Args[6]);
				SetFeatures(domain, 7, 8);
			}
			domain.SetAttribute("suspended", "0");
			// the administrator's mailbox, which also takes the mail for addresses the domain has not
			XmlElement admin = Add(domain, "mailbox", "name", m_Args[4]);
			admin.SetAttribute("password", m_Args[5]);
			admin.SetAttribute("suspended", "0");
			domain.SetAttribute("admin", m_Args[4]);
			domain.SetAttribute("catchall", m_Args[4]);
		}

		private void EditDomain(XmlDocument doc)
		{
			XmlElement domain = Domain(doc, m_Args[0]);
			long max;
			if (!Int64.TryParse(m_Args[1], out max) || max < -1 || max == 0)
				throw new MailRefused("Invalid mailbox count " + m_Args[1]);
			int count = domain.SelectNodes("mailbox").Count;
			if (max != -1 && count > max)
				throw new MailRefused(String.Format("Domain {0} has {1} mailboxes, more than {2}", m_Args[0], count, max));
			domain.SetAttribute("maxusers", m_Args[1]);
			if (!m_Old)
				SetFeatures(domain, 2, 8);
		}

		private void DeleteDomain(XmlDocument doc)
		{
			doc.DocumentElement.RemoveChild(Domain(doc, m_Args[0]));
		}

		private void SuspendDomain(XmlDocument doc)
		{
			Domain(doc, m_Args[0]).SetAttribute("suspended", "1");
		}

		private void ResumeDomain(XmlDocument doc)
		{
			Domain(doc, m_Args[0]).SetAttribute("suspended", "0");
		}

		private void ChangeDomainIP(XmlDocument doc)
		{
			Domain(doc, m_Args[0]).SetAttribute("ip", m_Args[1]);
		}

		// ---- a site's export and import (name, maildir, datafolder, admin, F8): the domain's record in the data folder ----

		private void PreExportDomain(XmlDocument doc)
		{
			XmlElement domain = Domain(doc, m_Args[0]);
			if (!Directory.Exists(m_Args[2]))
				throw new MailRefused("Data folder " + m_Args[2] + " does not exist");
			File.WriteAllText(Path.Combine(m_Args[2], DOMAIN_EXPORT), domain.OuterXml);
		}

		/// <summary>After the export, and around the import (the domain made again by then): the record is there.</summary>
		private void CheckDomainExport(XmlDocument doc)
		{
			Domain(doc, m_Args[0]);
			if (!File.Exists(Path.Combine(m_Args[2], DOMAIN_EXPORT)))
				throw new MailRefused("Domain " + m_Args[0] + " has no exported record in " + m_Args[2]);
		}

		// ---- domain aliases ----

		private void GetDomainAliasList(XmlDocument doc)
		{
			List(Domain(doc, m_Args[0]), "alias", "name", this);
		}

		private void AddDomainAlias(XmlDocument doc)
		{
			XmlElement domain = Domain(doc, m_Args[0]);
			Feature(domain, "domainaliases", "Domain aliases");
			string alias = m_Args[1];
			if (Named(doc, alias))
				throw new MailRefused("Domain alias " + alias + " already exists");
			Add(domain, "alias", "name", alias.ToLower());
		}

		private void DeleteDomainAlias(XmlDocument doc)
		{
			string alias = m_Args[m_Args.Length - 1];
			XmlElement found = null;
			foreach (XmlNode node in doc.DocumentElement.SelectNodes("domain"))
			{
				if (m_Old || String.Compare(((XmlElement) node).GetAttribute("name"), m_Args[0], true) == 0)
					found = Find(node, "alias", "name", alias);
				if (found != null)
					break;
			}
			if (!m_Old)
				Domain(doc, m_Args[0]);
			if (found == null)
				throw new MailRefused("Domain alias " + alias + " does not exist");
			found.ParentNode.RemoveChild(found);
		}

		// ---- distribution lists ----

		private void GetDistributionListList(XmlDocument doc)
		{
			List(Domain(doc, m_Args[0]), "distributionlist", "name", this);
		}

		private void AddDistributionList(XmlDocument doc)
		{
			XmlElement domain = Domain(doc, m_Args[0]);
			Feature(domain, "distributionlists", "Distribution lists");
			Free(domain, m_Args[1]);
			Add(domain, "distributionlist", "name", m_Args[1]);
		}

		private void DeleteDistributionList(XmlDocument doc)
		{
			XmlElement domain = Domain(doc, m_Args[0]);
			domain.RemoveChild(Member(domain, "distributionlist", "name", m_Args[1], "Distribution list"));
		}

		private void GetDistributionListMemberList(XmlDocument doc)
		{
			List(Member(Domain(doc, m_Args[0]), "distributionlist", "name", m_Args[1], "Distribution list"), "member", "address", this);
		}

		private void AddDistributionListMember(XmlDocument doc)
		{
			XmlElement list = Member(Domain(doc, m_Args[0]), "distributionlist", "name", m_Args[1], "Distribution list");
			Address(m_Args[2]);
			if (Find(list, "member", "address", m_Args[2]) != null)
				throw new MailRefused(m_Args[2] + " is already a member of " + m_Args[1]);
			Add(list, "member", "address", m_Args[2]);
		}

		private void DeleteDistributionListMember(XmlDocument doc)
		{
			XmlElement list = Member(Domain(doc, m_Args[0]), "distributionlist", "name", m_Args[1], "Distribution list");
			list.RemoveChild(Member(list, "member", "address", m_Args[2], "Member"));
		}

		// ---- mailing lists (members: name and address, listed as name:address) ----

		private void GetMailingListList(XmlDocument doc)
		{
			List(Domain(doc, m_Args[0]), "mailinglist", "name", this);
		}

		private void AddMailingList(XmlDocument doc)
		{
			XmlElement domain = Domain(doc, m_Args[0]);
			Feature(domain, "mailinglists", "Mailing lists");
			Free(domain, m_Args[1]);
			Add(domain, "mailinglist", "name", m_Args[1]);
		}

		private void DeleteMailingList(XmlDocument doc)
		{
			XmlElement domain = Domain(doc, m_Args[0]);
			domain.RemoveChild(Member(domain, "mailinglist", "name", m_Args[1], "Mailing list"));
		}

		private void GetMailingListMemberList(XmlDocument doc)
		{
			XmlElement list = Member(Domain(doc, m_Args[0]), "mailinglist", "name", m_Args[1], "Mailing list");
			foreach (XmlNode node in list.SelectNodes("member"))
				Line(((XmlElement) node).GetAttribute("name") + ":" + ((XmlElement) node).GetAttribute("address"));
		}

		private void AddMailingListMember(XmlDocument doc)
		{
			XmlElement list = Member(Domain(doc, m_Args[0]), "mailinglist", "name", m_Args[1], "Mailing list");
			Address(m_Args[3]);
			if (m_Args[2].IndexOf(':') >= 0)
				throw new MailRefused("Invalid member name " + m_Args[2]);
			if (Find(list, "member", "address", m_Args[3]) != null)
				throw new MailRefused(m_Args[3] + " is already a member of " + m_Args[1]);
			Add(list, "member", "address", m_Args[3]).SetAttribute("name", m_Args[2]);
		}

		private void DeleteMailingListMember(XmlDocument doc)
		{
			XmlElement list = Member(Domain(doc, m_Args[0]), "mailinglist", "name", m_Args[1], "Mailing list");
			list.RemoveChild(Member(list, "member", "address", m_Args[2], "Member"));
		}

		// ---- spam filters: an address (domain, e-mail or IP) and its type (DOMAIN, EMAIL, IP; 3.x: 1, 2) ----

		private void GetSpamFilterList(XmlDocument doc)
		{
			foreach (XmlNode node in Domain(doc, m_Args[0]).SelectNodes("spamfilter"))
			{
				XmlElement filter = (XmlElement) node;
				Line(m_Old ? "0 " + filter.GetAttribute("type") + " " + filter.GetAttribute("address") : filter.GetAttribute("address"));
			}
		}

		private void AddSpamFilter(XmlDocument doc)
		{
			XmlElement domain = Domain(doc, m_Args[0]);
			string address = m_Old ? m_Args[3] : m_Args[1];
			string type = m_Old ? m_Args[2] : m_Args[2].ToUpper();
			if (Array.IndexOf(m_Old ? new string[] { "1", "2" } : new string[] { "DOMAIN", "EMAIL", "IP" }, type) < 0)
				throw new MailRefused("Invalid spam filter type " + type);
			Feature(domain, "spamfilters", "Spam filters");
			if (Find(domain, "spamfilter", "address", address) != null)
				throw new MailRefused("Spam filter " + address + " already exists");
			Add(domain, "spamfilter", "address", address).SetAttribute("type", type);
		}

		private void DeleteSpamFilter(XmlDocument doc)
		{
			XmlElement domain = Domain(doc, m_Args[0]);
			domain.RemoveChild(Member(domain, "spamfilter", "address", m_Old ? m_Args[3] : m_Args[1], "Spam filter"));
		}

		// ---- the catch-all user and web mail ----

		/// <summary>The catch-all user's address (the front end's catch-all form shows it in its e-mail field).</summary>
		private void GetCatchallUser(XmlDocument doc)
		{
			XmlElement domain = Domain(doc, m_Args[0]);
			Line(domain.GetAttribute("catchall") + "@" + domain.GetAttribute("name"));
		}

		/// <summary>The catch-all user: one of the domain's mailboxes, by its address (as the catch-all form and
		/// EGetCatchallUser give it) or its name; an address of another domain is no mailbox of this one.</summary>
		private void SetCatchallUser(XmlDocument doc)
		{
			XmlElement domain = Domain(doc, m_Args[0]);
			string user = m_Args[1];
			int at = user.IndexOf('@');
			if (at >= 0)
			{
				if (String.Compare(user.Substring(at + 1), domain.GetAttribute("name"), true) != 0)
					throw new MailRefused("Mailbox " + user + " does not exist");
				user = user.Substring(0, at);
			}
			domain.SetAttribute("catchall", Mailbox(domain, user).GetAttribute("name"));
		}

		/// <summary>The domain's web mail: on its mail host (mail.domain, the name the back end gives the domain's MX).</summary>
		private void GetMailUrl(XmlDocument doc)
		{
			Line("http://mail." + Domain(doc, m_Args[0]).GetAttribute("name") + "/");
		}

		// ---- mailboxes: domain, user, password, first, middle, last[, forwards, autoresponders, webaccess] ----

		private void AddUser(XmlDocument doc)
		{
			XmlElement domain = Domain(doc, m_Args[0]);
			Free(domain, m_Args[1]);
			long max = Int64.Parse(domain.GetAttribute("maxusers"));
			if (max != -1 && domain.SelectNodes("mailbox").Count >= max)
				throw new MailRefused(String.Format("Domain {0} has reached its limit of {1} mailboxes", m_Args[0], max));
			XmlElement mailbox = Add(domain, "mailbox", "name", m_Args[1]);
			mailbox.SetAttribute("suspended", "0");
			SetMailbox(mailbox);
		}

		private void EditUser(XmlDocument doc)
		{
			SetMailbox(Mailbox(Domain(doc, m_Args[0]), m_Args[1]));
		}

		private void SetMailbox(XmlElement mailbox)
		{
			mailbox.SetAttribute("password", m_Args[2]);
			mailbox.SetAttribute("first", m_Args[3]);
			mailbox.SetAttribute("middle", m_Args[4]);
			mailbox.SetAttribute("last", m_Args[5]);
			if (!m_Old)
				SetFeatures(mailbox, 6, 3);
		}

		private void DeleteUser(XmlDocument doc)
		{
			XmlElement domain = Domain(doc, m_Args[0]);
			XmlElement mailbox = Mailbox(domain, m_Args[1]);
			if (String.Compare(mailbox.GetAttribute("name"), domain.GetAttribute("admin"), true) == 0)
				throw new MailRefused("The administrator's mailbox goes only with its domain");
			domain.RemoveChild(mailbox);
			if (String.Compare(domain.GetAttribute("catchall"), m_Args[1], true) == 0)
				domain.SetAttribute("catchall", domain.GetAttribute("admin"));
		}

		private void SuspendUser(XmlDocument doc)
		{
			Mailbox(Domain(doc, m_Args[0]), m_Args[1]).SetAttribute("suspended", "1");
		}

		private void ResumeUser(XmlDocument doc)
		{
			Mailbox(Domain(doc, m_Args[0]), m_Args[1]).SetAttribute("suspended", "0");
		}

		/// <summary>3.x: user:first:middle:last:suspended:autoresponder (1 when it has one).</summary>
		private void GetUserInfo(XmlDocument doc)
		{
			XmlElement mailbox = Mailbox(Domain(doc, m_Args[0]), m_Args[1]);
			Line(String.Join(":", new string[] { mailbox.GetAttribute("name"), mailbox.GetAttribute("first"), mailbox.GetAttribute("middle"),
				mailbox.GetAttribute("last"), mailbox.GetAttribute("suspended"), mailbox.SelectSingleNode("autoresponder") != null ? "1" : "0" }));
		}

		// ---- a user's export and import (domain, user, maildir, datafolder, F3): the mailbox's record in the data folder ----

		private void PreExportUser(XmlDocument doc)
		{
			XmlElement mailbox = Mailbox(Domain(doc, m_Args[0]), m_Args[1]);
			if (!Directory.Exists(m_Args[3]))
				throw new MailRefused("Data folder " + m_Args[3] + " does not exist");
			File.WriteAllText(Path.Combine(m_Args[3], MAILBOX_EXPORT), mailbox.OuterXml);
		}

		private void CheckUserExport(XmlDocument doc)
		{
			Mailbox(Domain(doc, m_Args[0]), m_Args[1]);
			if (!File.Exists(Path.Combine(m_Args[3], MAILBOX_EXPORT)))
				throw new MailRefused("Mailbox " + m_Args[1] + "@" + m_Args[0] + " has no exported record in " + m_Args[3]);
		}

		// ---- forwards ----

		/// <summary>One address a line; 3.x: "user address,address" (nothing when none).</summary>
		private void GetForwardList(XmlDocument doc)
		{
			XmlElement mailbox = Mailbox(Domain(doc, m_Args[0]), m_Args[1]);
			XmlNodeList forwards = mailbox.SelectNodes("forward");
			if (!m_Old)
				List(mailbox, "forward", "address", this);
			else if (forwards.Count > 0)
				Line(mailbox.GetAttribute("name") + " " + Joined(mailbox, "forward", "address"));
		}

		private static string Joined(XmlElement parent, string element, string attribute)
		{
			StringBuilder joined = new StringBuilder();
			foreach (XmlNode node in parent.SelectNodes(element))
				joined.Append(joined.Length > 0 ? "," : "").Append(((XmlElement) node).GetAttribute(attribute));
			return joined.ToString();
		}

		private void AddForward(XmlDocument doc)
		{
			XmlElement mailbox = Mailbox(Domain(doc, m_Args[0]), m_Args[1]);
			Feature(mailbox, "forwards", "Forwards");
			Address(m_Args[2]);
			if (Find(mailbox, "forward", "address", m_Args[2]) != null)
				throw new MailRefused("Forward to " + m_Args[2] + " already exists");
			Add(mailbox, "forward", "address", m_Args[2]);
		}

		private void DeleteForward(XmlDocument doc)
		{
			XmlElement mailbox = Mailbox(Domain(doc, m_Args[0]), m_Args[1]);
			mailbox.RemoveChild(Member(mailbox, "forward", "address", m_Args[2], "Forward to"));
		}

		// ---- the autoresponder: its subject, then its message (3.x: lines joined with '#') ----

		private void GetAutoResponder(XmlDocument doc)
		{
			XmlElement responder = (XmlElement) Mailbox(Domain(doc, m_Args[0]), m_Args[1]).SelectSingleNode("autoresponder");
			if (responder == null)
				return;
			Line(responder.GetAttribute("subject"));
			if (responder.InnerText != "")
				Line(responder.InnerText.TrimEnd('\n'));
		}

		private void SetAutoResponder(XmlDocument doc)
		{
			XmlElement mailbox = Mailbox(Domain(doc, m_Args[0]), m_Args[1]);
			Feature(mailbox, "autoresponders", "Autoresponders");
			XmlNode old = mailbox.SelectSingleNode("autoresponder");
			if (old != null)
				mailbox.RemoveChild(old);
			XmlElement responder = Add(mailbox, "autoresponder", "subject", m_Args[2]);
			responder.InnerText = (m_Old ? m_Args[3].Replace('#', '\n') : m_Args[3]).Replace("\r\n", "\n");
		}

		private void DeleteAutoResponder(XmlDocument doc)
		{
			XmlElement mailbox = Mailbox(Domain(doc, m_Args[0]), m_Args[1]);
			XmlNode old = mailbox.SelectSingleNode("autoresponder");
			if (old != null)
				mailbox.RemoveChild(old);
		}

		// ---- user aliases ----

		/// <summary>The user's aliases one a line; 3.x (domain only): each mailbox a line, "user alias,alias".</summary>
		private void GetUserAliasList(XmlDocument doc)
		{
			XmlElement domain = Domain(doc, m_Args[0]);
			if (!m_Old)
			{
				List(Mailbox(domain, m_Args[1]), "alias", "name", this);
				return;
			}
			foreach (XmlNode node in domain.SelectNodes("mailbox"))
			{
				string aliases = Joined((XmlElement) node, "alias", "name");
				Line(((XmlElement) node).GetAttribute("name") + (aliases != "" ? " " + aliases : ""));
			}
		}

		private void AddUserAlias(XmlDocument doc)
		{
			XmlElement domain = Domain(doc, m_Args[0]);
			XmlElement mailbox = Mailbox(domain, m_Args[1]);
			Feature(domain, "useraliases", "User aliases");
			Free(domain, m_Args[2]);
			Add(mailbox, "alias", "name", m_Args[2]);
		}

		private void DeleteUserAlias(XmlDocument doc)
		{
			XmlElement mailbox = Mailbox(Domain(doc, m_Args[0]), m_Args[1]);
			mailbox.RemoveChild(Member(mailbox, "alias", "name", m_Args[2], "User alias"));
		}
	}
}
