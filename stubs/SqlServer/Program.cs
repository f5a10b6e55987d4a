// Stand-in for SQL Server (the machine's default instance, service MSSQLSERVER), which these machines lack: a
// program of its own listening where Mono's SqlClient sends Data Source=(local) and localhost, 127.0.0.1:1433
// (a fixed port: the client cannot be pointed elsewhere without changing the code's connection strings). It takes
// the trusted sign-in as the machine's administrator and runs the T-SQL that the tree sends (Sql.cs). Each
// database is a SQLite file (Mono.Data.Sqlite): master and msdb in the stand-ins' store (MINONEX_HOST_STORE,
// folder sqlserver), another where its CREATE DATABASE names its file, else beside them. master holds the
// catalog as the code reads it (sysdatabases, sysprocesses, syslogins), each database its users and their
// grants (sysusers), msdb the jobs (sysjobs, sysjobsteps, sysjobschedules, sysjobservers). While the service
// control stand-in (stubs/ServiceProcess) has MSSQLSERVER stopped, no request is served.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Threading;
using Mono.Data.Sqlite;

namespace Minonex.Stubs.SqlServer
{
	internal class Server
	{
		public const int PORT = 1433;
		/// <summary>One request at a time is served, as the catalog and the files are shared.</summary>
		public static readonly object Gate = new object();
		public static string Dir;
		public static SqliteConnection Master;
		private static Hashtable s_Sessions = new Hashtable();
		private static int s_NextSpid = 51;

		public static int Main(string[] args)
		{
			// the port is taken while another server listens on it (Mono's ReuseAddress, which lets connections of an
			// earlier run wait out their close, would let a second listener share it)
			TcpListener listener = new TcpListener(IPAddress.Loopback, PORT);
			listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			try
			{
				if (Listened())
					throw new SocketException((int) SocketError.AddressAlreadyInUse);
				listener.Start();
			}
			catch (SocketException e)
			{
				Console.Error.WriteLine("SQL Server stand-in: port " + PORT + " of 127.0.0.1 is taken (" + e.Message
					+ "): another SQL Server runs here (scripts/start.sh's or the tests'); stop it first.");
				return 1;
			}
			Dir = Path.Combine(HostStore.Dir, "sqlserver");
			Directory.CreateDirectory(Dir);
			Master = Connect(Path.Combine(Dir, "master.mdf"));
			Sql.Raw(Master, "CREATE TABLE IF NOT EXISTS sysdatabases (dbid INTEGER PRIMARY KEY, name TEXT NOT NULL UNIQUE COLLATE NOCASE, "
				+ "filename TEXT NOT NULL, crdate TEXT)");
			Sql.Raw(Master, "CREATE TABLE IF NOT EXISTS syslogins (name TEXT PRIMARY KEY COLLATE NOCASE, password TEXT, isntname INTEGER NOT NULL, "
				+ "denylogin INTEGER NOT NULL, hasaccess INTEGER NOT NULL, createdate TEXT)");
			Sql.Raw(Master, "CREATE TABLE IF NOT EXISTS sysprocesses (spid INTEGER PRIMARY KEY, dbid INTEGER, loginame TEXT, hostname TEXT, "
				+ "program_name TEXT, login_time TEXT)");
			Sql.Raw(Master, "DELETE FROM sysprocesses");
			Sql.Users(Master);
			Sql.Raw(Master, "INSERT OR IGNORE INTO sysdatabases VALUES (1, 'master', @f, datetime('now', 'localtime'))", "@f", Path.Combine(Dir, "master.mdf"));
			Sql.Raw(Master, "INSERT OR IGNORE INTO sysdatabases VALUES (4, 'msdb', @f, datetime('now', 'localtime'))", "@f", Path.Combine(Dir, "msdb.mdf"));
			SqliteConnection msdb = Connect(Path.Combine(Dir, "msdb.mdf"));
			Sql.Users(msdb);
			Sql.Raw(msdb, "CREATE TABLE IF NOT EXISTS sysjobs (job_id INTEGER PRIMARY KEY, name TEXT NOT NULL UNIQUE COLLATE NOCASE, enabled INTEGER, "
				+ "description TEXT, delete_level INTEGER, last_run_outcome INTEGER, last_run_message TEXT)");
			Sql.Raw(msdb, "CREATE TABLE IF NOT EXISTS sysjobsteps (job_id INTEGER, step_id INTEGER, step_name TEXT, subsystem TEXT, command TEXT, "
				+ "database_name TEXT, retry_attempts INTEGER)");
			Sql.Raw(msdb, "CREATE TABLE IF NOT EXISTS sysjobschedules (job_id INTEGER, name TEXT, freq_type INTEGER, freq_interval INTEGER, "
				+ "freq_subday_type INTEGER, freq_subday_interval INTEGER)");
			Sql.Raw(msdb, "CREATE TABLE IF NOT EXISTS sysjobservers (job_id INTEGER, server_name TEXT)");
			msdb.Close();

			Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + PORT + " (databases in " + Dir + ")");
			while (true)
			{
				Socket socket = listener.AcceptSocket();
				Session session;
				lock (Gate)
				{
					session = new Session(socket, s_NextSpid++);
				}
				Thread thread = new Thread(session.Run);
				thread.IsBackground = true;
				thread.Start();
			}
		}

