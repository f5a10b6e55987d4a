// Stand-in for the machine's Windows accounts as ADSI's WinNT:// provider shows them
// (WinNT://<this machine>,computer and WinNT://<this machine>/<name>): users and groups kept in
// accounts.xml of the stand-ins' store, in the format the other stand-ins read:
//   <accounts><user name="u" password="p" description="d" flags="66048" sid="S-1-5-21-1000-1000-1000-1001" />
//   <group name="g" description="d" sid="..."><member>u</member></group></accounts>
// As Windows does: names compared without case; a user or group of a name that is taken is refused,
// so is a missing one, a member added twice or removed when not there; a new account gets the next
// SID of this machine's domain. The groups the code assumes (Administrators, IIS_WPG,
// WVH_ANON_USERS_GROUP, AllISPUsersGroup, WVH_AD_USER_GROUP) are seeded when the file lacks them.
using System;
using System.Collections;
using System.Xml;
using Minonex.Stubs;

namespace System.DirectoryServices
{
	internal sealed class Accounts : Provider
	{
		public static readonly Accounts Instance = new Accounts();

		private const string c_File = "accounts";
		private const string c_Domain = "S-1-5-21-1000-1000-1000-";

		private static readonly string[] s_Groups = new string[] {
			"Administrators", "S-1-5-32-544", "Administrators have complete and unrestricted access to the computer",
			"IIS_WPG", c_Domain + "1000", "IIS Worker Process Group",
			"WVH_ANON_USERS_GROUP", c_Domain + "1002", "Anonymous users of the hosted sites",
			"AllISPUsersGroup", c_Domain + "1003", "All users of the ISP",
			"WVH_AD_USER_GROUP", c_Domain + "1004", "Directory users of the hosted sites" };

		private Accounts()
		{
		}

		public override string Scheme
		{
			get { return "WinNT"; }
		}

		/// <summary>"host,computer" is the machine (no parts); "host/name[,class]" an account.</summary>
		public override string[] Parse(string rest)
		{
			string path = rest;
			int comma = path.IndexOf(',');
			if (comma >= 0)
				path = path.Substring(0, comma);
			string[] all = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			// Only this machine is served: a WinNT path naming another computer or a domain fails
			// here as a network path not found, and a domain/computer/account path of three parts
			// fails as not found, whereas ADSI's WinNT provider resolves such paths.
			if (all.Length == 0 || !IsThisMachine(all[0]))
				throw Error(unchecked((int) 0x80070035), "The network path was not found. (WinNT://" + rest + ")");
			if (all.Length > 2)
				throw NotFound("WinNT://" + rest);
			return all.Length == 1 ? new string[0] : new string[] { all[1] };
		}

		public override string NameOf(string[] parts)
		{
			if (parts.Length == 0)
				return Environment.MachineName;
			XmlElement account = Find(Document(), parts[0]);
			return account != null ? account.GetAttribute("name") : parts[0];
		}

		public override string ChildPath(string path, string name)
		{
			return "WinNT://" + Environment.MachineName + "/" + name;
		}

		public override string ClassOf(string[] parts)
		{
			if (parts.Length == 0)
				return "Computer";
			return Class(Account(Document(), parts[0]));
		}

		public override Hashtable Read(string[] parts)
		{
			Hashtable read = new Hashtable(StringComparer.OrdinalIgnoreCase);
			// The machine entry reads no properties in this stub, while the WinNT computer object
			// carries properties of its own.
			if (parts.Length == 0)
				return read;
			XmlElement account = Account(Document(), parts[0]);
			read["Name"] = One(account.GetAttribute("name"));
			read["Description"] = One(account.GetAttribute("description"));
			if (account.Name == "user")
			{
				read["UserFlags"] = One(Int32.Parse(account.GetAttribute("flags")));
				// FullName is given the account name here, while Windows keeps a separate full
				// name for a user.
				read["FullName"] = One(account.GetAttribute("name"));
			}
			return read;
		}

		public override ArrayList Children(string[] parts)
		{
			ArrayList children = new ArrayList();
			if (parts.Length > 0)
				return children;
			foreach (XmlElement account in Document().DocumentElement.SelectNodes("user|group"))
				children.Add(new string[] { account.GetAttribute("name"), Class(account) });
			return children;
		}

