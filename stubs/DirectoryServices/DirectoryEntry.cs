// Stand-in for the framework's System.DirectoryServices (ADSI through DirectoryEntry), which on Mono
// speaks LDAP only: the members the tree calls, over the IIS metabase (IIS://<this machine>/...) and
// the machine's Windows accounts (WinNT://<this machine>...), both kept in files of the stand-ins'
// store (metabase.xml, accounts.xml; stubs/HostStore). As ADSI does, an entry binds on first use
// (a missing object fails then), keeps its properties in a cache that Put and the value collections
// change, and writes the changed ones on CommitChanges; a child made by Children.Add is made on its
// CommitChanges. On Windows build against the framework's assembly.
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace System.DirectoryServices
{
	/// <summary>A directory object: a metabase key or a Windows account (or the machine holding them).</summary>
	public class DirectoryEntry : IDisposable
	{
		private string m_Path;
		private Provider m_Provider;
		private string[] m_Parts;
		private bool m_New;
		private string m_NewClass;
		private PropertyCollection m_Properties;
		private Hashtable m_Changed = new Hashtable(StringComparer.OrdinalIgnoreCase);
		private string m_Password;

		public DirectoryEntry(string path)
		{
			m_Path = path;
		}

		/// <summary>The entry of an object that another call handed out (a group's member).</summary>
		public DirectoryEntry(object adsObject)
		{
			DirectoryEntry other = adsObject as DirectoryEntry;
			if (other == null)
				throw new ArgumentException("not a directory object", "adsObject");
			m_Path = other.Path;
		}

		internal DirectoryEntry(string path, string schemaClass, bool isNew)
		{
			m_Path = path;
			m_New = isNew;
			m_NewClass = schemaClass;
		}

		public string Path
		{
			get { return m_Path; }
		}

		public string Name
		{
			get
			{
				Parse();
				return m_Provider.NameOf(m_Parts);
			}
		}

		public string SchemaClassName
		{
			get
			{
				Parse();
				if (m_New)
					return m_NewClass;
				return m_Provider.ClassOf(m_Parts);
			}
		}

		public PropertyCollection Properties
		{
			get
			{
				Bind();
				if (m_Properties == null)
					m_Properties = new PropertyCollection(this, m_New ? new Hashtable(StringComparer.OrdinalIgnoreCase) : m_Provider.Read(m_Parts));
				return m_Properties;
			}
		}

		public DirectoryEntries Children
		{
			get
			{
				Bind();
				return new DirectoryEntries(this);
			}
		}

		/// <summary>Calls a method of the object: Get and Put of a property (on the cache), else the provider's own.</summary>
		public object Invoke(string methodName, params object[] args)
		{
			Bind();
			if (args == null)
				args = new object[0];
			if (String.Compare(methodName, "Get", true) == 0)
			{
				PropertyValueCollection values = Properties[(string) args[0]];
				if (m_Provider.IsList(values.PropertyName) || values.Count > 1)
				{
					object[] all = new object[values.Count];
					values.CopyTo(all, 0);
					return all;
				}
				if (values.Count == 0)
					throw new TargetInvocationException(Provider.Error(unchecked((int) 0x8000500D), "The directory property cannot be found in the cache. (" + args[0] + ")"));
				return values[0];
			}
			if (String.Compare(methodName, "Put", true) == 0)
			{
				Put((string) args[0], args[1]);
				return null;
			}
			try
			{
				return m_Provider.Invoke(this, methodName, args);
			}
			catch (COMException e)
			{
				throw new TargetInvocationException(e);
			}
		}

		/// <summary>Writes the changed properties (or makes the new object).</summary>
		public void CommitChanges()
		{
			Bind();
			Hashtable values = new Hashtable(StringComparer.OrdinalIgnoreCase);
			foreach (string name in m_Changed.Keys)
				values[name] = Typed(name, m_Properties[name].Values());
			if (m_New)
			{
				m_Provider.Create(m_Parts, m_NewClass, values, m_Password);
				m_New = false;
				m_Password = null;
			}
			else if (values.Count > 0)
			{
				m_Provider.Write(m_Parts, values);
			}
			m_Changed.Clear();
		}

		public void Close()
		{
		}

		public void Dispose()
		{
		}

		internal Provider Provider
		{
			get
			{
				Parse();
				return m_Provider;
			}
		}

		internal string[] Parts
		{
			get
			{
				Parse();
				return m_Parts;
			}
		}

		internal bool IsNew
		{
			get { return m_New; }
		}

		/// <summary>A new account's password, set before it is made.</summary>
		internal string NewPassword
		{
			set { m_Password = value; }
		}

		/// <summary>Sets the property's values in the cache (Put).</summary>
		internal void Put(string name, object value)
		{
			ArrayList values = Provider.Values(value);
			if (values.Count == 1 && "".Equals(values[0]) && m_Provider.IsList(name))
				values.Clear();
			Properties[name].Replace(Typed(name, values));
		}

		internal void Changed(string name)
		{
			m_Changed[name] = name;
		}

		private ArrayList Typed(string name, ArrayList values)
		{
			ArrayList typed = new ArrayList();
			foreach (object value in values)
				typed.Add(m_Provider.Coerce(name, value));
			return typed;
		}

		private void Parse()
		{
			if (m_Provider == null)
				m_Provider = Provider.Of(m_Path, out m_Parts);
		}

		/// <summary>Binds to the object: fails when it is not there (a new one is there once committed).</summary>
		private void Bind()
		{
			Parse();
			if (!m_New)
				m_Provider.ClassOf(m_Parts);
		}
	}

	/// <summary>The children of an entry.</summary>
	public class DirectoryEntries : IEnumerable
	{
		private DirectoryEntry m_Parent;

		internal DirectoryEntries(DirectoryEntry parent)
		{
			m_Parent = parent;
		}

		/// <summary>A new child of that class, made when it is committed; refused when one of that name is there.</summary>
		public DirectoryEntry Add(string name, string schemaClassName)
		{
			string path = m_Parent.Provider.ChildPath(m_Parent.Path, name);
			DirectoryEntry child = new DirectoryEntry(path, schemaClassName, true);
			m_Parent.Provider.CheckNew(child.Parts, schemaClassName);
			return child;
		}

		public DirectoryEntry Find(string name)
		{
			return Find(name, null);
		}

		/// <summary>The child of that name (and class); throws when there is none.</summary>
		public DirectoryEntry Find(string name, string schemaClassName)
		{
			foreach (string[] child in m_Parent.Provider.Children(m_Parent.Parts))
			{
				if (String.Compare(child[0], name, true) == 0 && (schemaClassName == null || String.Compare(child[1], schemaClassName, true) == 0))
					return new DirectoryEntry(m_Parent.Provider.ChildPath(m_Parent.Path, child[0]));
			}
			throw Provider.NotFound(m_Parent.Path + "/" + name);
		}

		public void Remove(DirectoryEntry entry)
		{
			m_Parent.Provider.Remove(entry.Parts);
		}

		public IEnumerator GetEnumerator()
		{
			ArrayList entries = new ArrayList();
			foreach (string[] child in m_Parent.Provider.Children(m_Parent.Parts))
				entries.Add(new DirectoryEntry(m_Parent.Provider.ChildPath(m_Parent.Path, child[0])));
			return entries.GetEnumerator();
		}
	}

	/// <summary>An entry's properties (the cache): a value collection by name, names without case.</summary>
	public class PropertyCollection : IEnumerable
	{
		private DirectoryEntry m_Entry;
		private Hashtable m_Read;
		private Hashtable m_Collections = new Hashtable(StringComparer.OrdinalIgnoreCase);

		internal PropertyCollection(DirectoryEntry entry, Hashtable read)
		{
			m_Entry = entry;
			m_Read = read;
		}

		public PropertyValueCollection this[string propertyName]
		{
			get
			{
				PropertyValueCollection values = (PropertyValueCollection) m_Collections[propertyName];
				if (values == null)
				{
					values = new PropertyValueCollection(m_Entry, propertyName, (ArrayList) m_Read[propertyName]);
					m_Collections[propertyName] = values;
				}
				return values;
			}
		}

		public bool Contains(string propertyName)
		{
			return this[propertyName].Count > 0;
		}

		public IEnumerator GetEnumerator()
		{
			ArrayList all = new ArrayList();
			foreach (string name in m_Read.Keys)
				all.Add(this[name]);
			return all.GetEnumerator();
		}
	}
}
