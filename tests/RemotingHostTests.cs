using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Minonex.Remoting.Perl;
using Minonex.Remoting.PHP;
using Minonex.Services.MSDE.backend;
using Minonex.Services.mail.Backend;
using Minonex.Services.msftpsvc;
using Minonex.Services.w3svc.Backend;
using Minonex.Services.frontpage;
using SyteFen;
using Xunit;

namespace Minonex.Tests
{
	// Starts programs/RemotingHost on a free port over a registry of its own, seeded by the host's --seed.
	public class RemotingHostFixture : IDisposable
	{
		private Process m_Process;
		/// <summary>
		/// Each fixture gets a registry folder of its own, so runs never share seeded settings.
		/// Dispose deletes it.
		/// </summary>
		protected string m_Registry = Path.Combine(Path.GetTempPath(), "minonex-registry-" + Guid.NewGuid().ToString("N"));
		private bool m_MapsWindowsPaths;
		public string Url;

		public RemotingHostFixture() : this(false)
		{
		}

		/// <summary>mapsWindowsPaths: the host runs with Mono's Windows path mapping (MONO_IOMAP=all), as README's start runs it.</summary>
		protected RemotingHostFixture(bool mapsWindowsPaths)
		{
			m_MapsWindowsPaths = mapsWindowsPaths;
			// One port serves both runs: the seed run and the serving host read it from
			// MINONEX_REMOTING_PORT.
			int port = EngineFixture.FreePort();
			// The seed run is waited out so the registry is fully written before the serving host
			// reads it. Seeded runs in between so a subclass can change what was written.
			Start("--seed", port).WaitForExit();
			Seeded();
			m_Process = Start("", port);
			// The host's first output line is its readiness signal. ReadLine blocks until the host
			// writes it, and returns null if the host exits first, which the check below reports.
			string line = m_Process.StandardOutput.ReadLine();
			if (line != "Minonex remoting host listening on " + port)
				throw new Exception("the remoting host did not start: " + line);
			Url = "tcp://localhost:" + port + "/";
		}

		/// <summary>Changes the seeded registry before the host starts.</summary>
		protected virtual void Seeded()
		{
		}

		/// <summary>
		/// Standard output is redirected so the readiness line can be read. Standard error is not,
		/// so the host's errors go to the test run's own output.
		/// </summary>
		private Process Start(string args, int port)
		{
			string exe = Path.Combine(ProgramTests.Root, "programs/RemotingHost/bin/Debug/net48/RemotingHost.exe");
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" " + args);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			// MONO_REGISTRY_PATH sends Mono's registry to the private folder, so neither run reads
			// or writes the user's registry.
			info.EnvironmentVariables["MONO_REGISTRY_PATH"] = m_Registry;
			info.EnvironmentVariables["MINONEX_REMOTING_PORT"] = port.ToString();
			if (m_MapsWindowsPaths)
				info.EnvironmentVariables["MONO_IOMAP"] = "all";
			return Process.Start(info);
		}

