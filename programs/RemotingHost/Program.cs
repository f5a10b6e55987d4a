// The remoting servers' host (missing from the tree, where a Windows service did it): serves the servers that
// the service plug-ins call on each managed machine, as well-known singletons at tcp://<server>:<port>/<URI>,
// on the loopback address and the port the setting MINONEX_REMOTING_PORT names (19638 by default).
// With --seed it instead writes the installation's registry values that the servers and the plug-ins read
// (HKLM\SOFTWARE\Minonex\WEBppliance; the FrontPage Server Extensions' and Urchin's installs, which are their
// stand-ins in stubs/) and exits.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using Microsoft.Win32;
using Minonex.Services.Perl;
using Minonex.Services.MSDE.backend;
using Minonex.Services.ODBC.backend;
using Minonex.Services.PHP;
using Minonex.Services.WebHosting;
using Minonex.Services.frontpage.Backend;
using Minonex.Services.mail.Backend;
using Minonex.Services.msftpsvc.Backend;
using Minonex.Services.w3svc.Backend;
using SyteFen;

namespace Minonex.RemotingHost
{
	/// <summary>
	/// Starts the remoting servers, or with --seed seeds the registry.
	/// </summary>
	public class Program
	{
		public static int Main(string[] args)
		{
			// Only the first argument is looked at; any others are ignored, and without --seed the
			// host serves.
			if (args.Length > 0 && args[0] == "--seed")
			{
				Seed();
				return 0;
			}

			// An unset or empty setting falls back to 19638. A non-numeric one makes Int32.Parse
			// throw FormatException before any channel exists.
			string port = Environment.GetEnvironmentVariable("MINONEX_REMOTING_PORT");
			if (port == null || port == "")
				port = "19638";

			BinaryServerFormatterSinkProvider server = new BinaryServerFormatterSinkProvider();
			// Low is also the default. At this level the formatter will not deserialize object
			// references or delegates sent as arguments, so clients cannot hand the servers
			// callbacks.
			server.TypeFilterLevel = TypeFilterLevel.Low;
			Hashtable props = new Hashtable();
			props["port"] = Int32.Parse(port);
			// Only the loopback address listens, so only processes on this machine reach the
			// servers.
			props["bindTo"] = "127.0.0.1";
			// A port already in use throws here. So does registering a second channel named tcp in
			// the same process.
			ChannelServices.RegisterChannel(new TcpChannel(props, new BinaryClientFormatterSinkProvider(), server), false);

			// the URIs the clients ask for
			Register(typeof(MinonexServiceBackend), "MinonexServiceBackend");
			Register(typeof(PHPRemoteService), "PHP");
			Register(typeof(PerlRemoteService), "Perl");
			Register(typeof(MSDEServer), "MSDE");
			Register(typeof(ODBCBackendServer), "ODBC");
			Register(typeof(WebHostingRemoteService), "WebHosting");
			Register(typeof(w3svcBackendServer), "w3svc");
			Register(typeof(frontpageBackendServer), "frontpage");
			Register(typeof(mailBackendServer), "mail");
			Register(typeof(msftpBackendServer), "msftpBackendServer");

			Console.WriteLine("Minonex remoting host listening on {0}", port);
			// The channel listens on its own threads, and sleeping keeps the process and its
			// servers alive. The return below is never reached.
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}

		private static void Register(Type server, string uri)
		{
			// Singleton: one instance serves every client and every concurrent call, so its fields
			// are shared. Under remoting's default lease, an instance idle for five minutes is
			// dropped and the next call gets a fresh one, unless the type overrides
			// InitializeLifetimeService.
			RemotingConfiguration.RegisterWellKnownServiceType(server, uri, WellKnownObjectMode.Singleton);
		}