		public override void CheckNew(string[] parts, string schemaClass)
		{
			Check(Document(), parts, schemaClass);
		}

		public override void Create(string[] parts, string schemaClass, Hashtable values, string password)
		{
			HostStore.Update(c_File, c_File, delegate(XmlDocument doc)
			{
				Seed(doc);
				Check(doc, parts, schemaClass);
				bool user = String.Compare(schemaClass, "user", true) == 0;
				XmlElement account = doc.CreateElement(user ? "user" : "group");
				account.SetAttribute("name", parts[0]);
				if (user)
					account.SetAttribute("password", password == null ? "" : password);
				account.SetAttribute("description", "");
				if (user)
					account.SetAttribute("flags", "513");
				account.SetAttribute("sid", NextSid(doc));
				doc.DocumentElement.AppendChild(account);
				Set(account, values);
			});
		}

		public override void Write(string[] parts, Hashtable values)
		{
			HostStore.Update(c_File, c_File, delegate(XmlDocument doc)
			{
				Seed(doc);
				Set(Account(doc, parts[0]), values);
			});
		}

		public override void Remove(string[] parts)
		{
			HostStore.Update(c_File, c_File, delegate(XmlDocument doc)
			{
				Seed(doc);
				if (parts.Length == 0)
					throw Error(unchecked((int) 0x80070005), "Access is denied.");
				XmlElement account = Account(doc, parts[0]);
				account.ParentNode.RemoveChild(account);
				// a removed user is no member of any group
				foreach (XmlElement member in doc.DocumentElement.SelectNodes("group/member"))
				{
					if (String.Compare(member.InnerText, account.GetAttribute("name"), true) == 0)
						member.ParentNode.RemoveChild(member);
				}
			});
		}

		/// <summary>A user's SetPassword; a group's Add, Remove (of a member's WinNT path) and Members.</summary>
		public override object Invoke(DirectoryEntry entry, string method, object[] args)
		{
			string schemaClass = entry.SchemaClassName;
			bool isUser = String.Compare(schemaClass, "user", true) == 0;
			bool isGroup = String.Compare(schemaClass, "group", true) == 0;
			// Only SetPassword, Add, Remove and Members are served, so any other ADSI method of a
			// user or group, such as ChangePassword or IsMember, fails here with Unknown name.
			if (isUser && String.Compare(method, "SetPassword", true) == 0)
			{
				string password = (string) args[0];
				if (entry.IsNew)
				{
					entry.NewPassword = password;
					return null;
				}
				string[] parts = entry.Parts;
				HostStore.Update(c_File, c_File, delegate(XmlDocument doc)
				{
					Seed(doc);
					Account(doc, parts[0]).SetAttribute("password", password);
				});
				return null;
			}
			if (isGroup && (String.Compare(method, "Add", true) == 0 || String.Compare(method, "Remove", true) == 0))
			{
				string[] group = entry.Parts;
				string[] member;
				Provider provider = Provider.Of((string) args[0], out member);
				// A member must be a WinNT path of an account on this machine, so domain accounts,
				// which Windows can add to a local group, are refused here.
				if (provider != this || member.Length != 1)
					throw NotFound((string) args[0]);
				bool add = String.Compare(method, "Add", true) == 0;
				HostStore.Update(c_File, c_File, delegate(XmlDocument doc)
				{
					Seed(doc);
					Member(Account(doc, group[0]), Account(doc, member[0]).GetAttribute("name"), add);
				});
				return null;
			}
			if (isGroup && String.Compare(method, "Members", true) == 0)
			{
				ArrayList members = new ArrayList();
				foreach (XmlElement member in Account(Document(), entry.Parts[0]).SelectNodes("member"))
					members.Add(new DirectoryEntry(ChildPath(null, member.InnerText)));
				return members;
			}
			throw Error(unchecked((int) 0x80020006), "Unknown name. (" + method + " of " + schemaClass + ")");
		}

		public override object Coerce(string property, object value)
		{
			if (String.Compare(property, "UserFlags", true) == 0)
				return Convert.ToInt32(value);
			return value == null ? "" : value.ToString();
		}

		public override bool IsList(string property)
		{
			return false;
		}

		private static ArrayList One(object value)
		{
			ArrayList values = new ArrayList();
			values.Add(value);
			return values;
		}

