using System;
using System.Collections;
using System.Data;

namespace LanmeFen.DataBase
{
	/// <summary>
	/// A select whose rows come back as objects of a row type (result, an array
	/// of that type), each built by the type's (IDataReader) constructor.
	/// </summary>
	public class DataSelect : DBManager.SQLStatement
	{
		private DBManager.TableSpec table;
		private DBManager.SearchString where;
		private Type type;
		public Array result;

		public DataSelect(DBManager.TableSpec table, DBManager.SearchString where, Type type)
		{
			this.table = table;
			this.where = where;
			this.type = type;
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
			ArrayList rows = new ArrayList();
			while (reader.Read())
			{
				rows.Add(Activator.CreateInstance(type, new object[] { reader }));
			}
			result = rows.ToArray(type);
		}
	}
}
