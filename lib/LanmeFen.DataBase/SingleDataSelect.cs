using System;
using System.Data;
using System.Reflection;

namespace LanmeFen.DataBase
{
	/// <summary>
	/// A select of exactly one row into an existing row object: the row is read
	/// by the object's type's (IDataReader) constructor and its fields copied
	/// into the object. No row, or more than one, is an error.
	/// </summary>
	public class SingleDataSelect : DBManager.SQLStatement
	{
		private DBManager.TableSpec table;
		private DBManager.SearchString where;
		private object data;

		public SingleDataSelect(DBManager.TableSpec table, DBManager.SearchString where, object data)
		{
			this.table = table;
			this.where = where;
			this.data = data;
		}

		public override string SQL
		{
			get { return DBManager.SearchString.Select(where, "*", table.ToString()); }
		}

		internal override bool ReturnsRows
		{
			get { return true; }
		}

		internal override void ReadResult(IDataReader reader)
		{
			Type type = data.GetType();
			if (!reader.Read())
			{
				throw new DataException("No row of " + table + " matches" + DBManager.SearchString.WhereSQL(where));
			}
			object row = Activator.CreateInstance(type, new object[] { reader });
			if (reader.Read())
			{
				throw new DataException("More than one row of " + table + " matches" + DBManager.SearchString.WhereSQL(where));
			}
			for (Type t = type; t != null; t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public
					| BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					field.SetValue(data, field.GetValue(row));
				}
			}
		}
	}
}
