// Stand-in for SQL Server (service MSSQLSERVER): one client connection, as Mono's SqlClient drives it: PRELOGIN
// (answered without encryption), LOGIN7 with the trusted sign-in (an SSPI token, taken as the machine's
// administrator, a sysadmin), SQL batches, RPC requests (sp_executesql with its parameters), transaction manager
// requests, attention and the pool's connection reset. Its current database is a SQLite connection.
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Mono.Data.Sqlite;

namespace Minonex.Stubs.SqlServer
{
	internal class Session
	{
		public int Spid;
		public string Database = "master";
		public string Login = Environment.MachineName + "\\Administrator";
		private string m_LoginDatabase = "master";
		private Socket m_Socket;
		private TdsStream m_Tds;
		/// <summary>The current database's connection (master's is the server's own).</summary>
		public SqliteConnection Db;
		public bool NoCount;
		private long m_Transaction;
		/// <summary>The other databases that the open transaction's statements named (db.dbo.table), in it too.</summary>
		private Hashtable m_Others = new Hashtable();
		private static long s_Transactions;
		private bool m_Closed;

		public Session(Socket socket, int spid)
		{
			m_Socket = socket;
			Spid = spid;
			if (socket != null)
				m_Tds = new TdsStream(new NetworkStream(socket, true));
		}