		/// <summary>
		/// Writes this machine's installation values: its address (loopback), name, and the
		/// product's folders under the repository's run/ folder (created here).
		/// </summary>
		private static void Seed()
		{
			string root = RepositoryRoot();
			string install = Environment.GetEnvironmentVariable("MINONEX_WVH");
			if (install == null || install == "")
				install = Path.Combine(Path.Combine(root, "run"), "wvh");
			// This leaves exactly one trailing separator: "run/wvh" and "run/wvh//" both become
			// "run/wvh/". Values built by appending to InstallPath then get a single separator.
			install = install.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string sitedata = Path.Combine(install, "sitedata") + Path.DirectorySeparatorChar;
			// This also makes the install folder, since CreateDirectory creates every missing
			// parent; an existing folder is no error.
			Directory.CreateDirectory(sitedata);

			// CreateSubKey opens the key when it is present. Seeding again overwrites these values
			// and leaves any others as they are.
			RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Minonex\WEBppliance");
			key.SetValue("ServerIP", "127.0.0.1");
			key.SetValue("ServerMask", "255.0.0.0");
			key.SetValue("NamebasedIP", "127.0.0.1:0");
			// If the host name does not resolve, this throws with ServerIP, ServerMask and
			// NamebasedIP already written and the rest of the seed not done.
			key.SetValue("ServerFQDN", Dns.GetHostEntry(Dns.GetHostName()).HostName);
			key.SetValue("InstallPath", install);
			key.SetValue("SiteDataPath", sitedata);
			key.SetValue("CPInstallPath", Path.Combine(root, "web"));
			key.Close();

			// the Perl server finds the interpreter where Perl's installer records it
			if (File.Exists("/usr/bin/perl"))
			{
				key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Perl");
				key.SetValue("BinDir", "/usr/bin/perl");
				key.Close();
			}

			// the FrontPage Server Extensions' install, whose bin\owsadm.exe the FrontPage server runs: its stand-in
			key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Shared Tools\Web Server Extensions\5.0");
			key.SetValue("Location", Path.Combine(Path.Combine(root, "stubs"), "owsadm"));
			key.Close();
			// Urchin's install, whose util\uconf-driver.exe the Urchin server runs: its stand-in
			key = Registry.LocalMachine.CreateSubKey(@"Software\Urchin\Urchin4");
			key.SetValue("UrchinPath", Path.Combine(Path.Combine(root, "stubs"), "uconf-driver"));
			key.Close();
			// MySQL for the tools' databases: the MariaDB server that scripts/mariadb.sh starts on MINONEX_MYSQL (run/mysql),
			// whose bin\mysql is its client and whose root user is minonex
			string mysql = Environment.GetEnvironmentVariable("MINONEX_MYSQL");
			if (mysql == null || mysql == "")
				mysql = Path.Combine(Path.Combine(root, "run"), "mysql");
			key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Minonex\WEBppliance\serviceComponents\mysql\backend");
			key.SetValue("MysqlPath", mysql.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
			key.SetValue("MysqlMinonexPassword", "minonex");
			key.Close();
			// Power Tools: the archive of the tools this installation ships (powertools/<name>/<version>: dsp2.xml, dapi.cs
			// and the files' archive) and each tool by its type's id in the configuration database (templates_init_data.sql)
			key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Minonex\WEBppliance\ServiceComponents\powertools\backend");
			key.SetValue("archivePath", Path.Combine(root, "powertools"));
			key.Close();
			key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Minonex\WEBppliance\ServiceComponents\powertools\tools\1");
			key.SetValue("name", "guestbook");
			key.SetValue("version", "1.0");
			key.Close();
			SeedOdbc();
			SeedMailAddon(install);
			Console.WriteLine(@"Seeded HKLM\SOFTWARE\Minonex\WEBppliance (InstallPath {0})", install);
		}

		/// <summary>
		/// ODBC as Windows installs it with its data access components: the drivers that the ODBC server's data sources
		/// name (Microsoft Access's and SQL Server's, each its key under ODBCINST.INI with its DLL, listed as installed)
		/// and the machine's data sources' key (ODBC.INI with its list, empty).
		/// </summary>
		private static void SeedOdbc()
		{
			string[] drivers = new string[] { "Microsoft Access Driver (*.mdb)", "SQL Server" };
			string[] dlls = new string[] { @"C:\WINDOWS\system32\odbcjt32.dll", @"C:\WINDOWS\system32\SQLSRV32.dll" };
			RegistryKey list = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ODBC\ODBCINST.INI\ODBC Drivers");
			// drivers and dlls are parallel: entry i of one goes with entry i of the other.
			for (int i = 0; i < drivers.Length; i++)
			{
				list.SetValue(drivers[i], "Installed");
				RegistryKey driver = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ODBC\ODBCINST.INI\" + drivers[i]);
				driver.SetValue("Driver", dlls[i]);
				driver.SetValue("Setup", dlls[i]);
				driver.Close();
			}
			list.Close();
			// The key is created empty; when it already exists, its data sources stay.
			Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources").Close();
		}

		/// <summary>
		/// Installs the mail add-on's stand-in (stubs/MailAddon, beside this program) as the third-party mail
		/// server's install records it: its key (the API scripts run by mono with the stand-in as its parameter;
		/// no 3xcompliantapi: the current API's arguments) and one file per API in the mailapi folder below the
		/// install path, which the back end looks for before it runs the API.
		/// </summary>
		private static void SeedMailAddon(string install)
		{
			// The path is recorded whether or not MailAddon.exe is there.
			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MailAddon.exe");
			RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Minonex\WEBppliance\mailaddon");
			key.SetValue("VendorName", "Minonex");
			key.SetValue("MailServerName", "Mail add-on stand-in (stubs/MailAddon)");
			key.SetValue("MailServerVersion", "1.0");
			key.SetValue("MailAPIExtension", "api");
			key.SetValue("MailAPIInterpreter", "mono");
			// Quoted so that a path with blanks reaches the interpreter as one argument.
			key.SetValue("MailAPIInterpreterParams", "\"" + exe + "\"");
			key.Close();
			string mailapi = Path.Combine(install, "mailapi");
			Directory.CreateDirectory(mailapi);
			// Each run rewrites these files. Only their presence counts, not their text.
			foreach (string api in Minonex.Stubs.MailAddon.Apis)
				File.WriteAllText(Path.Combine(mailapi, api + ".api"), "The mail add-on's " + api + ": run by " + exe + "\n");
		}

		/// <summary>
		/// The folder holding Minonex.csproj, above this program; else the current folder.
		/// </summary>
		private static string RepositoryRoot()
		{
			DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			// This walks up to the file system's root. HostStore.Dir searches the same way, so by
			// default both use run/ of the same checkout.
			while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Minonex.csproj")))
				dir = dir.Parent;
			return dir != null ? dir.FullName : Directory.GetCurrentDirectory();
		}
	}
}
