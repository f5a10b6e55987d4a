// Stand-in for the framework's System.Management (WMI, the Windows Management Instrumentation client), which
// the builds reference in place of Mono's (whose classes throw NotImplementedException). The public types
// and members here are only those the tree uses: scopes and paths, the searcher with the WQL queries the code
// runs, classes and their instances (properties, Get, Put, Delete, CreateInstance, GetInstances, methods).
// The classes themselves (root\cimv2 and root\MicrosoftDNS of this machine) are in Cimv2.cs and
// MicrosoftDns.cs; they keep their state in the stand-ins' store (stubs/HostStore).
using System;
using System.Collections;
using System.Runtime.Serialization;

namespace System.Management
{
	/// <summary>How a connection impersonates its caller (kept, not used: this machine's WMI is local).</summary>
	public enum ImpersonationLevel
	{
		Default = 0,
		Anonymous = 1,
		Identify = 2,
		Impersonate = 3,
		Delegate = 4
	}

	/// <summary>How a connection authenticates (kept, not used).</summary>
	public enum AuthenticationLevel
	{
		Default = 0,
		None = 1,
		Connect = 2,
		Call = 3,
		Packet = 4,
		PacketIntegrity = 5,
		PacketPrivacy = 6,
		Unchanged = -1
	}

	/// <summary>
	/// A WMI error, as the host reports it: its message is the host's status text ("Generic failure ",
	/// "Not found ", ...), which callers compare.
	/// </summary>
	[Serializable]
	public class ManagementException : SystemException
	{
		public ManagementException(string message) : base(message)
		{
		}

		protected ManagementException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}

	/// <summary>The settings of a connection: account, impersonation, privileges.</summary>
	public class ConnectionOptions
	{
		public string Username;
		public string Password;
		public ImpersonationLevel Impersonation = ImpersonationLevel.Impersonate;
		public AuthenticationLevel Authentication = AuthenticationLevel.Unchanged;
		/// <summary>Whether the caller's privileges (shutdown, ...) are enabled for the calls.</summary>
		public bool EnablePrivileges;
	}

	/// <summary>Options of an object's retrieval (none that the stand-in uses).</summary>
	public class ObjectGetOptions
	{
	}

	/// <summary>Options of an enumeration (none that the stand-in uses).</summary>
	public class EnumerationOptions
	{
	}

	/// <summary>Options of a method call (none that the stand-in uses).</summary>
	public class InvokeMethodOptions
	{
	}

	/// <summary>A WQL query.</summary>
	public class ObjectQuery
	{
		public string QueryString;

		public ObjectQuery(string query)
		{
			QueryString = query;
		}
	}

	/// <summary>
	/// A WMI object path: [\\server\]namespace[:Class[.Key=value,...]], or a class name alone.
	/// </summary>
	public class ManagementPath
	{
		internal string Server;
		internal string NamespacePath;
		internal string ClassName;
		internal Hashtable Keys;
		private string m_Path;

		public ManagementPath(string path)
		{
			m_Path = path;
			WmiPath.Parse(path, out Server, out NamespacePath, out ClassName, out Keys);
		}

		public string Path
		{
			get { return m_Path; }
		}

		public override string ToString()
		{
			return m_Path;
		}
	}

	/// <summary>
	/// A connection to a namespace of a machine's WMI. Only this machine's is there (this machine by
	/// name, localhost or "."): another server is unreachable, as an unreachable RPC server is.
	/// </summary>
	public class ManagementScope
	{
		internal string Server;
		internal string NamespacePath;
		private ConnectionOptions m_Options;
		private bool m_Connected;

		public ManagementScope() : this(@"root\cimv2")
		{
		}

		public ManagementScope(string path) : this(path, new ConnectionOptions())
		{
		}

		public ManagementScope(string path, ConnectionOptions options)
		{
			string cls;
			Hashtable keys;
			WmiPath.Parse(path, out Server, out NamespacePath, out cls, out keys);
			if (cls != null)
				NamespacePath = NamespacePath == null ? cls : NamespacePath + "\\" + cls;
			if (NamespacePath == null)
				NamespacePath = @"root\cimv2";
			m_Options = options == null ? new ConnectionOptions() : options;
		}

