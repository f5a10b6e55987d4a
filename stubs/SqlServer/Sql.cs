// Stand-in for SQL Server (service MSSQLSERVER): the T-SQL that the tree sends, statement by statement (a batch
// split at its semicolons). Only the tree's forms: USE; the system procedures sp_addlogin, sp_grantlogin,
// sp_denylogin, sp_revokelogin, sp_droplogin, sp_password, sp_grantdbaccess, sp_revokedbaccess, sp_dbremove and
// msdb's sp_add_job, sp_add_jobstep, sp_add_jobschedule, sp_add_jobserver, sp_start_job (the job's T-SQL steps run
// at once, as the agent would); GRANT ALL TO and DENY ALL TO; CREATE DATABASE [ON (... FILENAME = '...')] and DROP
// DATABASE; BACKUP DATABASE ... TO DISK and RESTORE DATABASE ... FROM DISK (the backup file holds the database);
// KILL; SET NOCOUNT. Any other statement runs on the database's SQLite file, its T-SQL forms written as SQLite's
// (N'...', GETDATE(), SCOPE_IDENTITY(), the table hint (UPDLOCK), TOP and OFFSET ... FETCH, IDENTITY columns,
// (max) lengths, the dbo. schema, 0x binary literals; [names], views and the rest SQLite takes as they are).
// What SQL Server refuses is refused with its error number and message.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Mono.Data.Sqlite;

namespace Minonex.Stubs.SqlServer
{
	internal class Sql
	{
		private Session m_Session;
		private Tokens m_Answer;
		private bool m_Rpc;
		private Hashtable m_Parameters;

		public Sql(Session session, Tokens answer, bool rpc)
		{
			m_Session = session;
			m_Answer = answer;
			m_Rpc = rpc;
		}

		/// <summary>Runs a batch (or sp_executesql's statement with its parameters); the first error ends it.</summary>
		public SqlError Run(string text, Hashtable parameters)
		{
			m_Parameters = parameters ?? new Hashtable();
			try
			{
				ArrayList statements = Split(Lex(text));
				for (int i = 0; i < statements.Count; i++)
					Execute((Token[]) statements[i], text, i == statements.Count - 1);
				if (statements.Count == 0 && !m_Rpc)
					m_Answer.Done(Tokens.DONE, 0, 0, 0);
				End();
				return null;
			}
			catch (SqlError e)
			{
				Fail(e);
				return e;
			}
			catch (Exception e)
			{
				// (a file the statement names that this machine refuses, say)
				SqlError failed = new SqlError(50000, e.Message);
				Fail(failed);
				return failed;
			}
		}

		/// <summary>An RPC request that names its procedure: its parameters are the procedure's arguments by name.</summary>
		public void Exec(string proc, ArrayList names, ArrayList values)
		{
			try
			{
				ArrayList args = new ArrayList();
				for (int i = 0; i < names.Count; i++)
					args.Add(new object[] { ((string) names[i]).TrimStart('@'), values[i] });
				Procedure(proc, args);
				End();
			}
			catch (SqlError e)
			{
				Fail(e);
			}
		}

		private void End()
		{
			if (m_Rpc)
			{
				m_Answer.ReturnStatus(0);
				m_Answer.Done(Tokens.DONEPROC, 0, 0, 0);
			}
		}

		private void Fail(SqlError e)
		{
			for (SqlError each = e; each != null; each = each.Next)
				m_Answer.Message(each);
			m_Answer.Done(m_Rpc ? Tokens.DONEPROC : Tokens.DONE, Tokens.ERROR, 0, 0);
		}

		/// <summary>A statement's end: DONE in a batch (MORE before the last), DONEINPROC in a procedure.</summary>
		private void Done(bool last, int command, long count, bool counted)
		{
			ushort status = (ushort) (counted && !m_Session.NoCount ? Tokens.COUNT : 0);
			if (m_Rpc)
				m_Answer.Done(Tokens.DONEINPROC, (ushort) (status | Tokens.MORE), command, count);
			else
				m_Answer.Done(Tokens.DONE, (ushort) (status | (last ? 0 : Tokens.MORE)), command, count);
		}