		public void Dispose()
		{
			// A host that already exited is not killed. WaitForExit comes before the delete, so
			// the process no longer holds files in the folder.
			if (!m_Process.HasExited)
				m_Process.Kill();
			m_Process.WaitForExit();
			Directory.Delete(m_Registry, true);
		}
	}

	/// <summary>
	/// One host, started once, serves every test of this class, so the tests must not rely on each
	/// other's changes.
	/// </summary>
	public class RemotingHostTests : IClassFixture<RemotingHostFixture>
	{
		private RemotingHostFixture m_Host;

		public RemotingHostTests(RemotingHostFixture host)
		{
			m_Host = host;
		}

		[Fact]
		public void EachUriServesItsServerWithTheSeededSettings()
		{
			// the way the plug-ins reach the agent: the interface's proxy, cast to the class
			MinonexServiceBackend backend = (MinonexServiceBackend) Activator.GetObject(
				typeof(ServiceBackendInterface), m_Host.Url + "MinonexServiceBackend");
			Assert.Equal("127.0.0.1", backend.GetServerIPAddress());

			PerlInterface perl = (PerlInterface) Activator.GetObject(typeof(PerlInterface), m_Host.Url + "Perl");
			Assert.Contains(".pl,/usr/bin/perl \"%s\" %s", perl.GetPerlMapping(1));

			object php = Activator.GetObject(typeof(PHPInterface), m_Host.Url + "PHP");
			Assert.Equal("Minonex.Services.PHP.PHPRemoteService", php.ToString());

			object msde = Activator.GetObject(typeof(MSDERemoteInterface), m_Host.Url + "MSDE");
			Assert.Equal("Minonex.Services.MSDE.backend.MSDEServer", msde.ToString());

			// FrontPage's server runs owsadm from the FrontPage Server Extensions' install the seed names: a server
			// not extended is reported as owsadm reports it
			frontpageRemotingInterface frontpage = (frontpageRemotingInterface) Activator.GetObject(typeof(frontpageRemotingInterface), m_Host.Url + "frontpage");
			// Only the message is checked: the exception that arrives through remoting is not tied
			// to one type.
			Exception failed = Assert.ThrowsAny<Exception>(() => frontpage.CheckFrontPageExtensions("3990", "/tmp"));
			Assert.StartsWith("Error: the virtual server /LM/W3SVC/3990 is not extended", failed.Message);
		}

		[Fact]
		public void TheHostServesTheWebServerAtItsUri()
		{
			w3svcRemotingInterface server = (w3svcRemotingInterface) Activator.GetObject(typeof(w3svcRemotingInterface), m_Host.Url + "w3svc");
			Assert.Equal("127.0.0.1", server.GetIPAddress());
			// a site is found by its comment in the metabase: the Default Web Site is there, no site of that name
			Assert.Equal(1, server.GetSiteIndex("Default Web Site"));
			Assert.Equal(-1, server.GetSiteIndex("web.w3svc.test"));
		}

		[Fact]
		public void TheHostServesTheFtpServerAtItsUri()
		{
			msftpRemotingInterface server = (msftpRemotingInterface) Activator.GetObject(typeof(msftpRemotingInterface), m_Host.Url + "msftpBackendServer");
			// an FTP site's log schedule is read from the IIS metabase: the default FTP site's, daily
			Assert.Equal(1, server.GetLogScheduleProperty(1, "LogFilePeriod"));
		}

		// the mail server reads the mail add-on's key that the seed writes: its scripts take the current API's arguments
		[Fact]
		public void TheHostServesTheMailServerOfTheSeededMailAddon()
		{
			mailRemotingInterface mail = (mailRemotingInterface) Activator.GetObject(typeof(mailRemotingInterface), m_Host.Url + "mail");
			Assert.False(mail.NeedBackwardCompatibility());
		}
	}

	// MinonexServiceBackend in-process, on a folder of its own.
	public class ServiceBackendTests : IDisposable
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so every test has its own backend and its own
		/// temporary folder.
		/// </summary>
		private MinonexServiceBackend m_Backend = new MinonexServiceBackend();
		private string m_Dir = Path.Combine(Path.GetTempPath(), "minonex-backend-" + Guid.NewGuid().ToString("N"));

		public ServiceBackendTests()
		{
			Directory.CreateDirectory(m_Dir);
		}

		public void Dispose()
		{
			Directory.Delete(m_Dir, true);
		}

		private string P(string relative)
		{
			return Path.Combine(m_Dir, relative);
		}

		// A new IIS site takes the first number from 3 that no site has (MetabaseManager); a number that is
		// taken is refused as IIS refuses an existing key.
		[Fact]
		public void ANewSiteTakesTheFirstFreeNumberAndATakenOneIsRefused()
		{
			// The static finder and the backend's own FindAvailableSiteID are both used below and
			// must agree on which numbers are taken.
			int free = LanmeFen.Backend.MetabaseManager.FindAvailableSiteID("localhost", "W3SVC", "IIsWebServer");
			Assert.True(free >= 3);
			m_Backend.CreateMetaObject("IIS://localhost/W3SVC", free.ToString(), "IIsWebServer");
			m_Backend.CreateMetaObject("IIS://localhost/W3SVC/" + free, "ROOT", "IIsWebVirtualDir");
			// Once the number is used, the next free one has to be higher.
			Assert.True(m_Backend.FindAvailableSiteID("W3SVC", "IIsWebServer") > free);
			System.Runtime.InteropServices.COMException taken = Assert.Throws<System.Runtime.InteropServices.COMException>(() =>
				m_Backend.CreateMetaObject("IIS://localhost/w3svc", free.ToString(), "IIsWebServer"));
			// The error code is compared as a signed int. The unchecked cast keeps the bit pattern
			// of a value above int.MaxValue.
			Assert.Equal(unchecked((int) 0x800700B7), taken.ErrorCode);
		}

		// A site's bindings are a list of strings: written whole (replacing the old list) and read back in order.
		[Fact]
		public void BindingsAreWrittenAndReadAsAListOfStrings()
		{
			int site = m_Backend.FindAvailableSiteID("W3SVC", "IIsWebServer");
			m_Backend.CreateMetaObject("IIS://localhost/W3SVC", site.ToString(), "IIsWebServer");
			m_Backend.CreateMetaObject("IIS://localhost/W3SVC/" + site, "ROOT", "IIsWebVirtualDir");
			m_Backend.ArrayList2Bindings("W3SVC", site, new ArrayList(new string[] { "127.0.0.1:80:a.test", "127.0.0.1:80:www.a.test" }), "ServerBindings");
			Assert.Equal(new object[] { "127.0.0.1:80:a.test", "127.0.0.1:80:www.a.test" }, m_Backend.Bindings2ArrayList("W3SVC", site, "ServerBindings").ToArray());
			// The second write holds one entry and the read returns only that one, so the old list
			// is replaced, not added to.
			m_Backend.ArrayList2Bindings("W3SVC", site, new ArrayList(new string[] { "127.0.0.1:8080:b.test" }), "ServerBindings");
			Assert.Equal(new object[] { "127.0.0.1:8080:b.test" }, m_Backend.Bindings2ArrayList("W3SVC", site, "ServerBindings").ToArray());
		}

		// A value set on a site is read at its ROOT (the log folder, the anonymous account), unless the ROOT has its own.
		[Fact]
		public void AValueSetOnASiteIsReadAtItsRoot()
		{
			int site = m_Backend.FindAvailableSiteID("W3SVC", "IIsWebServer");
			string path = "IIS://localhost/W3SVC/" + site;
			m_Backend.CreateMetaObject("IIS://localhost/W3SVC", site.ToString(), "IIsWebServer");
			m_Backend.CreateMetaObject(path, "ROOT", "IIsWebVirtualDir");
			Hashtable values = new Hashtable();
			values["LogFileDirectory"] = @"D:\logs\a.test";
			values["AnonymousUserName"] = "W#1";
			m_Backend.SetMetaProperties(path, values);
			m_Backend.SetProperty(path + "/ROOT", "AnonymousUserName", "W#2");
			// The ROOT is asked for as "root": the key is found without regard to case, and the
			// site's log folder is inherited.
			Assert.Equal(@"D:\logs\a.test", m_Backend.GetProperty(path + "/root", "LogFileDirectory"));
			Assert.Equal("W#2", m_Backend.GetProperty(path + "/ROOT", "AnonymousUserName"));
			// The ROOT's own value leaves the site's value as it was.
			Assert.Equal("W#1", m_Backend.GetProperty(path, "AnonymousUserName"));
		}

		// The machine's accounts: a user is made once (refused again); joining a group it is in leaves it there once
		// (FrontPage's user adds the site's anonymous user to the site's FrontPage group again).
		[Fact]
		public void AUserIsMadeOnceAndJoinsAGroupOnce()
		{
			// A random name keeps runs apart from accounts that earlier runs may have left on the
			// machine.
			string user = "u" + Guid.NewGuid().ToString("N").Substring(0, 8);
			m_Backend.CreateUser(user, "pw", "a user", 0x10200);
			m_Backend.AddUserToGroup(user, "IIS_WPG");
			System.Runtime.InteropServices.COMException again = Assert.Throws<System.Runtime.InteropServices.COMException>(() => m_Backend.CreateUser(user, "pw", "a user", 0x10200));
			Assert.Equal(unchecked((int) 0x800708B0), again.ErrorCode);
			// The name is given in upper case and the group in lower case. The second join must
			// not throw.
			m_Backend.AddUserToGroup(user.ToUpper(), "iis_wpg");
			m_Backend.DeleteUserFromGroup(user, "IIS_WPG");
			// One removal takes the user out and a second one fails, so the user was in the group
			// once.
			Assert.ThrowsAny<Exception>(() => m_Backend.DeleteUserFromGroup(user, "IIS_WPG"));
			m_Backend.DeleteUser(user);
			Assert.ThrowsAny<Exception>(() => m_Backend.DeleteUser(user));
		}

		[Fact]
		public void LinksReachTheirTargetAndGoWithoutIt()
		{
			Hashtable dirs = new Hashtable();
			dirs["wwwroot"] = P("site/wwwroot");
			dirs["logs"] = P("site/logs");
			m_Backend.CreateDirectories(dirs);
			m_Backend.CreateFile(P("site/wwwroot/index.htm"), new string[] { "<html>", "</html>" });

			m_Backend.CreateLink(P("home/admin/wwwroot"), P("site/wwwroot"));
			// CreateFile writes each string as a line ending in "\n".
			Assert.Equal("<html>\n</html>\n", File.ReadAllText(P("home/admin/wwwroot/index.htm")));

			m_Backend.DeleteLink(P("home/admin/wwwroot"));
			// Deleting the link removes the link only: the target folder and its file stay.
			Assert.False(m_Backend.ExistsDir(P("home/admin/wwwroot")));
			Assert.True(m_Backend.ExistsFile(P("site/wwwroot/index.htm")));

			m_Backend.DeleteDirectories(dirs);
			Assert.False(m_Backend.ExistsDir(P("site/wwwroot")));
			Assert.False(m_Backend.ExistsDir(P("site/logs")));
		}

		[Fact]
		public void CopyAndDiskUsageLeaveOutLinksAndExcludedFolders()
		{
			m_Backend.CreateDirectory(P("site/sub"));
			m_Backend.CreateDirectory(P("site/mail"));
			File.WriteAllText(P("site/a.txt"), "abc");
			File.WriteAllText(P("site/sub/b.txt"), "abcde");
			File.WriteAllText(P("site/mail/c.txt"), "abcdefg");
			m_Backend.CreateLink(P("site/sub/back"), P("site"));

			// The link back to site/ is not followed: 3 + 5 + 7 bytes = 15.
			Assert.Equal(15, m_Backend.GetDirectoryDiskUsage(P("site")));

			m_Backend.RecursiveDirectoryCopy(P("site"), P("copy"), new string[] { P("site/mail") });
			Assert.Equal("abcde", File.ReadAllText(P("copy/sub/b.txt")));
			Assert.False(Directory.Exists(P("copy/mail")));
			Assert.False(Directory.Exists(P("copy/sub/back")));
			// The copy has neither the excluded mail folder nor the link: 3 + 5 = 8.
			Assert.Equal(8, m_Backend.GetDirectoryDiskUsage(P("copy")));
		}

		[Fact]
		public void IsExistingFSPathKeepsInsideItsBase()
		{
			m_Backend.CreateDirectory(P("site/docs"));
			m_Backend.CreateDirectory(P("outside"));
			File.WriteAllText(P("site/docs/footer.htm"), "");

			Assert.True(m_Backend.IsExistingFSPath(P("site/docs"), P("site"), false, true));
			Assert.True(m_Backend.IsExistingFSPath(P("site/docs/footer.htm"), P("site"), true, true));
			// The same file is not found when the third argument is false.
			Assert.False(m_Backend.IsExistingFSPath(P("site/docs/footer.htm"), P("site"), false, true));
			// With the last argument true, a path that climbs out of its base with ".." is
			// refused, even though the folder exists. With it false, the path is accepted.
			Assert.False(m_Backend.IsExistingFSPath(P("site/../outside"), P("site"), false, true));
			Assert.True(m_Backend.IsExistingFSPath(P("site/../outside"), P("site"), false, false));
		}

		[Fact]
		public void SerializedFileReadsBack()
		{
			Hashtable zones = new Hashtable();
			zones["example.com"] = new string[] { "www A 10.0.0.1", "mail MX 10 mx" };
			m_Backend.SerializeToFile(P("zones.xml"), zones);

			Hashtable back = (Hashtable) m_Backend.DeserializeFromFile(P("zones.xml"));
			Assert.Equal((string[]) zones["example.com"], (string[]) back["example.com"]);
			// The file is written in the SOAP format, not as binary.
			Assert.StartsWith("<SOAP-ENV:Envelope", File.ReadAllText(P("zones.xml")));
		}

		[Fact]
		public void TheMetabaseIsReadAndAQuotaForAMissingAccountRefused()
		{
			// the IIS metabase through ADSI (the stand-in's); a disk quota (WMI) for an account the machine lacks is refused
			Assert.Equal("Default Web Site", m_Backend.GetProperty("IIS://localhost/w3svc/1", "ServerComment"));
			// The message is compared whole, trailing space included.
			Assert.Equal("Not found ", Assert.ThrowsAny<Exception>(() => m_Backend.SetDiskQuotaEntry("/", "nobody", 10)).Message);
		}
	}
}
