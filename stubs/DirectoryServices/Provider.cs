// Stand-in for ADSI's providers behind System.DirectoryServices (see DirectoryEntry.cs): what a
// directory path names and the work each provider does with it. IIS:// is the IIS metabase
// (Metabase.cs), WinNT:// the machine's Windows accounts (Accounts.cs); both keep their state in
// the stand-ins' store. Other providers (LDAP://...) are not here: binding to them fails as ADSI
// does with a provider it does not know.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace System.DirectoryServices
{
	/// <summary>One provider's side of the directory objects: reading, creating, writing and removing them.</summary>
	internal abstract class Provider
	{
		/// <summary>The provider's scheme ("IIS", "WinNT").</summary>
		public abstract string Scheme { get; }

		/// <summary>The parts of the object's path after the machine (the key's names, or the account's).</summary>
		public abstract string[] Parse(string rest);

		/// <summary>The object's class; throws when the object is not there.</summary>
		public abstract string ClassOf(string[] parts);

		/// <summary>The object's property values (name to ArrayList of values, names without case).</summary>
		public abstract Hashtable Read(string[] parts);

		/// <summary>The children's names and classes (string[2] each), in order.</summary>
		public abstract ArrayList Children(string[] parts);

		/// <summary>Makes the object of that class with the values; refused when one of that name is there.</summary>
		public abstract void Create(string[] parts, string schemaClass, Hashtable values, string password);

		/// <summary>Checks that an object of that name can be made (the host's refusal of an existing one).</summary>
		public abstract void CheckNew(string[] parts, string schemaClass);

		/// <summary>Writes the changed values (an empty list removes the property).</summary>
		public abstract void Write(string[] parts, Hashtable values);

		/// <summary>Removes the object (and what lies under it).</summary>
		public abstract void Remove(string[] parts);

		/// <summary>A provider's own method of the object (Start, AppCreate2, SetPassword, Members...).</summary>
		public abstract object Invoke(DirectoryEntry entry, string method, object[] args);

		/// <summary>The value as the host's schema types the property.</summary>
		public abstract object Coerce(string property, object value);

		/// <summary>Whether the property holds a list of strings (a MULTISZ).</summary>
		public abstract bool IsList(string property);

		/// <summary>The path of the child of the object at path.</summary>
		public abstract string ChildPath(string path, string name);

		/// <summary>The object's name.</summary>
		public abstract string NameOf(string[] parts);

		/// <summary>The provider of the path ("IIS://host/...", "WinNT://host/..."), and the parts after the machine.</summary>
		public static Provider Of(string path, out string[] parts)
		{
			int sep = path == null ? -1 : path.IndexOf("://");
			if (sep > 0)
			{
				string scheme = path.Substring(0, sep);
				string rest = path.Substring(sep + 3);
				Provider provider = null;
				if (String.Compare(scheme, "IIS", true) == 0)
					provider = Metabase.Instance;
				else if (String.Compare(scheme, "WinNT", true) == 0)
					provider = Accounts.Instance;
				if (provider != null)
				{
					parts = provider.Parse(rest);
					return provider;
				}
			}
			throw Error(unchecked((int) 0x80005000), "Unknown error (0x80005000): no provider for the path " + path);
		}

		/// <summary>Whether the name stands for this machine.</summary>
		public static bool IsThisMachine(string host)
		{
			return String.Compare(host, "localhost", true) == 0 || host == "." || host == "127.0.0.1"
				|| String.Compare(host, Environment.MachineName, true) == 0;
		}

		public static COMException Error(int hresult, string message)
		{
			return new COMException(message, hresult);
		}

		public static COMException NotFound(string what)
		{
			return Error(unchecked((int) 0x80070003), "The system cannot find the path specified. (" + what + ")");
		}

		public static COMException Exists(string what)
		{
			return Error(unchecked((int) 0x800700B7), "Cannot create a file when that file already exists. (" + what + ")");
		}

		/// <summary>The values of a Put or a Value set: none for null, each of a list (not of a byte array), else the one.</summary>
		public static ArrayList Values(object value)
		{
			ArrayList values = new ArrayList();
			if (value == null)
				return values;
			if (value is ICollection && !(value is byte[]) && !(value is string))
			{
				foreach (object item in (ICollection) value)
					values.Add(item);
			}
			else
			{
				values.Add(value);
			}
			return values;
		}
	}
}