		/// <summary>Serves the client until it goes or is killed.</summary>
		public void Run()
		{
			try
			{
				byte type, status;
				byte[] data;
				while ((data = m_Tds.Read(out type, out status)) != null)
				{
					if (type == TdsStream.PRELOGIN)
					{
						m_Tds.Write(TdsStream.ANSWER, Prelogin);
						continue;
					}
					Tokens answer = new Tokens();
					lock (Server.Gate)
					{
						if (m_Closed || !Server.Running)
							break;
						try
						{
							if ((status & 0x18) != 0)
								Reset(answer, (status & 0x10) == 0);
							Serve(type, data, answer);
						}
						catch (SqlError e)
						{
							answer.Message(e);
							answer.Done(Tokens.DONE, Tokens.ERROR, 0, 0);
						}
					}
					if (!answer.Empty)
						m_Tds.Write(TdsStream.ANSWER, answer.ToArray());
				}
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			catch (SocketException)
			{
			}
			finally
			{
				Close();
			}
		}

		private void Serve(byte type, byte[] data, Tokens answer)
		{
			switch (type)
			{
				case TdsStream.LOGIN7:
					SignIn(data, answer);
					break;
				case TdsStream.BATCH:
					int headers = BitConverter.ToInt32(data, 0);
					new Sql(this, answer, false).Run(Encoding.Unicode.GetString(data, headers, data.Length - headers), null);
					break;
				case TdsStream.RPC:
					Rpc(data, answer);
					break;
				case TdsStream.TRANSACTION:
					Transaction(data, answer);
					break;
				case TdsStream.ATTENTION:
					answer.Done(Tokens.DONE, Tokens.ATTN, 0, 0);
					break;
				default:
					throw new IOException("unknown message type " + type);
			}
		}

		/// <summary>The answer to PRELOGIN: the version, no encryption (NOT_SUP), no instance, no MARS.</summary>
		private static readonly byte[] Prelogin = new byte[] {
			0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF,
			11, 0, 0x0C, 0x38, 0, 0, 2, 0, 0 };

		/// <summary>
		/// LOGIN7: only the trusted sign-in (SSPI) is taken, as the machine's administrator; its initial catalog
		/// must be there. While the service is stopped no sign-in is taken.
		/// </summary>
		private void SignIn(byte[] data, Tokens answer)
		{
			int requested = BitConverter.ToInt32(data, 8);
			bool integrated = (data[25] & 0x80) != 0 && BitConverter.ToUInt16(data, 80) > 0;
			string database = Field(data, 68);
			string app = Field(data, 48);
			string host = Field(data, 36);
			if (database == "")
				database = "master";
			if (!integrated)
			{
				answer.Message(new SqlError(18456, 14, "Login failed for user '" + Field(data, 40) + "'."));
				answer.Done(Tokens.DONE, Tokens.ERROR, 0, 0);
				return;
			}
			string name = Server.DatabaseName(database);
			if (name == null)
			{
				answer.Message(new SqlError(4060, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed."));
				answer.Message(new SqlError(18456, 14, "Login failed for user '" + Login + "'."));
				answer.Done(Tokens.DONE, Tokens.ERROR, 0, 0);
				return;
			}
			m_LoginDatabase = name;
			Server.SignedIn(this, host, app);
			Use(name);
			answer.EnvChange(1, name, "master");
			answer.EnvChange(7, Tokens.Collation, new byte[0]);
			answer.LoginAck();
			int size = Math.Max(512, Math.Min(32767, requested));
			answer.EnvChange(4, size.ToString(), "4096");
			answer.Done(Tokens.DONE, 0, 0, 0);
			m_Tds.PacketSize = size;
		}

		private static string Field(byte[] data, int at)
		{
			int offset = BitConverter.ToUInt16(data, at);
			int length = BitConverter.ToUInt16(data, at + 2);
			return Encoding.Unicode.GetString(data, offset, length * 2);
		}

		/// <summary>Makes the database (by its catalog name) the current one.</summary>
		public void Use(string name)
		{
			if (Db != null && Db != Server.Master)
				Db.Close();
			Db = Server.Open(name);
			Database = name;
			Server.Moved(this);
		}

		/// <summary>The pool's reset of a connection taken again: its login's database, no transaction.</summary>
		private void Reset(Tokens answer, bool transaction)
		{
			if (transaction && m_Transaction != 0)
				End("ROLLBACK");
			if (transaction)
				m_Transaction = 0;
			if (Database != m_LoginDatabase && Server.DatabaseName(m_LoginDatabase) != null)
				Use(m_LoginDatabase);
			NoCount = false;
			answer.EnvChange(18, new byte[0], new byte[0]);
		}

		/// <summary>A request to run a procedure: sp_executesql (ProcID 10) or a procedure by name, with its parameters.</summary>
		private void Rpc(byte[] data, Tokens answer)
		{
			Reader r = new Reader(data, BitConverter.ToInt32(data, 0));
			string proc;
			int length = r.UShort();
			if (length == 0xFFFF)
			{
				int id = r.UShort();
				proc = id == 10 ? "sp_executesql" : "#" + id;
			}
			else
			{
				proc = r.Text(length);
			}
			r.UShort();
			ArrayList names = new ArrayList();
			ArrayList values = new ArrayList();
			while (r.More && r.Peek != 0x80 && r.Peek != 0xFF)
			{
				string name = r.Text(r.Byte());
				r.Byte();
				names.Add(name);
				values.Add(r.Value());
			}
			Sql sql = new Sql(this, answer, true);
			if (proc == "sp_executesql")
			{
				Hashtable parameters = new Hashtable(StringComparer.OrdinalIgnoreCase);
				for (int i = 2; i < names.Count; i++)
					parameters[names[i]] = values[i];
				sql.Run(Convert.ToString(values[0]), parameters);
			}
			else
			{
				sql.Exec(proc, names, values);
			}
		}

		/// <summary>
		/// A connection to another database for a statement that names it: the transaction's while one is open (its
		/// own, closed at the transaction's end), else a new one that the caller closes.
		/// </summary>
		public SqliteConnection Other(string name, out bool keep)
		{
			keep = m_Transaction != 0;
			SqliteConnection conn = (SqliteConnection) m_Others[name];
			if (conn == null)
			{
				conn = Server.Open(name);
				if (keep && conn != Server.Master)
				{
					Sql.Raw(conn, "BEGIN");
					m_Others[name] = conn;
				}
			}
			return conn;
		}

		/// <summary>Commits or rolls back the transaction on the current database and the others it named.</summary>
		private void End(string verb)
		{
			Sql.Raw(Db, verb);
			foreach (SqliteConnection conn in m_Others.Values)
			{
				Sql.Raw(conn, verb);
				conn.Close();
			}
			m_Others.Clear();
		}

		/// <summary>Transaction manager requests: begin, commit, roll back (a SQLite transaction of the current database).</summary>
		private void Transaction(byte[] data, Tokens answer)
		{
			int at = BitConverter.ToInt32(data, 0);
			int request = BitConverter.ToUInt16(data, at);
			byte[] none = new byte[0];
			if (request == 5 && m_Transaction == 0)
			{
				Sql.Raw(Db, "BEGIN");
				m_Transaction = ++s_Transactions;
				answer.EnvChange(8, BitConverter.GetBytes(m_Transaction), none);
			}
			else if ((request == 7 || request == 8) && m_Transaction != 0)
			{
				End(request == 7 ? "COMMIT" : "ROLLBACK");
				answer.EnvChange(request == 7 ? 9 : 10, none, BitConverter.GetBytes(m_Transaction));
				m_Transaction = 0;
			}
			else
			{
				answer.Message(new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION."));
				answer.Done(Tokens.DONE, Tokens.ERROR, 0, 0);
				return;
			}
			answer.Done(Tokens.DONE, 0, 0, 0);
		}

		public void Close()
		{
			Close(false);
		}

		/// <summary>
		/// Ends the session (the client gone, or KILL): it leaves the catalog and its connection is closed; KILL resets
		/// it, so that the client's pool finds the connection broken before it takes it again.
		/// </summary>
		public void Close(bool kill)
		{
			lock (Server.Gate)
			{
				m_Closed = true;
				if (Db != null && Db != Server.Master)
					Db.Close();
				Db = null;
				foreach (SqliteConnection conn in m_Others.Values)
					conn.Close();
				m_Others.Clear();
				Server.Left(this);
			}
			if (m_Socket != null)
			{
				try
				{
					if (kill)
						m_Socket.LingerState = new LingerOption(true, 0);
					else
						m_Socket.Shutdown(SocketShutdown.Both);
				}
				catch (Exception)
				{
				}
				m_Socket.Close();
			}
		}

		/// <summary>Reads a request's fields: little-endian numbers, UTF-16 text, parameter values by their TYPE_INFO.</summary>
		private class Reader
		{
			private byte[] m_Data;
			private int m_At;

			public Reader(byte[] data, int at)
			{
				m_Data = data;
				m_At = at;
			}

			public bool More
			{
				get { return m_At < m_Data.Length; }
			}

			public int Peek
			{
				get { return m_Data[m_At]; }
			}

			public int Byte()
			{
				return m_Data[m_At++];
			}

			public int UShort()
			{
				m_At += 2;
				return BitConverter.ToUInt16(m_Data, m_At - 2);
			}

			public byte[] Bytes(int n)
			{
				byte[] b = new byte[n];
				Array.Copy(m_Data, m_At, b, 0, n);
				m_At += n;
				return b;
			}

			public string Text(int chars)
			{
				return Encoding.Unicode.GetString(Bytes(chars * 2));
			}

			/// <summary>A parameter's value: its TYPE_INFO, then the value (null for NULL).</summary>
			public object Value()
			{
				int type = Byte();
				switch (type)
				{
					case 0x26:
					case 0x68:
					case 0x6D:
					case 0x6F:
					{
						Byte();
						int n = Byte();
						if (n == 0)
							return null;
						byte[] b = Bytes(n);
						if (type == 0x26)
							return n == 1 ? b[0] : n == 2 ? BitConverter.ToInt16(b, 0) : n == 4 ? BitConverter.ToInt32(b, 0) : BitConverter.ToInt64(b, 0);
						if (type == 0x68)
							return b[0] != 0;
						if (type == 0x6D)
							return n == 4 ? (double) BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
						if (n == 4)
							return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2));
						return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(BitConverter.ToInt32(b, 4) / 0.3);
					}
					case 0xE7:
					case 0xA7:
					case 0xA5:
					{
						int max = UShort();
						if (type != 0xA5)
							Bytes(5);
						byte[] b = max == 0xFFFF ? Plp() : Short();
						if (b == null)
							return null;
						if (type == 0xA5)
							return b;
						return type == 0xE7 ? Encoding.Unicode.GetString(b) : Encoding.Default.GetString(b);
					}
					default:
						throw new SqlError(8016, "The incoming tabular data stream (TDS) remote procedure call (RPC) protocol stream is incorrect. Parameter type 0x"
							+ type.ToString("X2") + " is not taken here.");
				}
			}

			private byte[] Short()
			{
				int n = UShort();
				return n == 0xFFFF ? null : Bytes(n);
			}

			/// <summary>A partly length-prefixed value: its total length, then chunks up to an empty one.</summary>
			private byte[] Plp()
			{
				long total = BitConverter.ToInt64(Bytes(8), 0);
				if (total == -1)
					return null;
				MemoryStream value = new MemoryStream();
				int chunk;
				while ((chunk = BitConverter.ToInt32(Bytes(4), 0)) != 0)
					value.Write(Bytes(chunk), 0, chunk);
				return value.ToArray();
			}
		}
	}
}
