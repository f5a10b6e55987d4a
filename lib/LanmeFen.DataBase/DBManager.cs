using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;

namespace LanmeFen.DataBase
{
	/// <summary>
	/// A connection to one SQL Server database of the engine (Trusted_Connection
	/// to server/db, or a connection the caller already opened, which is then
	/// switched to db and left open on Dispose). Runs T-SQL built from
	/// SearchObjects: selects into Hashtables or Data rows, inserts, deletes,
	/// large objects, batches of statements and a transaction in which queued
	/// statements wait until commit (or until the next batch).
	/// </summary>
	public class DBManager : IDisposable
	{
		internal const string DateFormat = "yyyy-MM-ddTHH:mm:ss.fff";

		private string server;
		private string database;
		private SqlConnection connection;
		private bool ownsConnection;
		private SqlTransaction transaction;
		private ArrayList queue = new ArrayList();

		public DBManager(string server, string database) : this(server, database, null)
		{
		}

		public DBManager(string server, string database, SqlConnection connection)
		{
			this.server = server;
			this.database = database;
			this.connection = connection;
			ownsConnection = connection == null;
		}

		/// <summary>
		/// Opens the connection (if it isn't open) on this manager's database.
		/// </summary>
		public void connect()
		{
			if (connection == null)
			{
				connection = new SqlConnection(String.Format(
					"Data Source={0};Initial Catalog={1};Trusted_Connection=Yes", server, database));
			}
			if (connection.State != ConnectionState.Open)
			{
				connection.Open();
			}
			if (String.Compare(connection.Database, database, true) != 0)
			{
				connection.ChangeDatabase(database);
			}
		}

		public void Dispose()
		{
			queue.Clear();
			if (transaction != null)
			{
				transaction.Dispose();
				transaction = null;
			}
			if (ownsConnection && connection != null)
			{
				connection.Close();
				connection = null;
			}
		}

		#region Transactions

		public void beginTransaction()
		{
			connect();
			transaction = connection.BeginTransaction();
		}

		/// <summary>
		/// Runs the queued statements, then commits.
		/// </summary>
		public void commitTransaction()
		{
			Flush();
			SqlTransaction committing = transaction;
			transaction = null;
			committing.Commit();
		}

		/// <summary>
		/// Drops the queued statements and rolls back (nothing to do after a
		/// commit that failed: the server has rolled back already).
		/// </summary>
		public void rollbackTransaction()
		{
			queue.Clear();
			if (transaction != null)
			{
				SqlTransaction rollingBack = transaction;
				transaction = null;
				rollingBack.Rollback();
			}
		}

		#endregion

		#region Statements

		/// <summary>
		/// Inside a transaction the statements wait for the next batch or the
		/// commit; outside one they run at once.
		/// </summary>
		public void QueueRequests(SQLStatement[] statements)
		{
			if (transaction == null)
			{
				ExecuteBatch(statements);
			}
			else
			{
				queue.AddRange(statements);
			}
		}

		/// <summary>
		/// Runs the queued statements and then these as one T-SQL batch; each
		/// select gets its result set.
		/// </summary>
		public void ExecuteBatch(params SQLStatement[] statements)
		{
			connect();
			ArrayList batch = new ArrayList(queue);
			queue.Clear();
			batch.AddRange(statements);
			if (batch.Count == 0)
			{
				return;
			}

			StringBuilder sql = new StringBuilder("SET NOCOUNT ON;\n");
			foreach (SQLStatement statement in batch)
			{
				sql.Append(statement.SQL).Append(";\n");
			}

			using (SqlCommand command = new SqlCommand(sql.ToString(), connection, transaction))
			{
				using (SqlDataReader reader = command.ExecuteReader())
				{
					bool first = true;
					foreach (SQLStatement statement in batch)
					{
						if (!statement.ReturnsRows)
						{
							continue;
						}
						if (!first)
						{
							reader.NextResult();
						}
						first = false;
						statement.ReadResult(reader);
					}
				}
			}
		}