		#region Statements

		private void Execute(Token[] t, string text, bool last)
		{
			switch (Word(t, 0))
			{
				case "USE":
					string was = m_Session.Database;
					m_Session.Use(Existing(Name(t, 1)));
					m_Answer.EnvChange(1, m_Session.Database, was);
					break;
				case "EXEC":
				case "EXECUTE":
					Exec(t);
					break;
				case "CREATE":
					if (Word(t, 1) != "DATABASE")
						goto default;
					CreateDatabase(t);
					break;
				case "DROP":
					if (Word(t, 1) != "DATABASE")
						goto default;
					Drop(Name(t, 2), false);
					break;
				case "GRANT":
				case "DENY":
					if (Word(t, 1) != "ALL" || Word(t, 2) != "TO")
						goto default;
					Grant(Word(t, 0), Name(t, 3));
					break;
				case "BACKUP":
				case "RESTORE":
					if (Word(t, 1) != "DATABASE" || Word(t, 3) != (Word(t, 0) == "BACKUP" ? "TO" : "FROM") || Word(t, 4) != "DISK")
						goto default;
					if (Word(t, 0) == "BACKUP")
						Backup(Text(Value(t, 2)), Text(Value(t, 6)));
					else
						Restore(Text(Value(t, 2)), Text(Value(t, 6)));
					break;
				case "KILL":
					Kill(t);
					break;
				case "SET":
					if (Word(t, 1) != "NOCOUNT")
						goto default;
					m_Session.NoCount = Word(t, 2) == "ON";
					break;
				default:
					Pass(t, text, last);
					return;
			}
			Done(last, 0, 0, false);
		}

		/// <summary>EXEC proc args: each a literal, a variable, NULL or a name, by position or as @name = value.</summary>
		private void Exec(Token[] t)
		{
			int i = 1;
			string proc = Name(t, i);
			while (i + 1 < t.Length && t[i + 1].Text == ".")
			{
				i += 2;
				if (i < t.Length && t[i].Text == ".")
					i--;
				else
					proc = Name(t, i);
			}
			ArrayList args = new ArrayList();
			for (i++; i < t.Length; i++)
			{
				string name = null;
				if (t[i].Kind == 'w' && t[i].Text.StartsWith("@") && i + 1 < t.Length && t[i + 1].Text == "=")
				{
					name = t[i].Text.Substring(1);
					i += 2;
				}
				args.Add(new object[] { name, Value(t, i) });
				i++;
				if (i < t.Length && t[i].Text != ",")
					throw Syntax(t[i].Text);
			}
			Procedure(proc, args);
		}

		private void Procedure(string proc, ArrayList args)
		{
			Catalog c = new Catalog(m_Session);
			switch (proc.ToLowerInvariant())
			{
				case "sp_addlogin":
					c.AddLogin(Arg(args, 0, "loginame"), Arg(args, 1, "passwd"));
					break;
				case "sp_grantlogin":
					c.WindowsLogin(Arg(args, 0, "loginame"), false);
					break;
				case "sp_denylogin":
					c.WindowsLogin(Arg(args, 0, "loginame"), true);
					break;
				case "sp_revokelogin":
					c.DropLogin(Arg(args, 0, "loginame"), true);
					break;
				case "sp_droplogin":
					c.DropLogin(Arg(args, 0, "loginame"), false);
					break;
				case "sp_password":
					c.Password(Arg(args, 2, "loginame"), Arg(args, 1, "new"));
					break;
				case "sp_grantdbaccess":
					c.GrantDbAccess(Arg(args, 0, "loginame"), Arg(args, 1, "name_in_db"));
					break;
				case "sp_revokedbaccess":
					c.RevokeDbAccess(Arg(args, 0, "name_in_db"));
					break;
				case "sp_dbremove":
					Drop(Arg(args, 0, "dbname"), true);
					break;
				case "sp_add_job":
				case "sp_add_jobstep":
				case "sp_add_jobschedule":
				case "sp_add_jobserver":
				case "sp_start_job":
					if (string.Compare(m_Session.Database, "msdb", true) != 0)
						goto default;
					new Jobs(m_Session).Run(proc.ToLowerInvariant(), args);
					break;
				default:
					throw new SqlError(2812, "Could not find stored procedure '" + proc + "'.");
			}
		}

