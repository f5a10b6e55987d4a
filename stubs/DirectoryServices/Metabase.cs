// Stand-in for the IIS metabase as ADSI's IIS:// provider shows it (IIS://<this machine>/W3SVC/1/ROOT...):
// a tree of keys, each with its class (KeyType: IIsWebServer, IIsWebVirtualDir, IIsApplicationPool...)
// and typed properties, kept in metabase.xml of the stand-ins' store:
//   <metabase><key name="W3SVC" class="IIsWebService"><property name="AppPoolId"><string>DefaultAppPool</string>
//   </property><key name="1" class="IIsWebServer">...</key></key></metabase>
// (values <string>, <int>, <bool>, <bytes> in base64, <mime ext="" type="" /> for MimeMap entries).
// As IIS does: names compared without case; a property set on a key is read at the keys under it
// unless it is one that stays on its key (bindings, comment, path, application...); ints and bools
// typed by the property's name; ServerBindings and the like are lists; an existing key is refused
// (0x800700B7), a missing one fails (0x80070003); Start and Stop set a server's ServerState,
// AppCreate2 makes a directory an application. The keys that IIS holds from its install and the
// code reads but never makes are seeded when the store has no metabase: the Default Web Site
// (W3SVC/1 with ROOT and the File Manager's FMWeb), the default FTP site (MSFTPSVC/1/ROOT), the
// application pools (AppPools, DefaultAppPool) and the three log modules (Logging).
using System;
using System.Collections;
using System.IO;
using System.Xml;
using IISOle;
using Minonex.Stubs;

namespace System.DirectoryServices
{
	internal sealed class Metabase : Provider
	{
		public static readonly Metabase Instance = new Metabase();

		private const string c_File = "metabase";

		private static readonly Hashtable s_Ints = Names("AccessSSLFlags", "AppPoolIdentityType", "IdleTimeout", "AppPoolQueueLength",
			"CpuLimit", "CpuResetInterval", "CpuAction", "PeriodicRestartTime", "PeriodicRestartRequests", "PeriodicRestartMemory",
			"PeriodicRestartPrivateMemory", "MaxProcesses", "LogFilePeriod", "LogFileTruncateSize", "ServerState", "AuthFlags",
			"ConnectionTimeout", "MaxConnections", "MaxBandwidth", "ServerSize", "LogType", "UserIsolationMode", "AppIsolated",
			"AccessFlags", "DirBrowseFlags", "LogExtFileFlags");

		private static readonly Hashtable s_Bools = Names("AccessRead", "AccessWrite", "AccessScript", "AccessExecute", "AccessSource",
			"EnableDirBrowsing", "EnableDefaultDoc", "EnableDocFooter", "AppPoolAutoStart", "EnableReverseDNS", "LogFileLocaltimeRollover",
			"LogExtFileReferer", "LogExtFileBytesSent", "LogExtFileBytesRecv", "AllowAnonymous", "DontLog", "ServerAutoStart");

		private static readonly Hashtable s_Lists = Names("ServerBindings", "SecureBindings", "ScriptMaps", "HttpErrors", "MimeMap",
			"HttpCustomHeaders");

		// the properties that stay on their key (not read at the keys under it)
		private static readonly Hashtable s_Own = Names("KeyType", "ServerComment", "ServerBindings", "SecureBindings", "ServerState",
			"Path", "AppRoot", "AppIsolated", "AppFriendlyName", "SSLCertHash", "SSLStoreName", "LogModuleId", "LogModuleUiId");

		private Metabase()
		{
		}

		public override string Scheme
		{
			get { return "IIS"; }
		}

		public override string[] Parse(string rest)
		{
			string[] all = rest.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (all.Length == 0 || !IsThisMachine(all[0]))
				throw Error(unchecked((int) 0x800706BA), "The RPC server is unavailable. (IIS://" + rest + ")");
			string[] parts = new string[all.Length - 1];
			Array.Copy(all, 1, parts, 0, parts.Length);
			return parts;
		}

		public override string NameOf(string[] parts)
		{
			return parts.Length == 0 ? "LocalHost" : parts[parts.Length - 1];
		}

		public override string ChildPath(string path, string name)
		{
			return path.TrimEnd('/') + "/" + name;
		}

		public override string ClassOf(string[] parts)
		{
			return Key(Document(), parts).GetAttribute("class");
		}

