// Stand-in for the framework's System.Management (WMI): the classes a namespace of this machine holds, each a
// provider over its state (instances, Put, Delete, methods), and the parsing of object paths and of the WQL
// the code runs. Only this machine's WMI is there: a server other than this machine is unreachable.
using System;
using System.Collections;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace System.Management
{
	/// <summary>A WMI class of this machine: its instances as property tables, and what it does.</summary>
	internal abstract class WmiProvider
	{
		public string NamespacePath;
		public string ClassName;
		/// <summary>The properties that name an instance.</summary>
		public string[] Keys;
		/// <summary>Every property of an instance.</summary>
		public string[] Properties;
		/// <summary>The scope of the current call (its options: privileges).</summary>
		protected ManagementScope CallScope;

		private static ArrayList s_Classes;

		protected WmiProvider(string ns, string className, string[] keys, string[] properties)
		{
			NamespacePath = ns;
			ClassName = className;
			Keys = keys;
			Properties = properties;
		}

		/// <summary>The current instances.</summary>
		public abstract ArrayList Instances();

		/// <summary>Writes an instance; a class whose instances are not written refuses it.</summary>
		public virtual void Put(Hashtable values)
		{
			throw new ManagementException("Provider is not capable of the attempted operation ");
		}

		/// <summary>Deletes the instance the values name.</summary>
		public virtual void Delete(Hashtable values)
		{
			throw new ManagementException("Provider is not capable of the attempted operation ");
		}

		/// <summary>The in-parameters' names of a method, in order; a method the class lacks is refused.</summary>
		public virtual string[] Parameters(string method)
		{
			throw new ManagementException("Invalid method ");
		}

		/// <summary>Runs a method on the class (target a ManagementClass) or an instance; returns ReturnValue.</summary>
		public object Invoke(ManagementObject target, string method, object[] args)
		{
			CallScope = target.Scope;
			return Run(target is ManagementClass ? null : target.Values, method, args);
		}

		protected virtual object Run(Hashtable instance, string method, object[] args)
		{
			throw new ManagementException("Invalid method ");
		}

		/// <summary>Whether an instance has the key values given (each compared without case).</summary>
		public virtual bool Matches(Hashtable instance, Hashtable keys)
		{
			foreach (string key in Keys)
			{
				if (!keys.ContainsKey(key) || keys[key] == null || instance[key] == null)
					return false;
				if (String.Compare(keys[key].ToString(), instance[key].ToString(), true) != 0)
					return false;
			}
			return true;
		}

		/// <summary>The instance with these key values, or null.</summary>
		public Hashtable Find(Hashtable keys)
		{
			foreach (Hashtable instance in Instances())
			{
				if (Matches(instance, keys))
					return instance;
			}
			return null;
		}

		/// <summary>A new property table of this class.</summary>
		protected Hashtable Instance()
		{
			Hashtable values = new Hashtable(StringComparer.OrdinalIgnoreCase);
			foreach (string name in Properties)
				values[name] = null;
			return values;
		}

		private static ArrayList Classes
		{
			get
			{
				if (s_Classes == null)
				{
					ArrayList classes = new ArrayList();
					classes.Add(new DiskQuotaClass());
					classes.Add(new NetworkAdapterConfigurationClass());
					classes.Add(new LogicalDiskClass());
					classes.Add(new OperatingSystemClass());
					classes.Add(new DnsZoneClass());
					foreach (string type in DnsRecordClass.Types)
						classes.Add(new DnsRecordClass(type));
					s_Classes = classes;
				}
				return s_Classes;
			}
		}

		/// <summary>
		/// Refuses a server other than this machine (as an unreachable RPC server) and a namespace this
		/// machine's WMI lacks.
		/// </summary>
		public static void CheckNamespace(string server, string ns)
		{
			if (!IsThisMachine(server))
				throw new COMException("The RPC server is unavailable. (Exception from HRESULT: 0x800706BA)", unchecked((int) 0x800706BA));
			foreach (WmiProvider provider in Classes)
			{
				if (String.Compare(provider.NamespacePath, ns, true) == 0)
					return;
			}
			throw new ManagementException("Invalid namespace ");
		}

		/// <summary>The class of that name in the scope's namespace.</summary>
		public static WmiProvider Find(ManagementScope scope, string className)
		{
			CheckNamespace(scope.Server, scope.NamespacePath);
			foreach (WmiProvider provider in Classes)
			{
				if (String.Compare(provider.NamespacePath, scope.NamespacePath, true) == 0
					&& String.Compare(provider.ClassName, className, true) == 0)
					return provider;
			}
			throw new ManagementException("Invalid class ");
		}

		/// <summary>Whether a server name (none, ".", localhost, this machine's name or address) is this machine.</summary>
		public static bool IsThisMachine(string server)
		{
			if (server == null || server == "" || server == "." || String.Compare(server, "localhost", true) == 0
				|| String.Compare(server, Environment.MachineName, true) == 0
				|| String.Compare(server, Dns.GetHostName(), true) == 0
				|| String.Compare(server, DnsServerName, true) == 0)
				return true;
			IPAddress address;
			if (IPAddress.TryParse(server, out address))
			{
				if (IPAddress.IsLoopback(address))
					return true;
				foreach (string ip in NetworkAdapterConfigurationClass.Addresses())
				{
					if (ip == server)
						return true;
				}
			}
			return false;
		}

		/// <summary>This machine's full name (its host name as its resolver gives it), lower case.</summary>
		public static string DnsServerName
		{
			get
			{
				string name = Dns.GetHostName();
				try
				{
					name = Dns.GetHostEntry(name).HostName;
				}
				catch (Exception)
				{
				}
				return name.ToLower();
			}
		}
	}

	/// <summary>Object paths and WQL.</summary>
	internal sealed class WmiPath
	{
		private WmiPath()
		{
		}

		/// <summary>
		/// Splits [\\server\][namespace:]Class[.Key="value",...]; a path without ':' or '=' that holds
		/// a backslash is a namespace, else a class.
		/// </summary>
		public static void Parse(string path, out string server, out string ns, out string className, out Hashtable keys)
		{
			server = null;
			ns = null;
			className = null;
			keys = new Hashtable(StringComparer.OrdinalIgnoreCase);
			string rest = path == null ? "" : path.Trim();
			if (rest.StartsWith("\\\\") || rest.StartsWith("//"))
			{
				int end = rest.IndexOfAny(new char[] { '\\', '/' }, 2);
				server = end < 0 ? rest.Substring(2) : rest.Substring(2, end - 2);
				rest = end < 0 ? "" : rest.Substring(end + 1);
			}
			rest = rest.TrimStart('\\');
			int equals = rest.IndexOf('=');
			string head = equals < 0 ? rest : rest.Substring(0, equals);
			int colon = head.LastIndexOf(':');
			if (colon >= 0)
			{
				ns = rest.Substring(0, colon);
				rest = rest.Substring(colon + 1);
			}
			else if (equals < 0 && rest.IndexOf('\\') >= 0)
			{
				ns = rest;
				return;
			}
			if (rest == "")
				return;
			int dot = rest.IndexOf('.');
			if (dot < 0)
			{
				className = rest;
				return;
			}
			className = rest.Substring(0, dot);
			ParseKeys(rest.Substring(dot + 1), keys);
		}

		/// <summary>Key=value pairs separated by commas; a value in double quotes with \" and \\ escaped.</summary>
		private static void ParseKeys(string text, Hashtable keys)
		{
			int i = 0;
			while (i < text.Length)
			{
				int equals = text.IndexOf('=', i);
				if (equals < 0)
					throw new ManagementException("Invalid object path ");
				string key = text.Substring(i, equals - i).Trim();
				i = equals + 1;
				StringBuilder value = new StringBuilder();
				if (i < text.Length && text[i] == '"')
				{
					i++;
					while (i < text.Length && text[i] != '"')
					{
						if (text[i] == '\\' && i + 1 < text.Length)
							i++;
						value.Append(text[i]);
						i++;
					}
					if (i >= text.Length)
						throw new ManagementException("Invalid object path ");
					i++;
				}
				else
				{
					while (i < text.Length && text[i] != ',')
					{
						value.Append(text[i]);
						i++;
					}
				}
				keys[key] = value.ToString().Trim();
				while (i < text.Length && (text[i] == ',' || text[i] == ' '))
					i++;
			}
		}

		/// <summary>"select * from Class [where Prop = value [and ...]]": the class and each condition (TRUE as True).</summary>
		public static void ParseQuery(string query, out string className, out Hashtable where)
		{
			where = new Hashtable(StringComparer.OrdinalIgnoreCase);
			string[] words = query.Trim().Split(new char[] { ' ', '\t' }, 5, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length < 4 || String.Compare(words[0], "select", true) != 0 || words[1] != "*"
				|| String.Compare(words[2], "from", true) != 0)
				throw new ManagementException("Invalid query ");
			className = words[3];
			if (words.Length == 4)
				return;
			string conditions = words[4].Trim();
			if (!conditions.ToLower().StartsWith("where "))
				throw new ManagementException("Invalid query ");
			conditions = conditions.Substring(6);
			foreach (string condition in System.Text.RegularExpressions.Regex.Split(conditions, "\\s+and\\s+",
				System.Text.RegularExpressions.RegexOptions.IgnoreCase))
			{
				string[] sides = condition.Split('=');
				if (sides.Length != 2)
					throw new ManagementException("Invalid query ");
				string value = sides[1].Trim().Trim('\'', '"');
				if (String.Compare(value, "true", true) == 0)
					value = Boolean.TrueString;
				else if (String.Compare(value, "false", true) == 0)
					value = Boolean.FalseString;
				where[sides[0].Trim()] = value;
			}
		}
	}
}
