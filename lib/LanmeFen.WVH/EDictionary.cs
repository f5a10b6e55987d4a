using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace LanmeFen.WVH
{
	/// <summary>
	/// The engine's property bag: a serializable dictionary of named values (service
	/// and plug-in configs, backend results). It converts from and to a Hashtable,
	/// copies the public fields of a data object in and out (Class2EDictionary,
	/// EDictionary2Class), and gives a config interface over itself (GetMapper):
	/// each property of the interface reads and writes the entry of its name. In SOAP
	/// (the engine's web-service facade) each entry is an element with its key and type.
	/// </summary>
	[Serializable]
	public class EDictionary : IDictionary, ICloneable, IXmlSerializable
	{
		private Hashtable m_table;

		public EDictionary()
		{
			m_table = new Hashtable();
		}

		public EDictionary(IDictionary source)
		{
			m_table = new Hashtable(source);
		}

		public object this[object key]
		{
			get
			{
				return m_table[key];
			}
			set
			{
				m_table[key] = value;
			}
		}

		/// <summary>The names of the entries, as an array (the callers cast it to object[] and read its Length).</summary>
		public object[] Keys
		{
			get
			{
				object[] keys = new object[m_table.Count];
				m_table.Keys.CopyTo(keys, 0);
				return keys;
			}
		}

		ICollection IDictionary.Keys
		{
			get
			{
				return m_table.Keys;
			}
		}

		public ICollection Values
		{
			get
			{
				return m_table.Values;
			}
		}

		public int Count
		{
			get
			{
				return m_table.Count;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public bool IsFixedSize
		{
			get
			{
				return false;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		public object SyncRoot
		{
			get
			{
				return m_table.SyncRoot;
			}
		}

		public void Add(object key, object value)
		{
			m_table.Add(key, value);
		}

		public void Clear()
		{
			m_table.Clear();
		}

		public bool Contains(object key)
		{
			return m_table.ContainsKey(key);
		}

		public bool ContainsKey(object key)
		{
			return m_table.ContainsKey(key);
		}

		public void Remove(object key)
		{
			m_table.Remove(key);
		}

		public void CopyTo(Array array, int index)
		{
			m_table.CopyTo(array, index);
		}

		public IDictionaryEnumerator GetEnumerator()
		{
			return m_table.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_table.GetEnumerator();
		}

		XmlSchema IXmlSerializable.GetSchema()
		{
			return null;
		}

		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			foreach (DictionaryEntry entry in m_table)
			{
				writer.WriteStartElement("entry");
				writer.WriteAttributeString("key", entry.Key.ToString());
				if (entry.Value != null)
				{
					writer.WriteAttributeString("type", entry.Value.GetType().AssemblyQualifiedName);
					if (entry.Value is IConvertible)
						writer.WriteString(Convert.ToString(entry.Value, CultureInfo.InvariantCulture));
					else
						new XmlSerializer(entry.Value.GetType()).Serialize(writer, entry.Value);
				}
				writer.WriteEndElement();
			}
		}

		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			bool empty = reader.IsEmptyElement;
			reader.ReadStartElement();
			if (empty)
				return;
			reader.MoveToContent();
			while (reader.NodeType == XmlNodeType.Element)
			{
				string key = reader.GetAttribute("key");
				string typeName = reader.GetAttribute("type");
				object value = null;
				if (typeName == null || reader.IsEmptyElement)
				{
					reader.Skip();
				}
				else
				{
					Type type = Type.GetType(typeName, true);
					// (a value that could not travel in the dictionary is not read either)
					if (!type.IsSerializable)
						throw new System.Runtime.Serialization.SerializationException(type.FullName + " is not marked as serializable.");
					if (type.IsEnum)
					{
						value = Enum.Parse(type, reader.ReadElementString());
					}
					else if (typeof(IConvertible).IsAssignableFrom(type))
					{
						value = Convert.ChangeType(reader.ReadElementString(), type, CultureInfo.InvariantCulture);
					}
					else
					{
						reader.ReadStartElement();
						reader.MoveToContent();
						value = new XmlSerializer(type).Deserialize(reader);
						reader.MoveToContent();
						reader.ReadEndElement();
					}
				}
				m_table[key] = value;
				reader.MoveToContent();
			}
			reader.ReadEndElement();
		}

		public object Clone()
		{
			return new EDictionary(m_table);
		}

		/// <summary>
		/// A cast shares the table: the dictionary and the Hashtable see the same entries.
		/// </summary>
		public static explicit operator EDictionary(Hashtable table)
		{
			if (table == null)
				return null;
			EDictionary dict = new EDictionary();
			dict.m_table = table;
			return dict;
		}

		public static explicit operator Hashtable(EDictionary dict)
		{
			if (dict == null)
				return null;
			return dict.m_table;
		}

		/// <summary>
		/// A dictionary of the object's public fields, by field name.
		/// </summary>
		public static EDictionary Class2EDictionary(object obj)
		{
			EDictionary dict = new EDictionary();
			foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				dict[field.Name] = field.GetValue(obj);
			return dict;
		}

		/// <summary>
		/// Sets each public field of obj that has an entry in dict (converted to the
		/// field's type); other fields keep their values and other entries are ignored.
		/// Returns obj.
		/// </summary>
		public static object EDictionary2Class(EDictionary dict, object obj)
		{
			foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (dict.ContainsKey(field.Name))
					field.SetValue(obj, ConvertTo(field.FieldType, dict[field.Name]));
			}
			return obj;
		}

		/// <summary>
		/// An object implementing the config interface whose properties are the
		/// entries of this dictionary, by property name.
		/// </summary>
		public object GetMapper(Type configInterface)
		{
			return new Mapper(configInterface, this).GetTransparentProxy();
		}

		/// <summary>
		/// Converts a stored value to the type it is read as: enums from their name
		/// or number, other types by Convert; a missing value reads as the type's
		/// default.
		/// </summary>
		private static object ConvertTo(Type type, object value)
		{
			if (value == null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value))
				return value;
			if (type.IsEnum)
			{
				if (value is string)
					return Enum.Parse(type, (string) value, true);
				return Enum.ToObject(type, value);
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The proxy behind GetMapper: get_X returns entry X, set_X stores it.
		/// </summary>
		private class Mapper : RealProxy
		{
			private EDictionary m_dict;

			public Mapper(Type configInterface, EDictionary dict) : base(configInterface)
			{
				m_dict = dict;
			}

			public override IMessage Invoke(IMessage msg)
			{
				IMethodCallMessage call = (IMethodCallMessage) msg;
				MethodInfo method = (MethodInfo) call.MethodBase;
				string name = call.MethodName;

				if (name.StartsWith("get_") && call.ArgCount == 0)
				{
					object value = ConvertTo(method.ReturnType, m_dict[name.Substring(4)]);
					return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
				}
				if (name.StartsWith("set_") && call.ArgCount == 1)
				{
					m_dict[name.Substring(4)] = call.GetArg(0);
					return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
				}
				if (method.DeclaringType == typeof(object))
				{
					object result = method.Invoke(m_dict, call.Args);
					return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
				}
				return new ReturnMessage(new NotSupportedException(method.DeclaringType.FullName + "." + name), call);
			}
		}
	}
}