		/// <summary>A procedure's argument by position, or by its parameter name; null when not given.</summary>
		public static string Arg(ArrayList args, int position, string name)
		{
			for (int i = 0; i < args.Count; i++)
			{
				object[] arg = (object[]) args[i];
				if (arg[0] == null ? i == position : string.Compare((string) arg[0], name, true) == 0)
					return Text(arg[1]);
			}
			return null;
		}

		/// <summary>CREATE DATABASE name [ON (NAME = ..., FILENAME = 'file' ...)]: the file where it names it, else in the store.</summary>
		private void CreateDatabase(Token[] t)
		{
			string name = Name(t, 2);
			if (Server.DatabaseName(name) != null)
				throw new SqlError(1801, "Database '" + name + "' already exists. Choose a different database name.");
			string file = Path.Combine(Server.Dir, name + ".mdf");
			for (int i = 3; i + 2 < t.Length; i++)
			{
				if (Word(t, 3) == "ON" && Word(t, i) == "FILENAME" && t[i + 1].Text == "=")
				{
					file = Text(Value(t, i + 2));
					break;
				}
			}
			string local = WindowsPath.Local(file);
			if (File.Exists(local))
				throw new SqlError(5170, "Cannot create file '" + file + "' because it already exists. Change the file path or the file name, and retry the operation.");
			if (!Directory.Exists(Path.GetDirectoryName(local)))
				throw new SqlError(5123, "CREATE FILE encountered operating system error 3(The system cannot find the path specified.) while attempting to open or create the physical file '" + file + "'.");
			SqliteConnection db = Server.Connect(local);
			Users(db);
			db.Close();
			Raw(Server.Master, "INSERT INTO sysdatabases (name, filename, crdate) VALUES (@n, @f, datetime('now', 'localtime'))", "@n", name, "@f", file);
		}

		/// <summary>DROP DATABASE or sp_dbremove: the database and its file, when no session is in it.</summary>
		private void Drop(string name, bool proc)
		{
			string found = Server.DatabaseName(name);
			if (found == null && proc)
				throw new SqlError(15010, "The database '" + name + "' does not exist. Supply a valid database name. To see available databases, use sys.databases.");
			if (found == null)
				throw new SqlError(3701, "Cannot drop the database '" + name + "', because it does not exist or you do not have permission.");
			if (found == "master" || found == "msdb")
				throw new SqlError(3708, "Cannot drop the database '" + found + "' because it is a system database.");
			if (Server.InUse(found).Count > 0)
				throw new SqlError(3702, "Cannot drop database \"" + found + "\" because it is currently in use.");
			string file = Server.File(found);
			Raw(Server.Master, "DELETE FROM sysdatabases WHERE name = @n", "@n", found);
			SqliteConnection.ClearAllPools();
			File.Delete(file);
			File.Delete(file + "-journal");
		}

		/// <summary>GRANT ALL TO user / DENY ALL TO user: the user's permissions in the current database.</summary>
		private void Grant(string verb, string user)
		{
			if (Raw(m_Session.Db, "UPDATE main.sysusers SET permission = @p WHERE name = @n", "@p", verb, "@n", user) == 0)
				throw new SqlError(15151, "Cannot find the user '" + user + "', because it does not exist or you do not have permission.");
		}

		private const string BACKUP = "MINONEX SQL SERVER BACKUP";

