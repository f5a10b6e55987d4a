// Stand-in for owsadm.exe, the command-line administration tool of the FrontPage Server Extensions 2002 (a Windows
// program, not in the tree), run by the FrontPage server (035_FPLib FrontpageBackendServer.cs) as
// <Location>\bin\owsadm.exe -o <operation> ... It keeps what the extensions keep, in the stand-ins' store
// (frontpage.xml): the server-wide properties, and for each IIS virtual server extended (-m /LM/W3SVC/<index>) its
// properties, account limit, the users of each role and its subwebs. It refuses what the extensions refuse (a
// server extended twice, a server or subweb that is not there, an unknown operation), writing "Error: ..." on its
// output and ending with a non-zero exit code, as the FrontPage server reads it.
using System;
using System.Collections;
using System.Xml;

namespace Minonex.Stubs
{
	/// <summary>
	/// The owsadm operations the FrontPage server runs: install, fulluninstall, check, setproperty,
	/// deleteproperty, accountlimits, roleusers, create, setperms, merge.
	/// </summary>
	public class Owsadm
	{
		private Hashtable m_Options = new Hashtable();
		private string m_Said = "";

		public static int Main(string[] args)
		{
			Owsadm tool = new Owsadm();
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i].StartsWith("-") && i + 1 < args.Length)
				{
					tool.m_Options[args[i].Substring(1)] = args[i + 1];
					i++;
				}
				else
				{
					Console.WriteLine("Error: unexpected argument " + args[i]);
					return 1;
				}
			}
			try
			{
				HostStore.Update("frontpage", "frontpage", new StoreChange(tool.Run));
			}
			catch (OwsadmException e)
			{
				Console.WriteLine("Error: " + e.Message);
				return 1;
			}
			Console.Write(tool.m_Said);
			return 0;
		}

		private string Option(string name)
		{
			string value = (string) m_Options[name];
			if (value == null)
				throw new OwsadmException("the option -" + name + " is required for this operation");
			return value;
		}

		/// <summary>Runs the operation (-o) on the store's document.</summary>
		private void Run(XmlDocument doc)
		{
			string op = Option("o");
			switch (op)
			{
				case "install":
					Install(doc);
					break;
				case "fulluninstall":
					XmlElement server = Server(doc, true);
					server.ParentNode.RemoveChild(server);
					Say("Uninstalled the FrontPage Server Extensions from " + server.GetAttribute("name"));
					break;
				case "check":
					Check(Server(doc, true));
					break;
				case "setproperty":
					SetProperty(m_Options["m"] != null ? Server(doc, true) : doc.DocumentElement, Option("pn"), Option("pv"));
					break;
				case "deleteproperty":
					DeleteProperty(m_Options["m"] != null ? Server(doc, true) : doc.DocumentElement, Option("pn"));
					break;
				case "accountlimits":
					AccountLimits(doc);
					break;
				case "roleusers":
					RoleUsers(Web(Server(doc, true), Option("w")));
					break;
				case "create":
					Create(Server(doc, true));
					break;
				case "setperms":
					SetPerms(Subweb(Server(doc, true), Option("w")));
					break;
				case "merge":
					XmlElement subweb = Subweb(Server(doc, true), Option("w"));
					subweb.ParentNode.RemoveChild(subweb);
					Say("Merged the subweb " + subweb.GetAttribute("name") + " into its parent web");
					break;
				default:
					throw new OwsadmException("unknown operation " + op);
			}
		}

		private void Say(string line)
		{
			m_Said += line + Environment.NewLine;
		}

		/// <summary>The virtual server (-m, or -p where the operation names it so) in the store; null when not extended.</summary>
		private XmlElement Server(XmlDocument doc, bool extended)
		{
			string name = (string) m_Options["m"];
			if (name == null)
				name = Option("p");
			XmlElement server = (XmlElement) doc.DocumentElement.SelectSingleNode("server[@name=" + Literal(name) + "]");
			if (server == null && extended)
				throw new OwsadmException("the virtual server " + name + " is not extended with the FrontPage Server Extensions");
			return server;
		}

		/// <summary>An XPath string literal of the value.</summary>
		private static string Literal(string value)
		{
			if (value.IndexOf('\'') < 0)
				return "'" + value + "'";
			return "concat('" + value.Replace("'", "', \"'\", '") + "')";
		}

		/// <summary>
		/// The web -w names on the server: its root web for "", "/" or "//host" (the server by its host name),
		/// else the subweb of that name.
		/// </summary>
		private XmlElement Web(XmlElement server, string name)
		{
			if (name.StartsWith("//") || name.Trim('/') == "")
				return server;
			return Subweb(server, name);
		}

		private XmlElement Subweb(XmlElement server, string name)
		{
			string subname = name.Trim('/');
			XmlElement subweb = (XmlElement) server.SelectSingleNode("web[@name=" + Literal(subname) + "]");
			if (subweb == null)
				throw new OwsadmException("the web " + name + " does not exist on " + server.GetAttribute("name"));
			return subweb;
		}

		/// <summary>Adds the user (-u) to the role of a web, its users listed under the role.</summary>
		private static void AddToRole(XmlElement web, string role, string user)
		{
			XmlElement element = (XmlElement) web.SelectSingleNode("role[@name=" + Literal(role) + "]");
			if (element == null)
			{
				element = web.OwnerDocument.CreateElement("role");
				element.SetAttribute("name", role);
				web.AppendChild(element);
			}
			foreach (XmlNode member in element.SelectNodes("user"))
			{
				if (String.Compare(member.InnerText, user, true) == 0)
					return;
			}
			element.AppendChild(web.OwnerDocument.CreateElement("user")).InnerText = user;
		}

		/// <summary>install: extends the virtual server, -u its administrator, -sp the permissions of its webs.</summary>
		private void Install(XmlDocument doc)
		{
			string name = Option("m");
			if (Server(doc, false) != null)
				throw new OwsadmException("the virtual server " + name + " is already extended");
			XmlElement server = doc.CreateElement("server");
			server.SetAttribute("name", name);
			if (m_Options["sp"] != null)
				server.SetAttribute("permissions", (string) m_Options["sp"]);
			doc.DocumentElement.AppendChild(server);
			if (m_Options["u"] != null)
				AddToRole(server, "admin", (string) m_Options["u"]);
			Say("Installed the FrontPage Server Extensions on " + name);
		}

		/// <summary>check: the extended server's state, one line each, as its webs hold it.</summary>
		private void Check(XmlElement server)
		{
			Say("Checking " + server.GetAttribute("name") + ": the FrontPage Server Extensions are installed");
			foreach (XmlElement role in server.SelectNodes("role"))
			{
				foreach (XmlNode user in role.SelectNodes("user"))
					Say("Role " + role.GetAttribute("name") + ": " + user.InnerText);
			}
			foreach (XmlElement web in server.SelectNodes("web"))
				Say("Subweb /" + web.GetAttribute("name") + (web.GetAttribute("inherit") == "true" ? " (permissions of its parent)" : ""));
			Say("Check completed");
		}

		private void SetProperty(XmlElement owner, string name, string value)
		{
			XmlElement property = (XmlElement) owner.SelectSingleNode("property[@name=" + Literal(name) + "]");
			if (property == null)
			{
				property = owner.OwnerDocument.CreateElement("property");
				property.SetAttribute("name", name);
				owner.AppendChild(property);
			}
			property.SetAttribute("value", value);
			Say("Set the property " + name + " to " + value);
		}

		private void DeleteProperty(XmlElement owner, string name)
		{
			XmlNode property = owner.SelectSingleNode("property[@name=" + Literal(name) + "]");
			if (property != null)
				owner.RemoveChild(property);
			Say("Deleted the property " + name);
		}

		/// <summary>accountlimits: the number of accounts (-l, 0 for no limit) of the server (-p).</summary>
		private void AccountLimits(XmlDocument doc)
		{
			string limit = Option("l");
			int count;
			if (!Int32.TryParse(limit, out count) || count < 0)
				throw new OwsadmException("the account limit " + limit + " is not a number");
			XmlElement server = Server(doc, true);
			server.SetAttribute("accountlimit", limit);
			Say("Set the account limit of " + server.GetAttribute("name") + " to " + limit);
		}

		/// <summary>roleusers: adds (-c add) or removes (-c del) the user -u in the role -n of the web.</summary>
		private void RoleUsers(XmlElement web)
		{
			string command = Option("c");
			string role = Option("n");
			string user = Option("u");
			if (command == "add")
			{
				AddToRole(web, role, user);
				Say("Added " + user + " to the role " + role);
				return;
			}
			if (command != "del")
				throw new OwsadmException("unknown roleusers command " + command);
			foreach (XmlNode member in web.SelectNodes("role[@name=" + Literal(role) + "]/user"))
			{
				if (String.Compare(member.InnerText, user, true) == 0)
				{
					member.ParentNode.RemoveChild(member);
					Say("Removed " + user + " from the role " + role);
					return;
				}
			}
			throw new OwsadmException("the user " + user + " is not in the role " + role);
		}

		/// <summary>create: a subweb -w of the server's root web, -u its administrator, -sp its permissions.</summary>
		private void Create(XmlElement server)
		{
			string name = Option("w").Trim('/');
			if (name == "" || name.IndexOf('/') >= 0)
				throw new OwsadmException("the web name " + Option("w") + " is not a subweb of the root web");
			if (server.SelectSingleNode("web[@name=" + Literal(name) + "]") != null)
				throw new OwsadmException("the web /" + name + " already exists on " + server.GetAttribute("name"));
			XmlElement web = server.OwnerDocument.CreateElement("web");
			web.SetAttribute("name", name);
			web.SetAttribute("inherit", "false");
			if (m_Options["sp"] != null)
				web.SetAttribute("permissions", (string) m_Options["sp"]);
			server.AppendChild(web);
			if (m_Options["u"] != null)
				AddToRole(web, "admin", (string) m_Options["u"]);
			Say("Created the subweb /" + name);
		}

		/// <summary>setperms -i true: the subweb takes its parent's permissions (its own roles go); false: its own.</summary>
		private void SetPerms(XmlElement web)
		{
			string inherit = Option("i");
			if (inherit != "true" && inherit != "false")
				throw new OwsadmException("-i takes true or false, not " + inherit);
			web.SetAttribute("inherit", inherit);
			if (inherit == "true")
			{
				foreach (XmlNode role in web.SelectNodes("role"))
					web.RemoveChild(role);
			}
			Say("Set the permissions of /" + web.GetAttribute("name") + (inherit == "true" ? " to its parent's" : " to its own"));
		}
	}

	/// <summary>A refusal of the extensions, written as "Error: ..." with a non-zero exit code.</summary>
	public class OwsadmException : Exception
	{
		public OwsadmException(string message) : base(message)
		{
		}
	}
}