		/// <summary>Whether a server answers on the port.</summary>
		private static bool Listened()
		{
			using (TcpClient probe = new TcpClient())
			{
				try
				{
					return probe.ConnectAsync(IPAddress.Loopback, PORT).Wait(2000);
				}
				catch (AggregateException)
				{
					return false;
				}
			}
		}

		/// <summary>Whether the service control manager (its stand-in) has MSSQLSERVER running.</summary>
		public static bool Running
		{
			get
			{
				try
				{
					return new ServiceController("MSSQLSERVER").Status == ServiceControllerStatus.Running;
				}
				catch (InvalidOperationException)
				{
					return false;
				}
			}
		}

		public static SqliteConnection Connect(string file)
		{
			SqliteConnection conn = new SqliteConnection("Data Source=" + file + ";Version=3");
			conn.Open();
			Sql.Raw(conn, "PRAGMA busy_timeout = 5000");
			return conn;
		}

		/// <summary>The database's name as the catalog has it (names match without case), or null when there is none.</summary>
		public static string DatabaseName(string name)
		{
			return (string) Sql.Scalar(Master, "SELECT name FROM sysdatabases WHERE name = @n", "@n", name);
		}

		/// <summary>The database's file on this machine (its Windows path mapped, see WindowsPath).</summary>
		public static string File(string name)
		{
			return WindowsPath.Local((string) Sql.Scalar(Master, "SELECT filename FROM sysdatabases WHERE name = @n", "@n", name));
		}

		/// <summary>A connection to the database, with master attached so that its catalog is read from any database.</summary>
		public static SqliteConnection Open(string name)
		{
			if (string.Compare(name, "master", true) == 0)
				return Master;
			SqliteConnection conn = Connect(File(name));
			Sql.Raw(conn, "ATTACH DATABASE @f AS master", "@f", Path.Combine(Dir, "master.mdf"));
			return conn;
		}

		/// <summary>The sessions whose current database it is.</summary>
		public static ArrayList InUse(string name)
		{
			ArrayList users = new ArrayList();
			foreach (Session s in s_Sessions.Values)
			{
				if (string.Compare(s.Database, name, true) == 0)
					users.Add(s);
			}
			return users;
		}

		public static Session Find(int spid)
		{
			return (Session) s_Sessions[spid];
		}

		public static void SignedIn(Session s, string host, string app)
		{
			s_Sessions[s.Spid] = s;
			Sql.Raw(Master, "INSERT INTO sysprocesses VALUES (@s, 1, @l, @h, @p, datetime('now', 'localtime'))", "@s", s.Spid, "@l", s.Login, "@h", host, "@p", app);
		}

		public static void Moved(Session s)
		{
			Sql.Raw(Master, "UPDATE sysprocesses SET dbid = (SELECT dbid FROM sysdatabases WHERE name = @d) WHERE spid = @s", "@d", s.Database, "@s", s.Spid);
		}

		public static void Left(Session s)
		{
			if (s_Sessions[s.Spid] == s)
			{
				s_Sessions.Remove(s.Spid);
				Sql.Raw(Master, "DELETE FROM sysprocesses WHERE spid = @s", "@s", s.Spid);
			}
		}
	}
}
