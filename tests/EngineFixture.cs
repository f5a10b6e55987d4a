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
			info.WorkingDirectory = Path.Combine(Path.GetTempPath(), "minonex-run-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(info.WorkingDirectory, "c:/Inetpub/wwwroot"));
			Directory.CreateDirectory(Path.Combine(info.WorkingDirectory, "c:/Inetpub/ftproot"));
		}

		/// <summary>A port of this machine that nothing listens on.</summary>
		internal static int FreePort()
		{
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
			Assert.Equal(1, log.totalCount);
			return log.entries[0];
		}

		/// <summary>The first server registered for the service (by its name).</summary>
		public static Minonex.ResourceManager.ResourceData Server(IProvEngineConn conn, string service)
		{
			SearchObject servers = new SearchObject();
			servers.AddComparison("ServiceName", service);
			return conn.ListResources(servers, false, false, false).items[0].Resource;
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

namespace Minonex.Tests
{
	// The engine stand-in with a copy of the catalogue that names back-end classes the default one leaves out
	// (their Provision fails on this platform, which would undo every site), and the remoting host beside it,
	// both over a registry of their own seeded by the host's --seed, as README's start seeds it.
	public abstract class CatalogueHostFixture : IDisposable
	{
		private Process m_Engine;
		private Process m_Host;
		protected string m_Dir = Path.Combine(Path.GetTempPath(), "minonex-catalogue-" + Guid.NewGuid().ToString("N"));
		public string EngineUrl;
		public string HostUrl;

		/// <summary>Names the plug-in classes in the copy of the catalogue.</summary>
		protected abstract void Name(XmlDocument catalogue);

		protected CatalogueHostFixture()
		{
			Directory.CreateDirectory(m_Dir);
			string remoting = EngineFixture.FreePort().ToString();
			string engine = EngineFixture.FreePort().ToString();
			XmlDocument seed = new XmlDocument();
			seed.Load(Path.Combine(ProgramTests.Root, "stubs/ProvEngine/seed.xml"));
			Name(seed);
			string seedFile = Path.Combine(m_Dir, "seed.xml");
			seed.Save(seedFile);

			Start("programs/RemotingHost/bin/Debug/net48/RemotingHost.exe", "--seed", remoting, engine).WaitForExit();
			m_Host = Start("programs/RemotingHost/bin/Debug/net48/RemotingHost.exe", "", remoting, engine);
			m_Host.StandardOutput.ReadLine();
			m_Engine = Start("stubs/ProvEngine/bin/Debug/net48/ProvEngine.exe", "\"" + seedFile + "\"", remoting, engine);
			m_Engine.StandardOutput.ReadLine();
			EngineUrl = "tcp://localhost:" + engine + "/MinonexProvEngineService";
			HostUrl = "tcp://localhost:" + remoting + "/";
		}

		private Process Start(string exe, string args, string remoting, string engine)
		{
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(ProgramTests.Root, exe) + "\" " + args);
			EngineFixture.AsStarted(info);
			info.RedirectStandardOutput = true;
			info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(m_Dir, "registry");
			info.EnvironmentVariables["MINONEX_REMOTING_PORT"] = remoting;
			info.EnvironmentVariables["MINONEX_PROVENGINE_PORT"] = engine;
			return Process.Start(info);
		}

		public ProvEngineConn Admin()
		{
			Environment.SetEnvironmentVariable("MINONEX_PROVENGINE_URL", EngineUrl);
			ProvEngineConn conn = new ProvEngineConn();
			conn.SetLoginInfo("admin", "minonex", null, true);
			return conn;
		}

		public void Dispose()
		{
			foreach (Process p in new Process[] { m_Engine, m_Host })
			{
				if (!p.HasExited)
					p.Kill();
				p.WaitForExit();
			}
			Directory.Delete(m_Dir, true);
		}
	}
}