		public ConnectionOptions Options
		{
			get { return m_Options; }
			set { m_Options = value; }
		}

		public bool IsConnected
		{
			get { return m_Connected; }
		}

		/// <summary>Connects: the server must be this machine and the namespace one that it has.</summary>
		public void Connect()
		{
			WmiProvider.CheckNamespace(Server, NamespacePath);
			m_Connected = true;
		}
	}

	/// <summary>One property of an object.</summary>
	public class PropertyData
	{
		private ManagementBaseObject m_Owner;
		private string m_Name;

		internal PropertyData(ManagementBaseObject owner, string name)
		{
			m_Owner = owner;
			m_Name = name;
		}

		public string Name
		{
			get { return m_Name; }
		}

		public object Value
		{
			get { return m_Owner[m_Name]; }
			set { m_Owner[m_Name] = value; }
		}
	}

	/// <summary>The properties of an object, by name.</summary>
	public class PropertyDataCollection
	{
		private ManagementBaseObject m_Owner;

		internal PropertyDataCollection(ManagementBaseObject owner)
		{
			m_Owner = owner;
		}

		public PropertyData this[string name]
		{
			get
			{
				if (!m_Owner.Values.ContainsKey(name))
					throw new ManagementException("Not found ");
				return new PropertyData(m_Owner, name);
			}
		}
	}

	/// <summary>An object's or a method's parameters' properties (names without case).</summary>
	public class ManagementBaseObject : IDisposable
	{
		internal Hashtable Values = new Hashtable(StringComparer.OrdinalIgnoreCase);

		internal ManagementBaseObject()
		{
		}

		/// <summary>A property's value; a property the class lacks is refused.</summary>
		public object this[string name]
		{
			get
			{
				if (!Values.ContainsKey(name))
					throw new ManagementException("Not found ");
				return Values[name];
			}
			set
			{
				if (!Values.ContainsKey(name))
					throw new ManagementException("Not found ");
				Values[name] = value;
			}
		}

		public PropertyDataCollection Properties
		{
			get { return new PropertyDataCollection(this); }
		}

		public object GetPropertyValue(string name)
		{
			return this[name];
		}

		public void Dispose()
		{
		}
	}

	/// <summary>An instance of a class (or, as ManagementClass, the class itself).</summary>
	public class ManagementObject : ManagementBaseObject
	{
		internal ManagementScope Scope;
		internal WmiProvider Provider;
		private string m_ClassName;
		private Hashtable m_PathKeys;

		internal ManagementObject(ManagementScope scope, WmiProvider provider, Hashtable values)
		{
			Scope = scope;
			Provider = provider;
			m_ClassName = provider.ClassName;
			foreach (DictionaryEntry entry in values)
				Values[entry.Key] = entry.Value;
		}

		/// <summary>The instance at a path (namespace root\cimv2 when the path names none); read by Get.</summary>
		public ManagementObject(string path)
		{
			ManagementPath parsed = new ManagementPath(path);
			Scope = new ManagementScope((parsed.Server == null ? "" : "\\\\" + parsed.Server + "\\")
				+ (parsed.NamespacePath == null ? @"root\cimv2" : parsed.NamespacePath));
			m_ClassName = parsed.ClassName;
			m_PathKeys = parsed.Keys;
			foreach (DictionaryEntry entry in parsed.Keys)
				Values[entry.Key] = entry.Value;
		}

		internal ManagementObject(ManagementScope scope, string className)
		{
			Scope = scope;
			m_ClassName = className;
		}

		internal WmiProvider Class
		{
			get
			{
				if (Provider == null)
					Provider = WmiProvider.Find(Scope, m_ClassName);
				return Provider;
			}
		}

		/// <summary>Reads the instance that the path names; refused when there is none.</summary>
		public void Get()
		{
			Hashtable found = Class.Find(m_PathKeys == null ? Values : m_PathKeys);
			if (found == null)
				throw new ManagementException("Not found ");
			Values.Clear();
			foreach (DictionaryEntry entry in found)
				Values[entry.Key] = entry.Value;
		}

		/// <summary>Writes the instance (new or changed).</summary>
		public void Put()
		{
			Class.Put(Values);
		}

		/// <summary>Deletes the instance; refused when there is none.</summary>
		public void Delete()
		{
			Class.Delete(Values);
		}