		public override Hashtable Read(string[] parts)
		{
			XmlElement key = Document().DocumentElement;
			Hashtable read = new Hashtable(StringComparer.OrdinalIgnoreCase);
			for (int i = 0; ; i++)
			{
				bool own = i == parts.Length;
				foreach (XmlElement property in key.SelectNodes("property"))
				{
					string name = property.GetAttribute("name");
					// Inheritance is decided only by the fixed name list s_Own, whereas IIS
					// decides it for each stored value from that value's own inherit attribute.
					if (own || !s_Own.ContainsKey(name))
						read[name] = Load(property);
				}
				if (own)
					break;
				key = Child(key, parts[i], parts, i);
			}
			ArrayList keyType = new ArrayList();
			keyType.Add(key.GetAttribute("class"));
			read["KeyType"] = keyType;
			return read;
		}

		public override ArrayList Children(string[] parts)
		{
			ArrayList children = new ArrayList();
			foreach (XmlElement child in Key(Document(), parts).SelectNodes("key"))
				children.Add(new string[] { child.GetAttribute("name"), child.GetAttribute("class") });
			return children;
		}

		public override void CheckNew(string[] parts, string schemaClass)
		{
			New(Document(), parts);
		}

		public override void Create(string[] parts, string schemaClass, Hashtable values, string password)
		{
			HostStore.Update(c_File, c_File, delegate(XmlDocument doc)
			{
				Seed(doc);
				XmlElement parent = New(doc, parts);
				XmlElement key = doc.CreateElement("key");
				key.SetAttribute("name", parts[parts.Length - 1]);
				key.SetAttribute("class", schemaClass);
				parent.AppendChild(key);
				Set(key, values);
			});
		}

		public override void Write(string[] parts, Hashtable values)
		{
			HostStore.Update(c_File, c_File, delegate(XmlDocument doc)
			{
				Seed(doc);
				Set(Key(doc, parts), values);
			});
		}

		public override void Remove(string[] parts)
		{
			HostStore.Update(c_File, c_File, delegate(XmlDocument doc)
			{
				Seed(doc);
				XmlElement key = Key(doc, parts);
				if (parts.Length == 0)
					throw Error(unchecked((int) 0x80070005), "Access is denied.");
				key.ParentNode.RemoveChild(key);
			});
		}

		/// <summary>Start and Stop (a server's state), AppCreate2 (a directory made an application).</summary>
		public override object Invoke(DirectoryEntry entry, string method, object[] args)
		{
			string schemaClass = entry.SchemaClassName.ToLower();
			bool server = schemaClass == "iiswebserver" || schemaClass == "iisftpserver";
			bool directory = schemaClass == "iiswebvirtualdir" || schemaClass == "iiswebdirectory";
			// Start and Stop only write ServerState, at once and straight to the store without
			// CommitChanges; no site is actually started or stopped here, and a server's Pause and
			// Continue fall through to Unknown name.
			if (server && (String.Compare(method, "Start", true) == 0 || String.Compare(method, "Stop", true) == 0))
			{
				Hashtable state = new Hashtable(StringComparer.OrdinalIgnoreCase);
				ArrayList value = new ArrayList();
				value.Add(String.Compare(method, "Start", true) == 0 ? 2 : 4);
				state["ServerState"] = value;
				Write(entry.Parts, state);
				return null;
			}
			if (directory && String.Compare(method, "AppCreate2", true) == 0)
			{
				// AppCreate2 here only puts AppRoot and AppIsolated in the entry's cache, so
				// nothing reaches the store until that entry's CommitChanges, and no other
				// application setup is done.
				entry.Put("AppRoot", "/LM/" + String.Join("/", entry.Parts));
				entry.Put("AppIsolated", args[0]);
				return null;
			}
			throw Error(unchecked((int) 0x80020006), "Unknown name. (" + method + " of " + entry.SchemaClassName + ")");
		}

		public override object Coerce(string property, object value)
		{
			if (value is byte[] || value is IISMimeType)
				return value;
			// Types come from the fixed name lists rather than from IIS's schema: a property on
			// neither list is stored as a string, unless its value is already an int, bool, byte
			// array or MIME entry, or is another integer type, which becomes an int.
			if (s_Ints.ContainsKey(property))
				return Convert.ToInt32(value);
			if (s_Bools.ContainsKey(property))
			{
				if ("1".Equals(value) || "0".Equals(value))
					return "1".Equals(value);
				return Convert.ToBoolean(value);
			}
			if (value is bool || value is int)
				return value;
			if (value is short || value is long || value is uint || value is ushort || value is byte)
				return Convert.ToInt32(value);
			return value.ToString();
		}

		public override bool IsList(string property)
		{
			return s_Lists.ContainsKey(property);
		}