		private static string Class(XmlElement account)
		{
			return account.Name == "user" ? "User" : "Group";
		}

		/// <summary>The store's accounts, the assumed groups seeded first when it lacks them.</summary>
		private static XmlDocument Document()
		{
			XmlDocument doc = HostStore.Read(c_File, c_File);
			for (int i = 0; i < s_Groups.Length; i += 3)
			{
				if (Find(doc, s_Groups[i]) == null)
				{
					HostStore.Update(c_File, c_File, delegate(XmlDocument d) { Seed(d); });
					return HostStore.Read(c_File, c_File);
				}
			}
			return doc;
		}

		private static void Seed(XmlDocument doc)
		{
			for (int i = 0; i < s_Groups.Length; i += 3)
			{
				if (Find(doc, s_Groups[i]) != null)
					continue;
				XmlElement group = doc.CreateElement("group");
				group.SetAttribute("name", s_Groups[i]);
				group.SetAttribute("description", s_Groups[i + 2]);
				group.SetAttribute("sid", s_Groups[i + 1]);
				doc.DocumentElement.AppendChild(group);
			}
		}

		private static XmlElement Find(XmlDocument doc, string name)
		{
			foreach (XmlElement account in doc.DocumentElement.SelectNodes("user|group"))
			{
				if (String.Compare(account.GetAttribute("name"), name, true) == 0)
					return account;
			}
			return null;
		}

		/// <summary>The account; a missing one fails as Windows fails it.</summary>
		private static XmlElement Account(XmlDocument doc, string name)
		{
			XmlElement account = Find(doc, name);
			if (account == null)
				throw Error(unchecked((int) 0x800708AD), "The user name could not be found. (" + name + ")");
			return account;
		}

		private static void Check(XmlDocument doc, string[] parts, string schemaClass)
		{
			bool user = String.Compare(schemaClass, "user", true) == 0;
			if (parts.Length != 1 || (!user && String.Compare(schemaClass, "group", true) != 0))
				throw Error(unchecked((int) 0x80005004), "An unknown directory object was requested. (" + schemaClass + ")");
			if (Find(doc, parts[0]) != null)
			{
				if (user)
					throw Error(unchecked((int) 0x800708B0), "The account already exists. (" + parts[0] + ")");
				throw Error(unchecked((int) 0x80070563), "The specified local group already exists. (" + parts[0] + ")");
			}
		}

		private static void Set(XmlElement account, Hashtable values)
		{
			foreach (string name in values.Keys)
			{
				ArrayList list = (ArrayList) values[name];
				string value = list.Count > 0 ? list[0].ToString() : "";
				if (String.Compare(name, "Description", true) == 0)
					account.SetAttribute("description", value);
				else if (String.Compare(name, "UserFlags", true) == 0 && account.Name == "user")
					account.SetAttribute("flags", value);
				else
					throw Error(unchecked((int) 0x8000500F), "The directory property cannot be found in the cache. (" + name + ")");
			}
		}

		private static void Member(XmlElement group, string name, bool add)
		{
			foreach (XmlElement member in group.SelectNodes("member"))
			{
				if (String.Compare(member.InnerText, name, true) == 0)
				{
					if (add)
						throw Error(unchecked((int) 0x80070562), "The specified account name is already a member of the group. (" + name + ")");
					group.RemoveChild(member);
					return;
				}
			}
			if (!add)
				throw Error(unchecked((int) 0x80070561), "The specified account name is not a member of the group. (" + name + ")");
			XmlElement added = group.OwnerDocument.CreateElement("member");
			added.InnerText = name;
			group.AppendChild(added);
		}

		/// <summary>The next SID of this machine's domain (its last part one past the highest).</summary>
		private static string NextSid(XmlDocument doc)
		{
			// SIDs come from the fixed prefix in c_Domain, not from a machine domain that Windows
			// makes at random for each install.
			int rid = 1000;
			foreach (XmlElement account in doc.DocumentElement.SelectNodes("user|group"))
			{
				string sid = account.GetAttribute("sid");
				if (sid.StartsWith(c_Domain))
					rid = Math.Max(rid, Int32.Parse(sid.Substring(c_Domain.Length)));
			}
			return c_Domain + (rid + 1);
		}
	}
}
