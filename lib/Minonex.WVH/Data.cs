using System;
using System.Collections;
using System.Data;
using System.Reflection;
using LanmeFen.DataBase;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// Base of the engine's table rows. A row is filled field by field (public
	/// fields named like the columns) from a dictionary, a data reader positioned
	/// on a row, or an XML node of &lt;property name="Field"&gt;value&lt;/property&gt; children.
	/// </summary>
	[Serializable]
	public class Data
	{
		public Data()
		{
		}

		public Data(IDictionary dict)
		{
			foreach (DictionaryEntry entry in dict)
				SetField(entry.Key.ToString(), entry.Value);
		}

		public Data(IDataReader rdr)
		{
			for (int i = 0; i < rdr.FieldCount; i++)
				SetField(rdr.GetName(i), rdr.GetValue(i));
		}

		public Data(EXMLNode root)
		{
			foreach (EXMLNode property in root.GetElements("property"))
				SetField(property.GetAttribute("name"), property.Text);
		}

		public virtual string getPrimaryKey()
		{
			return null;
		}

		public virtual string getTableName()
		{
			return null;
		}

		public virtual string getViewName()
		{
			return null;
		}

		/// <summary>
		/// The row's columns: every public field, without the [View] ones when
		/// only the table's own columns are wanted.
		/// </summary>
		public Hashtable ToHashtable(bool withViewFields)
		{
			Hashtable row = new Hashtable();
			foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!withViewFields && field.IsDefined(typeof(ViewAttribute), true))
					continue;
				object value = field.GetValue(this);
				Key key = value as Key;
				row[field.Name] = key != null ? (object) key.ID : value;
			}
			return row;
		}

		/// <summary>
		/// Queues the insert of this row's own columns on the connection: the
		/// statement runs with the transaction's batch, or at once outside one.
		/// Unset columns and an unset primary key (an identity) are left out.
		/// </summary>
		public void insertQ(DBManager dbm)
		{
			dbm.QueueRequests(new DBManager.SQLStatement[] { new DBManager.Insert(getTableName(), OwnColumns()) });
		}

		/// <summary>
		/// Inserts this row's own columns at once, as insertQ leaves them out.
		/// </summary>
		public void insert(DBManager dbm)
		{
			dbm.insert(getTableName(), OwnColumns());
		}

		/// <summary>
		/// Writes this row's own columns over the stored row of its primary key.
		/// </summary>
		public void set(DBManager dbm)
		{
			Hashtable row = OwnColumns();
			object id = row[getPrimaryKey()];
			row.Remove(getPrimaryKey());
			DBManager.SearchString where = new DBManager.SearchString(getPrimaryKey() + " = " + DBManager.Literal(id));
			dbm.QueueRequests(new DBManager.SQLStatement[] { new DBManager.Update(getTableName(), row, where) });
		}

		/// <summary>This row's own columns that are set (an unset primary key, an identity, left out).</summary>
		private Hashtable OwnColumns()
		{
			Hashtable row = ToHashtable(false);
			foreach (object column in new ArrayList(row.Keys))
			{
				object value = row[column];
				if (value == null || (value is int && (int) value == 0 && (string) column == getPrimaryKey()))
					row.Remove(column);
			}
			return row;
		}

		private void SetField(string name, object value)
		{
			if (name == null || value == null || value is DBNull)
				return;
			FieldInfo field = GetType().GetField(name,
				BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			if (field == null)
				return;
			field.SetValue(this, ConvertValue(field.FieldType, value));
		}

		/// <summary>
		/// Converts a column's value to a field's type: keys are built from their
		/// id or name, enums from their name or number, the rest by Convert.
		/// </summary>
		internal static object ConvertValue(Type type, object value)
		{
			if (type.IsInstanceOfType(value))
				return value;
			if (type.IsEnum)
			{
				if (value is string)
					return Enum.Parse(type, (string) value, true);
				return Enum.ToObject(type, value);
			}
			if (typeof(Key).IsAssignableFrom(type))
			{
				object arg = value;
				int id;
				if (value is string && Int32.TryParse((string) value, out id))
					arg = id;
				else if (!(value is string))
					arg = Convert.ToInt32(value);
				return Activator.CreateInstance(type, new object[] { arg });
			}
			if (type == typeof(bool) && value is string)
			{
				string text = ((string) value).Trim();
				return text == "1" || String.Compare(text, "true", true) == 0;
			}
			if (type == typeof(EDictionary) && value is string)
				return MinonexFormatter.Deserialize((string) value);
			return Convert.ChangeType(value, type);
		}
	}
}
