using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Minonex.PEConnection;
using Xunit;

namespace Minonex.Tests
{
	// Starts the engine stand-in (stubs/ProvEngine) as its own process on a free port,
	// with its seed file, for the tests of the "Engine" collection.
	public class EngineFixture : IDisposable
	{
		private Process m_Process;
		public string Url;

		public EngineFixture()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint) probe.LocalEndpoint).Port;
			probe.Stop();
			string exe = Path.Combine(ProgramTests.Root, "stubs/ProvEngine/bin/Debug/net48/ProvEngine.exe");
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\"");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.EnvironmentVariables["MINONEX_PROVENGINE_PORT"] = port.ToString();
			m_Process = Process.Start(info);
			string line = m_Process.StandardOutput.ReadLine();
			if (line == null || line.IndexOf("stand-in at") < 0)
				throw new Exception("the engine stand-in did not start: " + line);
			Url = "tcp://localhost:" + port + "/MinonexProvEngineService";
		}

		/// <summary>A connection to the stand-in as the given login (child: a dive-in, or null).</summary>
		public ProvEngineConn Connect(string user, string password, string child)
		{
			Environment.SetEnvironmentVariable("MINONEX_PROVENGINE_URL", Url);
			ProvEngineConn conn = new ProvEngineConn();
			conn.SetLoginInfo(user, password, child, true);
			return conn;
		}

		public ProvEngineConn Admin()
		{
			return Connect("admin", "minonex", null);
		}

		public void Dispose()
		{
			if (!m_Process.HasExited)
				m_Process.Kill();
			m_Process.WaitForExit();
		}
	}

	[CollectionDefinition("Engine")]
	public class EngineCollection : ICollectionFixture<EngineFixture>
	{
	}
}