		private static Hashtable Names(params string[] names)
		{
			Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
			foreach (string name in names)
				table[name] = name;
			return table;
		}

		/// <summary>The store's metabase, seeded first when it has none.</summary>
		private static XmlDocument Document()
		{
			XmlDocument doc = HostStore.Read(c_File, c_File);
			if (doc.DocumentElement.SelectSingleNode("key") == null)
			{
				HostStore.Update(c_File, c_File, delegate(XmlDocument d) { Seed(d); });
				doc = HostStore.Read(c_File, c_File);
			}
			return doc;
		}

		private static XmlElement Key(XmlDocument doc, string[] parts)
		{
			XmlElement key = doc.DocumentElement;
			for (int i = 0; i < parts.Length; i++)
				key = Child(key, parts[i], parts, i);
			return key;
		}

		private static XmlElement Child(XmlElement key, string name, string[] parts, int i)
		{
			foreach (XmlElement child in key.SelectNodes("key"))
			{
				if (String.Compare(child.GetAttribute("name"), name, true) == 0)
					return child;
			}
			string[] upto = new string[i + 1];
			Array.Copy(parts, upto, i + 1);
			throw NotFound("IIS://localhost/" + String.Join("/", upto));
		}

		/// <summary>The parent of a key to make; refused when the key is there.</summary>
		private static XmlElement New(XmlDocument doc, string[] parts)
		{
			string[] up = new string[parts.Length - 1];
			Array.Copy(parts, up, up.Length);
			XmlElement parent = Key(doc, up);
			foreach (XmlElement child in parent.SelectNodes("key"))
			{
				if (String.Compare(child.GetAttribute("name"), parts[parts.Length - 1], true) == 0)
					throw Exists("IIS://localhost/" + String.Join("/", parts));
			}
			return parent;
		}

		private static void Set(XmlElement key, Hashtable values)
		{
			foreach (string name in values.Keys)
			{
				ArrayList list = (ArrayList) values[name];
				if (String.Compare(name, "KeyType", true) == 0)
				{
					if (list.Count > 0)
						key.SetAttribute("class", (string) list[0]);
					continue;
				}
				XmlElement property = null;
				foreach (XmlElement old in key.SelectNodes("property"))
				{
					if (String.Compare(old.GetAttribute("name"), name, true) == 0)
						property = old;
				}
				if (property == null)
				{
					property = key.OwnerDocument.CreateElement("property");
					property.SetAttribute("name", name);
					key.InsertBefore(property, key.SelectSingleNode("key"));
				}
				property.RemoveAll();
				property.SetAttribute("name", name);
				if (list.Count == 0)
				{
					key.RemoveChild(property);
					continue;
				}
				foreach (object value in list)
					property.AppendChild(Save(key.OwnerDocument, value));
			}
		}

		private static ArrayList Load(XmlElement property)
		{
			ArrayList values = new ArrayList();
			foreach (XmlElement value in property.SelectNodes("*"))
			{
				switch (value.Name)
				{
					case "int":
						values.Add(XmlConvert.ToInt32(value.InnerText));
						break;
					case "bool":
						values.Add(XmlConvert.ToBoolean(value.InnerText));
						break;
					case "bytes":
						values.Add(Convert.FromBase64String(value.InnerText));
						break;
					case "mime":
						MimeMapClass mime = new MimeMapClass();
						mime.Extension = value.GetAttribute("ext");
						mime.MimeType = value.GetAttribute("type");
						values.Add(mime);
						break;
					default:
						values.Add(value.InnerText);
						break;
				}
			}
			return values;
		}

		private static XmlElement Save(XmlDocument doc, object value)
		{
			XmlElement element;
			if (value is int)
			{
				element = doc.CreateElement("int");
				element.InnerText = XmlConvert.ToString((int) value);
			}
			else if (value is bool)
			{
				element = doc.CreateElement("bool");
				element.InnerText = XmlConvert.ToString((bool) value);
			}
			else if (value is byte[])
			{
				element = doc.CreateElement("bytes");
				element.InnerText = Convert.ToBase64String((byte[]) value);
			}
			else if (value is IISMimeType)
			{
				element = doc.CreateElement("mime");
				element.SetAttribute("ext", ((IISMimeType) value).Extension);
				element.SetAttribute("type", ((IISMimeType) value).MimeType);
			}
			else
			{
				element = doc.CreateElement("string");
				element.InnerText = value.ToString();
			}
			return element;
		}