		/// <summary>BACKUP DATABASE name TO DISK = 'file' [WITH FORMAT, NAME = ...]: the file holds the database (a new media set).</summary>
		private void Backup(string name, string file)
		{
			string found = Server.DatabaseName(name);
			SqlError end = new SqlError(3013, "BACKUP DATABASE is terminating abnormally.");
			if (found == null)
				throw new SqlError(911, "Database '" + name + "' does not exist. Make sure that the name is entered correctly.", end);
			string local = WindowsPath.Local(file);
			if (!Directory.Exists(Path.GetDirectoryName(local)))
				throw new SqlError(3201, "Cannot open backup device '" + file + "'. Operating system error 3(The system cannot find the path specified.).", end);
			byte[] data = File.ReadAllBytes(Server.File(found));
			using (FileStream output = new FileStream(local, FileMode.Create))
			{
				byte[] header = Encoding.UTF8.GetBytes(BACKUP + "\n" + found + "\n" + Scalar(Server.Master, "SELECT filename FROM sysdatabases WHERE name = @n", "@n", found) + "\n");
				output.Write(header, 0, header.Length);
				output.Write(data, 0, data.Length);
			}
		}

		/// <summary>
		/// RESTORE DATABASE name FROM DISK = 'file': over the database of the backup's name when no session is in
		/// it, or a new one where the backup's file was.
		/// </summary>
		private void Restore(string name, string file)
		{
			SqlError end = new SqlError(3013, "RESTORE DATABASE is terminating abnormally.");
			string local = WindowsPath.Local(file);
			if (!File.Exists(local))
				throw new SqlError(3201, "Cannot open backup device '" + file + "'. Operating system error 2(The system cannot find the file specified.).", end);
			byte[] all = File.ReadAllBytes(local);
			string[] header = new string[3];
			int at = 0;
			for (int i = 0; i < 3; i++)
			{
				int nl = Array.IndexOf(all, (byte) '\n', at);
				if (nl < 0)
					throw new SqlError(3241, "The media family on device '" + file + "' is incorrectly formed. SQL Server cannot process this media family.", end);
				header[i] = Encoding.UTF8.GetString(all, at, nl - at);
				at = nl + 1;
			}
			if (header[0] != BACKUP)
				throw new SqlError(3241, "The media family on device '" + file + "' is incorrectly formed. SQL Server cannot process this media family.", end);
			string found = Server.DatabaseName(name);
			if (found != null && string.Compare(found, header[1], true) != 0)
				throw new SqlError(3154, "The backup set holds a backup of a database other than the existing '" + found + "' database.", end);
			if (found != null && Server.InUse(found).Count > 0)
				throw new SqlError(3101, "Exclusive access could not be obtained because the database is in use.", end);
			string target = found != null ? Server.File(found) : WindowsPath.Local(header[2]);
			if (!Directory.Exists(Path.GetDirectoryName(target)))
				throw new SqlError(5133, "Directory lookup for the file \"" + header[2] + "\" failed with the operating system error 3(The system cannot find the path specified.).", end);
			SqliteConnection.ClearAllPools();
			using (FileStream output = new FileStream(target, FileMode.Create))
				output.Write(all, at, all.Length - at);
			if (found == null)
				Raw(Server.Master, "INSERT INTO sysdatabases (name, filename, crdate) VALUES (@n, @f, datetime('now', 'localtime'))", "@n", name, "@f", header[2]);
		}

		/// <summary>KILL spid: ends another session.</summary>
		private void Kill(Token[] t)
		{
			int spid;
			if (t.Length != 2 || !int.TryParse(t[1].Text, out spid))
				throw Syntax(t.Length > 1 ? t[1].Text : "KILL");
			if (spid == m_Session.Spid)
				throw new SqlError(6104, "Cannot use KILL to kill your own process.");
			Session other = Server.Find(spid);
			if (other == null)
				throw new SqlError(6106, "Process ID " + spid + " is not an active process ID.");
			other.Close(true);
		}

