using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;

namespace Minonex.Tests
{
	// Starts the SQL Server stand-in (stubs/SqlServer) as README's start runs it, over the tests' store, for tests that
	// run without the web host (whose start.sh starts its own). Its port is fixed (127.0.0.1:1433, where SqlClient sends
	// "(local)"), so it must be free: the fixture fails with the stand-in's message when another one holds it.
	public class SqlServerFixture : IDisposable
	{
		private Process m_Process;

		public SqlServerFixture()
		{
			// The path is quoted so that a root containing spaces stays one argument to mono.
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(ProgramTests.Root, "stubs/SqlServer/bin/Debug/net48/SqlServer.exe") + "\"");
			EngineFixture.AsStarted(info);
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			m_Process = Process.Start(info);
			// The first line on standard output is the ready signal. ReadLine blocks until it
			// comes, or returns null once the process closes the stream, so an early exit still
			// ends here.
			string line = m_Process.StandardOutput.ReadLine();
			if (line == null || line.IndexOf("listening") < 0)
				throw new Exception("the SQL Server stand-in did not start: " + m_Process.StandardError.ReadToEnd());
		}

		/// <summary>
		/// The first column of the first row of a query on the machine's SQL Server, as its administrator sees it
		/// (a trusted connection of its own, not pooled); null for none or NULL.
		/// </summary>
		public static object Scalar(string database, string sql, params object[] namesAndValues)
		{
			// Pooling is off, so disposing really closes the connection and no session stays open
			// after the call.
			using (SqlConnection conn = new SqlConnection("Data Source=(local);Trusted_Connection=Yes;Pooling=false;Initial Catalog=" + database))
			{
				conn.Open();
				SqlCommand cmd = new SqlCommand(sql, conn);
				// namesAndValues alternate name and value, as in ("@n", 5, "@s", "x"). An odd
				// count throws on the last name.
				for (int i = 0; i < namesAndValues.Length; i += 2)
					cmd.Parameters.AddWithValue((string) namesAndValues[i], namesAndValues[i + 1]);
				object value = cmd.ExecuteScalar();
				// DBNull becomes null, so callers see no row and a NULL value alike.
				return value is DBNull ? null : value;
			}
		}

		public void Dispose()
		{
			// The process is killed only while it still runs. WaitForExit then waits for it to
			// end, so the port is released before the next fixture.
			if (!m_Process.HasExited)
				m_Process.Kill();
			m_Process.WaitForExit();
		}
	}
}
