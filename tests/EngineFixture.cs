using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using LanmeFen.DataBase;
using Minonex.PEConnection;
using Minonex.WVH;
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
			int port = FreePort();
			string exe = Path.Combine(ProgramTests.Root, "stubs/ProvEngine/bin/Debug/net48/ProvEngine.exe");
			// The path is quoted so a Root containing spaces stays one argument.
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\"");
			AsStarted(info);
			info.RedirectStandardOutput = true;
			info.EnvironmentVariables["MINONEX_PROVENGINE_PORT"] = port.ToString();
			m_Process = Process.Start(info);
			string line = m_Process.StandardOutput.ReadLine();
			if (line == null || line.IndexOf("stand-in at") < 0)
				throw new Exception("the engine stand-in did not start: " + line);
			Url = "tcp://localhost:" + port + "/MinonexProvEngineService";
		}

		/// <summary>
		/// Runs a program as README's start runs the engine and the remoting host: with Mono's Windows path mapping,
		/// in a working folder of its own whose c: folder is the system drive the code's fixed paths name.
		/// </summary>
		internal static void AsStarted(ProcessStartInfo info)
		{
			info.UseShellExecute = false;
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			// A fresh folder for each start, so runs never share the files the code writes under
			// its fixed paths.
			info.WorkingDirectory = Path.Combine(Path.GetTempPath(), "minonex-run-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(info.WorkingDirectory, "c:/Inetpub/wwwroot"));
			Directory.CreateDirectory(Path.Combine(info.WorkingDirectory, "c:/Inetpub/ftproot"));
		}

		/// <summary>A port of this machine that nothing listens on.</summary>
		internal static int FreePort()
		{
			// Port 0 lets the OS pick a free port. It is released at once so the caller can bind
			// it.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint) probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>A site to add: this service with these components (by name).</summary>
		public static SiteInfo Site(string name, string service, params string[] components)
		{
			SiteInfo site = new SiteInfo();
			site.Site = new SiteData();
			site.Site.Name = name;
			VirtualServiceInfo info = new VirtualServiceInfo();
			info.Name = service;
			info.VirtualServiceComponents = new VirtualServiceComponentData[components.Length];
			for (int i = 0; i < components.Length; i++)
			{
				info.VirtualServiceComponents[i] = new VirtualServiceComponentData();
				info.VirtualServiceComponents[i].ComponentName = components[i];
			}
			site.Services = new VirtualServiceInfo[] { info };
			return site;
		}

		/// <summary>A site's user to add: password "pw", this service with these components (by name, each with an empty config).</summary>
		public static UserInfo User(string name, string service, params string[] components)
		{
			UserInfo user = new UserInfo();
			user.User = new UserData();
			user.User.UserName = name;
			user.User.Password = "pw";
			user.User.Enabled = true;
			VirtualServiceUserInfo info = new VirtualServiceUserInfo();
			info.Name = service;
			info.Components = new VirtualServiceComponentUserData[components.Length];
			for (int i = 0; i < components.Length; i++)
			{
				info.Components[i] = new VirtualServiceComponentUserData();
				info.Components[i].ComponentName = components[i];
				// Every component gets an empty config rather than null.
				info.Components[i].config = new LanmeFen.WVH.EDictionary();
			}
			user.Services = new VirtualServiceUserInfo[] { info };
			return user;
		}

		/// <summary>A site's administrator to add: "adm-" + name, password "pw".</summary>
		public static UserData Admin(string name)
		{
			UserData admin = new UserData();
			admin.UserName = "adm-" + name;
			admin.Password = "pw";
			admin.Enabled = true;
			return admin;
		}

		/// <summary>The one step of the engine's action log with this description.</summary>
		public static ActionLogEntryData Step(IProvEngineConn conn, string description)
		{
			SearchObject search = new SearchObject();
			search.AddComparison("Description", description);
			ActionLogList log = conn.GetActionLogList(search);
			// Exactly one entry must match. Each test therefore uses its own site names, because
			// the whole collection shares one log.
			Assert.Equal(1, log.totalCount);
			return log.entries[0];
		}

		/// <summary>The first server registered for the service (by its name).</summary>
		public static Minonex.ResourceManager.ResourceData Server(IProvEngineConn conn, string service)
		{
			SearchObject servers = new SearchObject();
			servers.AddComparison("ServiceName", service);
			// Throws if no server of that service is registered.
			return conn.ListResources(servers, false, false, false).items[0].Resource;
		}

		/// <summary>A connection to the stand-in as the given login (child: a dive-in, or null).</summary>
		public ProvEngineConn Connect(string user, string password, string child)
		{
			// Set on every connect because EngineClientTests points the same variable at its own
			// in-process engine.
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
			// Kill only a running process; WaitForExit makes sure it is gone before the fixture is
			// done.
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