		/// <summary>Any other statement: on the current database's SQLite file, written in SQLite's forms.</summary>
		private void Pass(Token[] t, string text, bool last)
		{
			string database;
			string sql = Rewrite(t, text, out database);
			// a table of another database (db.dbo.table): the statement runs on that database's file
			bool keep = true;
			SqliteConnection other = database == null || string.Compare(database, m_Session.Database, true) == 0 ? null : m_Session.Other(Existing(database), out keep);
			try
			{
				Pass(t, new SqliteCommand(sql, other != null ? other : m_Session.Db), last);
			}
			finally
			{
				if (other != null && other != Server.Master && !keep)
					other.Close();
			}
		}

		private void Pass(Token[] t, SqliteCommand cmd, bool last)
		{
			foreach (Token token in t)
			{
				if (token.Kind == 'w' && token.Text.StartsWith("@") && !token.Text.StartsWith("@@") && !cmd.Parameters.Contains(token.Text))
				{
					if (!m_Parameters.ContainsKey(token.Text))
						throw new SqlError(137, "Must declare the scalar variable \"" + token.Text + "\".");
					cmd.Parameters.Add(new SqliteParameter(token.Text, Bind(m_Parameters[token.Text])));
				}
			}
			try
			{
				using (SqliteDataReader reader = cmd.ExecuteReader())
				{
					if (reader.FieldCount == 0)
					{
						string verb = Word(t, 0);
						bool dml = verb == "INSERT" || verb == "UPDATE" || verb == "DELETE";
						Done(last, verb == "INSERT" ? 0xC3 : verb == "UPDATE" ? 0xC5 : verb == "DELETE" ? 0xC4 : 0, dml ? reader.RecordsAffected : 0, dml);
						return;
					}
					string[] names = new string[reader.FieldCount];
					string[] types = new string[reader.FieldCount];
					for (int i = 0; i < names.Length; i++)
					{
						names[i] = reader.GetName(i);
						types[i] = reader.GetDataTypeName(i);
					}
					ArrayList rows = new ArrayList();
					while (reader.Read())
					{
						object[] row = new object[names.Length];
						reader.GetValues(row);
						rows.Add(row);
					}
					m_Answer.Result(names, types, rows);
					Done(last, 0xC1, rows.Count, true);
				}
			}
			catch (SqliteException e)
			{
				throw Refusal(e);
			}
		}

		private static object Bind(object value)
		{
			if (value is DateTime)
				return ((DateTime) value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
			if (value is bool)
				return (bool) value ? 1 : 0;
			return value ?? DBNull.Value;
		}

		/// <summary>SQLite's refusal as SQL Server's error.</summary>
		private static SqlError Refusal(SqliteException e)
		{
			string m = e.Message.Substring(e.Message.LastIndexOf('\n') + 1);
			System.Text.RegularExpressions.Match found;
			if ((found = System.Text.RegularExpressions.Regex.Match(m, "no such table: (?:\\w+\\.)?(.*)")).Success)
				return new SqlError(208, "Invalid object name '" + found.Groups[1].Value + "'.");
			if ((found = System.Text.RegularExpressions.Regex.Match(m, "no such column: (.*)")).Success)
				return new SqlError(207, "Invalid column name '" + found.Groups[1].Value + "'.");
			if ((found = System.Text.RegularExpressions.Regex.Match(m, "(?:table|view) (.*) already exists")).Success)
				return new SqlError(2714, "There is already an object named '" + found.Groups[1].Value + "' in the database.");
			if ((found = System.Text.RegularExpressions.Regex.Match(m, "UNIQUE constraint failed: (\\w+)")).Success)
				return new SqlError(2627, "Violation of UNIQUE KEY constraint. Cannot insert duplicate key in object 'dbo." + found.Groups[1].Value + "'.");
			if ((found = System.Text.RegularExpressions.Regex.Match(m, "no such function: (.*)")).Success)
				return new SqlError(195, "'" + found.Groups[1].Value + "' is not a recognized built-in function name.");
			if ((found = System.Text.RegularExpressions.Regex.Match(m, "near \"(.*)\": syntax error")).Success)
				return Syntax(found.Groups[1].Value);
			return new SqlError(50000, m);
		}