		/// <summary>The keys of IIS's install that the code reads but never makes, when the metabase has no key.</summary>
		private static void Seed(XmlDocument doc)
		{
			XmlElement root = doc.DocumentElement;
			if (root.SelectSingleNode("key") != null)
				return;
			XmlElement w3svc = Seed(root, "W3SVC", "IIsWebService", "AppPoolId", "DefaultAppPool", "AccessSSLFlags", 0,
				"LogFileDirectory", @"C:\WINDOWS\system32\LogFiles", "LogFilePeriod", 1, "LogFileTruncateSize", 20971520, "AuthFlags", 1,
				"AnonymousUserName", "IUSR_" + Environment.MachineName, "WAMUserName", "IWAM_" + Environment.MachineName);
			XmlElement site = Seed(w3svc, "1", "IIsWebServer", "ServerComment", "Default Web Site", "ServerBindings", ":80:",
				"ServerState", 2, "ServerAutoStart", true);
			XmlElement siteRoot = Seed(site, "ROOT", "IIsWebVirtualDir", "Path", @"C:\Inetpub\wwwroot", "AccessRead", true,
				"AppRoot", "/LM/W3SVC/1/ROOT", "AppIsolated", 2);
			Seed(siteRoot, "FMWeb", "IIsWebVirtualDir", "Path", Path.Combine(Checkout(), "fmweb"), "AccessRead", true, "AccessScript", true,
				"AppRoot", "/LM/W3SVC/1/ROOT/FMWeb", "AppIsolated", 2, "AppFriendlyName", "FMWeb");
			XmlElement pools = Seed(w3svc, "AppPools", "IIsApplicationPools", "AppPoolIdentityType", 2, "IdleTimeout", 20,
				"AppPoolQueueLength", 1000, "CpuLimit", 0, "CpuResetInterval", 5, "CpuAction", 0, "PeriodicRestartTime", 1740,
				"PeriodicRestartRequests", 0, "PeriodicRestartMemory", 0, "PeriodicRestartPrivateMemory", 0, "MaxProcesses", 1,
				"AppPoolAutoStart", true);
			Seed(pools, "DefaultAppPool", "IIsApplicationPool");
			XmlElement ftp = Seed(root, "MSFTPSVC", "IIsFtpService", "LogFileDirectory", @"C:\WINDOWS\system32\LogFiles",
				"LogFilePeriod", 1, "LogFileTruncateSize", 20971520);
			XmlElement ftpSite = Seed(ftp, "1", "IIsFtpServer", "ServerComment", "Default FTP Site", "ServerBindings", ":21:",
				"ServerState", 2, "AllowAnonymous", true);
			Seed(ftpSite, "ROOT", "IIsFtpVirtualDir", "Path", @"C:\Inetpub\ftproot", "AccessRead", true);
			XmlElement logging = Seed(root, "Logging", "IIsLogModules");
			Seed(logging, "W3C Extended Log File Format", "IIsLogModule", "LogModuleId", "{FF160663-DE82-11CF-BC0A-00AA006111E0}",
				"LogModuleUiId", "{31DCAB86-BB3E-11D0-9299-00C04FB6678B}");
			Seed(logging, "Microsoft IIS Log File Format", "IIsLogModule", "LogModuleId", "{FF16065F-DE82-11CF-BC0A-00AA006111E0}",
				"LogModuleUiId", "{31DCAB85-BB3E-11D0-9299-00C04FB6678B}");
			Seed(logging, "NCSA Common Log File Format", "IIsLogModule", "LogModuleId", "{FF16065B-DE82-11CF-BC0A-00AA006111E0}",
				"LogModuleUiId", "{31DCAB87-BB3E-11D0-9299-00C04FB6678B}");
		}

		private static XmlElement Seed(XmlElement parent, string name, string schemaClass, params object[] properties)
		{
			XmlElement key = parent.OwnerDocument.CreateElement("key");
			key.SetAttribute("name", name);
			key.SetAttribute("class", schemaClass);
			parent.AppendChild(key);
			Hashtable values = new Hashtable();
			for (int i = 0; i < properties.Length; i += 2)
				values[properties[i]] = Values(properties[i + 1]);
			Set(key, values);
			return key;
		}

		/// <summary>The checkout that holds the program (the folder above it with Minonex.csproj), where fmweb/ is.</summary>
		private static string Checkout()
		{
			DirectoryInfo up = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			while (up != null && !File.Exists(System.IO.Path.Combine(up.FullName, "Minonex.csproj")))
				up = up.Parent;
			return up != null ? up.FullName : Directory.GetCurrentDirectory();
		}
	}
}