		private void Flush()
		{
			if (queue.Count > 0)
			{
				ExecuteBatch(new SQLStatement[0]);
			}
		}

		private SqlCommand Command(string sql)
		{
			Flush();
			connect();
			return new SqlCommand(sql, connection, transaction);
		}

		#endregion

		#region Single operations

		/// <summary>
		/// The matching rows, each a Hashtable of column name (any case) to value
		/// (NULL as null).
		/// </summary>
		public Hashtable[] select(string table, SearchString where)
		{
			HashSelect select = new HashSelect(table, new object[0], where);
			ExecuteBatch(select);
			return select.result;
		}

		/// <summary>
		/// One column of the first matching row; null if there is no such row
		/// or the value is NULL.
		/// </summary>
		public object singleSelect(string table, string column, SearchString where)
		{
			using (SqlCommand command = Command(SearchString.Select(where, column, table)))
			{
				object value = command.ExecuteScalar();
				return value is DBNull ? null : value;
			}
		}

		public void insert(string table, Hashtable values)
		{
			using (SqlCommand command = Command(InsertSQL(table, values)))
			{
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Inserts the row and returns the identity value it was given.
		/// </summary>
		public int insertAndReturn(string table, Hashtable values)
		{
			string sql = InsertSQL(table, values) + ";\nSELECT CAST(SCOPE_IDENTITY() AS int)";
			using (SqlCommand command = Command(sql))
			{
				return (int) command.ExecuteScalar();
			}
		}

		public void delete(string table, SearchString where)
		{
			ExecuteBatch(new Delete(table, where));
		}

		/// <summary>
		/// Stores a blob in a column of the matching (existing) rows.
		/// </summary>
		public void insertLargeObject(string table, SearchString where, string column, byte[] data)
		{
			string sql = "UPDATE " + table + " SET " + column + " = " + Literal(data) + SearchString.WhereSQL(where);
			using (SqlCommand command = Command(sql))
			{
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// A blob column of the first matching row; null if none or NULL.
		/// </summary>
		public byte[] getLargeObject(string table, SearchString where, string column)
		{
			return singleSelect(table, column, where) as byte[];
		}

		private static string InsertSQL(string table, Hashtable values)
		{
			string[] columns = new string[values.Count];
			string[] literals = new string[values.Count];
			int i = 0;
			foreach (DictionaryEntry entry in values)
			{
				columns[i] = entry.Key.ToString();
				literals[i] = Literal(entry.Value);
				i++;
			}
			return "INSERT INTO " + table + " (" + String.Join(", ", columns) + ") VALUES ("
				+ String.Join(", ", literals) + ")";
		}

		#endregion

		#region Values

		/// <summary>
		/// A value as a T-SQL literal: NULL, N'text' (quotes doubled), numbers in
		/// the invariant culture, booleans as 1/0, dates as 'yyyy-MM-ddTHH:mm:ss.fff',
		/// enums as their number, blobs as 0x..., a DBVar as its own text.
		/// </summary>
		internal static string Literal(object value)
		{
			if (value == null || value is DBNull)
			{
				return "NULL";
			}
			if (value is DBVar)
			{
				return value.ToString();
			}
			if (value is bool)
			{
				return (bool) value ? "1" : "0";
			}
			if (value is DateTime)
			{
				return "'" + ((DateTime) value).ToString(DateFormat, CultureInfo.InvariantCulture) + "'";
			}
			if (value is Enum)
			{
				return Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture);
			}
			byte[] bytes = value as byte[];
			if (bytes != null)
			{
				StringBuilder hex = new StringBuilder("0x", 2 + bytes.Length * 2);
				foreach (byte b in bytes)
				{
					hex.Append(b.ToString("X2"));
				}
				return hex.ToString();
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return ((IFormattable) value).ToString(null, CultureInfo.InvariantCulture);
			}
			return "N'" + value.ToString().Replace("'", "''") + "'";
		}

		private static Hashtable ReadRow(IDataRecord record)
		{
			Hashtable row = CollectionsUtil.CreateCaseInsensitiveHashtable();
			for (int i = 0; i < record.FieldCount; i++)
			{
				object value = record.GetValue(i);
				row[record.GetName(i)] = value is DBNull ? null : value;
			}
			return row;
		}

		#endregion

		#region Nested classes

		/// <summary>
		/// A table or view to select from, with optional table hints such as
		/// "(UPDLOCK)".
		/// </summary>
		public class TableSpec
		{
			private string name;
			private string hints;

			public TableSpec(string name, string hints)
			{
				this.name = name;
				this.hints = hints;
			}

			public override string ToString()
			{
				return hints == null ? name : name + " " + hints;
			}
		}

		/// <summary>
		/// A piece of T-SQL used as it is (a column expression such as
		/// "Sum(QuotaLimit) AS QuotaLimit", or a value such as GETDATE()).
		/// </summary>
		public class DBVar
		{
			private string text;

			public DBVar(string text)
			{
				this.text = text;
			}

			public override string ToString()
			{
				return text;
			}
		}

		/// <summary>
		/// The WHERE part of a statement: raw conditions (a key's WhereClause,
		/// AddWhere) and/or a SearchObject, which also brings grouping, order and
		/// paging. A SearchObject is read when the statement is rendered, so
		/// changes made to it after the conversion still count.
		/// </summary>
		public class SearchString
		{
			private ArrayList conditions = new ArrayList();
			private SearchObject search;

			public SearchString(string where)
			{
				AddWhere(where);
			}

			private SearchString(SearchObject search)
			{
				this.search = search;
			}

			/// <summary>
			/// Adds a condition that must hold as well.
			/// </summary>
			public void AddWhere(string where)
			{
				if (where != null && where.Length > 0)
				{
					conditions.Add(where);
				}
			}

			public static implicit operator SearchString(SearchObject search)
			{
				return search == null ? null : new SearchString(search);
			}

			/// <summary>
			/// " WHERE ..." (all conditions joined by AND), or "" when there are none.
			/// </summary>
			internal static string WhereSQL(SearchString where)
			{
				if (where == null)
				{
					return "";
				}
				ArrayList terms = new ArrayList();
				foreach (string condition in where.conditions)
				{
					terms.Add(condition);
				}
				if (where.search != null && where.search.Search.Count > 0)
				{
					terms.Add(where.search.WhereSQL());
				}
				if (terms.Count == 0)
				{
					return "";
				}
				if (terms.Count > 1)
				{
					for (int i = 0; i < where.conditions.Count; i++)
					{
						terms[i] = "(" + terms[i] + ")";
					}
				}
				return " WHERE " + String.Join(" AND ", (string[]) terms.ToArray(typeof(string)));
			}

			/// <summary>
			/// "SELECT [TOP n] columns FROM from [WHERE] [GROUP BY] [ORDER BY]
			/// [OFFSET o ROWS [FETCH NEXT n ROWS ONLY]]": a first page is a TOP,
			/// a later one an OFFSET (ordered by the search's order, else by nothing
			/// in particular).
			/// </summary>
			internal static string Select(SearchString where, string columns, string from)
			{
				SearchObject search = where == null ? null : where.search;
				int offset = search == null ? 0 : search.Offset;
				int limit = search == null ? 0 : search.Limit;

				StringBuilder sql = new StringBuilder("SELECT ");
				if (offset <= 0 && limit > 0)
				{
					sql.Append("TOP ").Append(limit).Append(" ");
				}
				sql.Append(columns).Append(" FROM ").Append(from).Append(WhereSQL(where));
				if (search == null)
				{
					return sql.ToString();
				}

				string groupBy = search.GroupBySQL();
				if (groupBy.Length > 0)
				{
					sql.Append(" GROUP BY ").Append(groupBy);
				}
				string orderBy = search.OrderBySQL();
				if (orderBy.Length > 0)
				{
					sql.Append(" ORDER BY ").Append(orderBy);
				}
				if (offset > 0)
				{
					if (orderBy.Length == 0)
					{
						sql.Append(" ORDER BY (SELECT NULL)");
					}
					sql.Append(" OFFSET ").Append(offset).Append(" ROWS");
					if (limit > 0)
					{
						sql.Append(" FETCH NEXT ").Append(limit).Append(" ROWS ONLY");
					}
				}
				return sql.ToString();
			}
		}

		/// <summary>
		/// One statement of a batch. Selects read their own result set.
		/// </summary>
		public abstract class SQLStatement
		{
			/// <summary>
			/// The statement's T-SQL.
			/// </summary>
			public abstract string SQL { get; }

			internal virtual bool ReturnsRows
			{
				get { return false; }
			}

			internal virtual void ReadResult(IDataReader reader)
			{
			}
		}

		/// <summary>
		/// A select whose rows come back as Hashtables (result). Columns are
		/// names or DBVar expressions; none means all.
		/// </summary>
		public class HashSelect : SQLStatement
		{
			private string table;
			private object[] columns;
			private SearchString where;
			public Hashtable[] result;

			public HashSelect(string table, object[] columns, SearchString where)
			{
				this.table = table;
				this.columns = columns;
				this.where = where;
			}

			/// <summary>
			/// The columns, the last argument being the SearchString.
			/// </summary>
			public HashSelect(string table, params object[] columnsAndWhere)
			{
				this.table = table;
				int count = columnsAndWhere.Length;
				if (count > 0 && columnsAndWhere[count - 1] is SearchString)
				{
					where = (SearchString) columnsAndWhere[count - 1];
					count--;
				}
				columns = new object[count];
				Array.Copy(columnsAndWhere, columns, count);
			}

			public override string SQL
			{
				get
				{
					string list = "*";
					if (columns.Length > 0)
					{
						string[] names = new string[columns.Length];
						for (int i = 0; i < columns.Length; i++)
						{
							names[i] = columns[i].ToString();
						}
						list = String.Join(", ", names);
					}
					return SearchString.Select(where, list, table);
				}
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
					rows.Add(ReadRow(reader));
				}
				result = (Hashtable[]) rows.ToArray(typeof(Hashtable));
			}
		}

		/// <summary>
		/// Deletes the matching rows of a table.
		/// </summary>
		public class Delete : SQLStatement
		{
			private string table;
			private SearchString where;

			public Delete(string table, SearchString where)
			{
				this.table = table;
				this.where = where;
			}

			public override string SQL
			{
				get { return "DELETE FROM " + table + SearchString.WhereSQL(where); }
			}
		}

		/// <summary>
		/// Inserts one row (column name to value) into a table; queued by Data.insertQ.
		/// </summary>
		public class Insert : SQLStatement
		{
			private string table;
			private Hashtable values;

			public Insert(string table, Hashtable values)
			{
				this.table = table;
				this.values = values;
			}

			public override string SQL
			{
				get { return InsertSQL(table, values); }
			}
		}

		/// <summary>
		/// Sets columns (name to value) of the matching rows of a table; queued by Data.set.
		/// </summary>
		public class Update : SQLStatement
		{
			private string table;
			private Hashtable values;
			private SearchString where;

			public Update(string table, Hashtable values, SearchString where)
			{
				this.table = table;
				this.values = values;
				this.where = where;
			}

			public override string SQL
			{
				get
				{
					string[] sets = new string[values.Count];
					int i = 0;
					foreach (DictionaryEntry entry in values)
					{
						sets[i++] = entry.Key + " = " + Literal(entry.Value);
					}
					return "UPDATE " + table + " SET " + String.Join(", ", sets) + SearchString.WhereSQL(where);
				}
			}
		}

		#endregion
	}
}