		private static SqlError Syntax(string near)
		{
			return new SqlError(102, "Incorrect syntax near '" + near + "'.");
		}

		#endregion

		#region T-SQL written as SQLite's

		/// <summary>The statement in SQLite's forms (the text between the tokens kept as it is).</summary>
		private static string Rewrite(Token[] t, string text, out string database)
		{
			database = null;
			StringBuilder sql = new StringBuilder();
			string limit = null;
			bool[] dropped = new bool[t.Length];
			int at = t[0].Start;
			for (int i = 0; i < t.Length; i++)
			{
				sql.Append(text, at, t[i].Start - at);
				at = t[i].End;
				string w = Word(t, i);
				string with = null;
				int skip = 0;
				if (t[i].Kind == 's' && t[i].N)
					with = text.Substring(t[i].Start + 1, t[i].End - t[i].Start - 1);
				else if (t[i].Kind == 'n' && t[i].Text.StartsWith("0x"))
					with = "X'" + t[i].Text.Substring(2) + "'";
				else if ((w == "GETDATE" || w == "SCOPE_IDENTITY") && Is(t, i + 1, "(") && Is(t, i + 2, ")"))
				{
					with = w == "GETDATE" ? "datetime('now', 'localtime')" : "last_insert_rowid()";
					skip = 2;
				}
				else if (w == "@@IDENTITY")
					with = "last_insert_rowid()";
				else if (w == "LIMIT")
					with = "[" + t[i].Text + "]";	// a name in T-SQL (the resource manager's column), a word of SQLite's
				else if (Is(t, i, "(") && Word(t, i + 1) == "UPDLOCK" && Is(t, i + 2, ")"))
				{
					with = "";
					skip = 2;
				}
				else if (Is(t, i, "(") && Word(t, i + 1) == "MAX" && Is(t, i + 2, ")"))
				{
					with = "";
					skip = 2;
				}
				else if ((t[i].Kind == 'w' || t[i].Kind == 'q') && Is(t, i + 1, ".") && (Is(t, i + 2, ".") || Is(t, i + 3, "."))
					&& (Is(t, i + 2, ".") || t[i + 2].Text.ToUpperInvariant() == "DBO"))
				{
					// database.dbo.table, database..table: the table (the statement runs on that database)
					database = t[i].Text;
					with = "";
					skip = Is(t, i + 2, ".") ? 2 : 3;
				}
				else if (w == "DBO" && Is(t, i + 1, "."))
				{
					with = "";
					skip = 1;
				}
				else if (w == "TOP" && i + 1 < t.Length && t[i + 1].Kind == 'n')
				{
					limit = " LIMIT " + t[i + 1].Text;
					with = "";
					skip = 1;
				}
				else if (w == "OFFSET" && i + 2 < t.Length && Word(t, i + 2) == "ROWS")
				{
					with = "LIMIT " + (Word(t, i + 3) == "FETCH" ? t[i + 5].Text : "-1") + " OFFSET " + t[i + 1].Text;
					skip = Word(t, i + 3) == "FETCH" ? 7 : 2;
				}
				else if (w == "IDENTITY" && Is(t, i + 1, "("))
				{
					// int IDENTITY(1,1) [NOT NULL] PRIMARY KEY: SQLite's INTEGER PRIMARY KEY AUTOINCREMENT
					int type = sql.ToString().TrimEnd().LastIndexOf(t[i - 1].Text);
					sql.Remove(type, t[i - 1].Text.Length).Insert(type, "INTEGER");
					with = "PRIMARY KEY AUTOINCREMENT";
					while (!Is(t, i + skip, ")"))
						skip++;
					for (int j = i + skip + 1; j + 1 < t.Length && !Is(t, j, ","); j++)
					{
						if (Word(t, j) == "PRIMARY" && Word(t, j + 1) == "KEY")
							dropped[j] = dropped[j + 1] = true;
					}
				}
				else if (dropped[i])
				{
					with = "";
				}
				if (with == null)
				{
					sql.Append(text, t[i].Start, t[i].End - t[i].Start);
				}
				else
				{
					sql.Append(with);
					i += skip;
					at = t[i].End;
				}
			}
			if (limit != null)
				sql.Append(limit);
			return sql.ToString();
		}