		/// <summary>The in-parameters of a method, each unset.</summary>
		public ManagementBaseObject GetMethodParameters(string method)
		{
			ManagementBaseObject parameters = new ManagementBaseObject();
			foreach (string name in Class.Parameters(method))
				parameters.Values[name] = null;
			return parameters;
		}

		/// <summary>Calls a method with its parameters by name; the out-parameters hold ReturnValue.</summary>
		public ManagementBaseObject InvokeMethod(string method, ManagementBaseObject inParams, InvokeMethodOptions options)
		{
			string[] names = Class.Parameters(method);
			object[] args = new object[names.Length];
			for (int i = 0; i < names.Length; i++)
				args[i] = inParams == null ? null : inParams.Values[names[i]];
			ManagementBaseObject result = new ManagementBaseObject();
			result.Values["ReturnValue"] = Class.Invoke(this, method, args);
			return result;
		}

		/// <summary>Calls a method with its parameters in order; returns its ReturnValue.</summary>
		public object InvokeMethod(string method, object[] args)
		{
			string[] names = Class.Parameters(method);
			object[] all = new object[names.Length];
			if (args != null)
				Array.Copy(args, all, Math.Min(args.Length, all.Length));
			return Class.Invoke(this, method, all);
		}
	}

	/// <summary>A class: its instances, a new one, its static methods.</summary>
	public class ManagementClass : ManagementObject
	{
		public ManagementClass(string path, string className, ObjectGetOptions options)
			: base(new ManagementScope(path), className)
		{
		}

		public ManagementClass(ManagementScope scope, ManagementPath path, ObjectGetOptions options)
			: base(path.NamespacePath == null ? scope
				: new ManagementScope((scope.Server == null ? "" : "\\\\" + scope.Server + "\\") + path.NamespacePath, scope.Options),
				path.ClassName)
		{
		}

		/// <summary>A new instance with the class's properties unset, written by Put.</summary>
		public ManagementObject CreateInstance()
		{
			Hashtable values = new Hashtable(StringComparer.OrdinalIgnoreCase);
			foreach (string name in Class.Properties)
				values[name] = null;
			return new ManagementObject(Scope, Class, values);
		}

		public ManagementObjectCollection GetInstances()
		{
			return new ManagementObjectCollection(Scope, Class, Class.Instances());
		}
	}

	/// <summary>The objects an enumeration or a query gives.</summary>
	public class ManagementObjectCollection : IEnumerable, IDisposable
	{
		private ArrayList m_Objects = new ArrayList();

		internal ManagementObjectCollection(ManagementScope scope, WmiProvider provider, ArrayList instances)
		{
			foreach (Hashtable values in instances)
				m_Objects.Add(new ManagementObject(scope, provider, values));
		}

		public int Count
		{
			get { return m_Objects.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return m_Objects.GetEnumerator();
		}

		public void Dispose()
		{
		}
	}

	/// <summary>Runs a WQL query ("select * from Class [where Prop=value and ...]") on a scope.</summary>
	public class ManagementObjectSearcher
	{
		private ManagementScope m_Scope;
		private ObjectQuery m_Query;

		public ManagementObjectSearcher(string scope, string query) : this(new ManagementScope(scope), new ObjectQuery(query))
		{
		}

		public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query) : this(scope, query, null)
		{
		}

		public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query, EnumerationOptions options)
		{
			m_Scope = scope;
			m_Query = query;
		}

		public ManagementObjectCollection Get()
		{
			string className;
			Hashtable where;
			WmiPath.ParseQuery(m_Query.QueryString, out className, out where);
			WmiProvider provider = WmiProvider.Find(m_Scope, className);
			ArrayList matching = new ArrayList();
			foreach (Hashtable values in provider.Instances())
			{
				bool all = true;
				foreach (DictionaryEntry condition in where)
				{
					if (!values.ContainsKey((string) condition.Key))
						throw new ManagementException("Invalid query ");
					object value = values[condition.Key];
					if (value == null || String.Compare(value.ToString(), (string) condition.Value, true) != 0)
						all = false;
				}
				if (all)
					matching.Add(values);
			}
			return new ManagementObjectCollection(m_Scope, provider, matching);
		}
	}
}