		#endregion

		#region Tokens

		internal class Token
		{
			/// <summary>w word, q quoted name, s string, n number, p punctuation.</summary>
			public char Kind;
			public string Text;
			public int Start, End;
			public bool N;

			public Token(char kind, string text, int start, int end)
			{
				Kind = kind;
				Text = text;
				Start = start;
				End = end;
			}
		}

		/// <summary>The batch's tokens (comments left out).</summary>
		private static ArrayList Lex(string s)
		{
			ArrayList tokens = new ArrayList();
			int i = 0;
			while (i < s.Length)
			{
				char c = s[i];
				int start = i;
				if (char.IsWhiteSpace(c))
				{
					i++;
				}
				else if (c == '-' && i + 1 < s.Length && s[i + 1] == '-')
				{
					while (i < s.Length && s[i] != '\n')
						i++;
				}
				else if (c == '/' && i + 1 < s.Length && s[i + 1] == '*')
				{
					int end = s.IndexOf("*/", i + 2);
					i = end < 0 ? s.Length : end + 2;
				}
				else if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < s.Length && s[i + 1] == '\''))
				{
					bool n = c != '\'';
					i += n ? 2 : 1;
					StringBuilder value = new StringBuilder();
					while (true)
					{
						if (i >= s.Length)
							throw new SqlError(105, "Unclosed quotation mark after the character string '" + value + "'.");
						if (s[i] == '\'' && i + 1 < s.Length && s[i + 1] == '\'')
						{
							value.Append('\'');
							i += 2;
						}
						else if (s[i] == '\'')
						{
							i++;
							break;
						}
						else
						{
							value.Append(s[i++]);
						}
					}
					Token t = new Token('s', value.ToString(), start, i);
					t.N = n;
					tokens.Add(t);
				}
				else if (c == '[' || c == '"')
				{
					char close = c == '[' ? ']' : '"';
					StringBuilder name = new StringBuilder();
					i++;
					while (true)
					{
						if (i >= s.Length)
							throw new SqlError(105, "Unclosed quotation mark after the character string '" + name + "'.");
						if (s[i] == close && i + 1 < s.Length && s[i + 1] == close)
						{
							name.Append(close);
							i += 2;
						}
						else if (s[i] == close)
						{
							i++;
							break;
						}
						else
						{
							name.Append(s[i++]);
						}
					}
					tokens.Add(new Token('q', name.ToString(), start, i));
				}
				else if (char.IsDigit(c))
				{
					while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '.'))
						i++;
					tokens.Add(new Token('n', s.Substring(start, i - start), start, i));
				}
				else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
				{
					while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '@' || s[i] == '#' || s[i] == '$'))
						i++;
					tokens.Add(new Token('w', s.Substring(start, i - start), start, i));
				}
				else
				{
					i++;
					if (i < s.Length && "<>!".IndexOf(c) >= 0 && "=<>".IndexOf(s[i]) >= 0)
						i++;
					tokens.Add(new Token('p', s.Substring(start, i - start), start, i));
				}
			}
			return tokens;
		}

		/// <summary>The statements: the tokens between semicolons.</summary>
		private static ArrayList Split(ArrayList tokens)
		{
			ArrayList statements = new ArrayList();
			ArrayList current = new ArrayList();
			foreach (Token t in tokens)
			{
				if (t.Kind == 'p' && t.Text == ";")
				{
					if (current.Count > 0)
						statements.Add(current.ToArray(typeof(Token)));
					current = new ArrayList();
				}
				else
				{
					current.Add(t);
				}
			}
			if (current.Count > 0)
				statements.Add(current.ToArray(typeof(Token)));
			return statements;
		}

		/// <summary>The token as an upper-case keyword, or "" when it is none.</summary>
		private static string Word(Token[] t, int i)
		{
			return i < t.Length && t[i].Kind == 'w' ? t[i].Text.ToUpperInvariant() : "";
		}

		private static bool Is(Token[] t, int i, string punctuation)
		{
			return i < t.Length && t[i].Kind == 'p' && t[i].Text == punctuation;
		}

		/// <summary>A name (bare or quoted) that the statement needs at that place.</summary>
		private static string Name(Token[] t, int i)
		{
			if (i >= t.Length)
				throw Syntax(t[t.Length - 1].Text);
			if (t[i].Kind != 'w' && t[i].Kind != 'q')
				throw Syntax(t[i].Text);
			return t[i].Text;
		}

		/// <summary>A value: a string or number, NULL, a variable's value, or a name taken as a string.</summary>
		private object Value(Token[] t, int i)
		{
			if (i >= t.Length)
				throw Syntax(t[t.Length - 1].Text);
			Token v = t[i];
			if (v.Kind == 's' || v.Kind == 'q')
				return v.Text;
			if (v.Kind == 'n')
				return v.Text.IndexOf('.') >= 0 ? (object) double.Parse(v.Text, CultureInfo.InvariantCulture) : long.Parse(v.Text);
			if (v.Kind == 'w' && v.Text.ToUpperInvariant() == "NULL")
				return null;
			if (v.Kind == 'w' && v.Text.StartsWith("@"))
			{
				if (!m_Parameters.ContainsKey(v.Text))
					throw new SqlError(137, "Must declare the scalar variable \"" + v.Text + "\".");
				return m_Parameters[v.Text];
			}
			if (v.Kind == 'w')
				return v.Text;
			throw Syntax(v.Text);
		}

		public static string Text(object value)
		{
			return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private static string Existing(string name)
		{
			string found = Server.DatabaseName(name);
			if (found == null)
				throw new SqlError(911, "Database '" + name + "' does not exist. Make sure that the name is entered correctly.");
			return found;
		}

		#endregion

		#region SQLite

		/// <summary>Runs a statement of the stand-in's own on a SQLite connection; its count of changed rows.</summary>
		public static int Raw(SqliteConnection conn, string sql, params object[] parameters)
		{
			using (SqliteCommand cmd = Command(conn, sql, parameters))
				return cmd.ExecuteNonQuery();
		}

		public static object Scalar(SqliteConnection conn, string sql, params object[] parameters)
		{
			using (SqliteCommand cmd = Command(conn, sql, parameters))
			{
				object value = cmd.ExecuteScalar();
				return value is DBNull ? null : value;
			}
		}

		private static SqliteCommand Command(SqliteConnection conn, string sql, object[] parameters)
		{
			SqliteCommand cmd = new SqliteCommand(sql, conn);
			for (int i = 0; i < parameters.Length; i += 2)
				cmd.Parameters.Add(new SqliteParameter((string) parameters[i], parameters[i + 1] ?? DBNull.Value));
			return cmd;
		}

		/// <summary>A database's users with their grants (sysusers), made with the database.</summary>
		public static void Users(SqliteConnection db)
		{
			Raw(db, "CREATE TABLE IF NOT EXISTS sysusers (uid INTEGER PRIMARY KEY, name TEXT NOT NULL UNIQUE COLLATE NOCASE, "
				+ "loginname TEXT COLLATE NOCASE, permission TEXT)");
		}

		/// <summary>How a password is kept: its SHA-1 hash (hex), never the password.</summary>
		public static string Hash(string password)
		{
			byte[] hash = SHA1.Create().ComputeHash(Encoding.Unicode.GetBytes(password ?? ""));
			return "0x" + BitConverter.ToString(hash).Replace("-", "");
		}

		#endregion
	}
}
