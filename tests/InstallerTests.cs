using System;
using System.Collections;
using System.Configuration.Install;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Minonex.Service.Ignite.PEInstaller;
using Minonex.Setup.CommonPEInstallClasses;
using Xunit;

namespace Minonex.Tests
{
	// The installers run through their host as installutil runs them, with the scripts in sql/. Each
	// checks that the SQL Server service (MSSQLSERVER) runs, then connects to SQL Server (its stand-in, started
	// for these tests) and runs its scripts there; a failed install is rolled back.
	public class InstallerTests : IClassFixture<SqlServerFixture>
	{
		private static string Scripts
		{
			get { return Path.Combine(ProgramTests.Root, "sql"); }
		}

		private static string[] RunHost(string installer, string parameters)
		{
			// The script path is quoted so a root containing spaces stays one argument to the
			// host.
			return ProgramTests.Run("InstallerHost", installer + " /sqlserver=(local) /scriptpath=\"" + Scripts + "\" " + parameters);
		}

		/// <summary>
		/// The installer's type name followed by its argument, the "localhost" it is also
		/// constructed with below.
		/// </summary>
		private const string CONFIGURATION = "Minonex.Setup.CommonPEInstallClasses.ConfigurationDBInstaller " + "localhost";

		/// <summary>
		/// The PE installer's databases dropped (the tests' store may hold the start's), and the cronjob account, which
		/// only the configuration step's uninstall removes (not its rollback).
		/// </summary>
		private static void DropDatabases()
		{
			// A failed removal is ignored because the account exists only after a configuration
			// step has run.
			try
			{
				LanmeFen.Backend.UserUtil.RemoveUser("cronjob");
			}
			catch (Exception)
			{
			}
			// Each database is checked first, since DROP DATABASE fails on one that is not there.
			foreach (string name in new string[] { "Minonex_ResourceManager", "Minonex_WVH_Configuration", "Minonex_Statistic" })
			{
				if (Exists(name))
					SqlServerFixture.Scalar("master", "DROP DATABASE " + name);
			}
		}

		private static bool Exists(string database)
		{
			// Scalar gives null when no row matches, which makes "not null" mean the database
			// exists.
			return SqlServerFixture.Scalar("master", "SELECT name FROM sysdatabases WHERE name = @n", "@n", database) != null;
		}

		// The whole PE installer: its database steps make their databases on SQL Server, then the COM+ step stops at
		// Mono's RegistrationHelper and the rollback drops them.
		[Fact]
		public void PeInstallersDatabaseStepsRunAndTheComPlusStepRollsThemBack()
		{
			// Starting without the databases makes each step create its database rather than skip
			// it.
			DropDatabases();
			string[] result = RunHost("Minonex.Setup.CommonPEInstallClasses.PEInstaller",
				"/customeremail=admin@localhost /PERootDir=/tmp");

			// Exit code 1 comes from the COM+ step. All three database steps have finished before
			// it.
			Assert.Equal(1, ProgramTests.ExitCode);
			Assert.Equal(3, Regex.Matches(result[0], "DBInstaller::Install ends").Count);
			Assert.Contains("CronjobAccount::AddUserToSystem ends", result[0]);
			// The exception arrives in result[1], not in the log output in result[0].
			Assert.Contains("System.NotImplementedException", result[1]);
			Assert.Contains("The Rollback phase completed successfully.", result[0]);
			Assert.False(Exists("Minonex_ResourceManager") || Exists("Minonex_WVH_Configuration") || Exists("Minonex_Statistic"));
		}

		// A database step on its own: its database with the post-install rows (the ISP, its administrator, the cronjob
		// account, the branding; the resource manager's role named after the machine), skipped when it is there, dropped by /u.
		[Fact]
		public void ADatabaseStepMakesItsRowsSkipsAnExistingDatabaseAndUninstallDropsIt()
		{
			DropDatabases();
			RunHost(CONFIGURATION, "/customeremail=admin@localhost");
			Assert.Equal(0, ProgramTests.ExitCode);
			Assert.Equal("admin@localhost", SqlServerFixture.Scalar("Minonex_WVH_Configuration", "SELECT u.Email FROM [User] u JOIN OU ON OU.OUID = u.OUID WHERE u.UserName = 'admin' AND OU.Type = 'ISP'"));
			Assert.NotNull(SqlServerFixture.Scalar("Minonex_WVH_Configuration", "SELECT EPassword FROM [User] WHERE UserName = 'cronjob'"));
			Assert.Equal(9, Convert.ToInt32(SqlServerFixture.Scalar("Minonex_WVH_Configuration", "SELECT COUNT(*) FROM OUConfig WHERE Category = 'Branding'")));

			// A second install on the existing database is not an error: it logs the skip and
			// exits with 0.
			Assert.Contains("PEInstaller::Database already exists, skipping installation.", RunHost(CONFIGURATION, "/customeremail=admin@localhost")[0]);
			Assert.Equal(0, ProgramTests.ExitCode);

			// Uninstall goes straight to the host, with /u before the type and no server or script
			// path.
			ProgramTests.Run("InstallerHost", "/u " + CONFIGURATION);
			Assert.Equal(0, ProgramTests.ExitCode);
			Assert.False(Exists("Minonex_WVH_Configuration"));

			RunHost("Minonex.Setup.CommonPEInstallClasses.ResourceManagerDBInstaller", "");
			// The role name is the machine name upper-cased, so it differs from host to host.
			Assert.Equal(Environment.MachineName.ToUpperInvariant(), SqlServerFixture.Scalar("Minonex_ResourceManager", "SELECT Name FROM Role WHERE Id = 1"));
			ProgramTests.Run("InstallerHost", "/u Minonex.Setup.CommonPEInstallClasses.ResourceManagerDBInstaller");
			Assert.False(Exists("Minonex_ResourceManager"));
		}

		// The Ignite installer adds its table to the PE installer's configuration database, and fails without it;
		// IgniteUtil adds the services of a file (all or none), lists and removes them there, and answers a bad
		// argument with its usage.
		[Fact]
		public void IgnitesInstallerAndIgniteUtilKeepItsServicesInTheConfigurationDatabase()
		{
			DropDatabases();
			// Without the configuration database the Ignite installer fails with exit code 1
			// rather than creating it.
			Assert.Contains("Failed to install database Minonex_WVH_Configuration on server (local)", RunHost("Minonex.Service.Ignite.PEInstaller.MainInstaller", "")[0]);
			Assert.Equal(1, ProgramTests.ExitCode);

			RunHost(CONFIGURATION, "/customeremail=admin@localhost");
			RunHost("Minonex.Service.Ignite.PEInstaller.MainInstaller", "");
			Assert.Equal(0, ProgramTests.ExitCode);
			// The installer creates the table empty; services come only from IgniteUtil.
			Assert.Equal(0, Convert.ToInt32(SqlServerFixture.Scalar("Minonex_WVH_Configuration", "SELECT COUNT(*) FROM IgniteType")));

			string services = Path.Combine(ProgramTests.Root, "tests/data/ignite/services.xml");
			// The file holds the service type blog and the service Shop, added in that order.
			Assert.Equal("Ignite Service type blog added\nService Shop added\n", ProgramTests.Run("IgniteUtil", "/i \"" + services + "\"")[0]);
			// blog removed, then the file again: blog added, shop refused, blog rolled back with it
			Assert.Contains("Failed to install services: Violation of UNIQUE KEY constraint", ProgramTests.Run("IgniteUtil", "/u blog /i \"" + services + "\"")[1]);
			string list = ProgramTests.Run("IgniteUtil", "/list")[0];
			// The list is one row per service, its columns separated by spaces.
			Assert.Matches("\nshop +Shop +A shop for the site +w3svc", list);
			Assert.DoesNotContain("blog", list);
			// IgniteUtil refuses /remove; removal is /u.
			Assert.Contains("Error running IgniteUtil: Invalid argument", ProgramTests.Run("IgniteUtil", "/remove shop")[1]);
			// The configuration database is uninstalled so later tests start without it.
			ProgramTests.Run("InstallerHost", "/u " + CONFIGURATION);
		}

		// The PE installer's COM+ step registers the engine's assembly as a COM+ application through the
		// framework's RegistrationHelper, then has the COM+ catalog run it as a service; Mono's RegistrationHelper
		// does not register (NotImplementedException), so the step stops there and is rolled back.
		[Fact]
		public void ThePeInstallersComPlusStepStopsAtTheFrameworksRegistration()
		{
			string[] result = ProgramTests.Run("InstallerHost", "Minonex.Setup.CommonPEInstallClasses.RegisterPEComponentServiceInstaller /PERootDir=/tmp");

			Assert.Equal(1, ProgramTests.ExitCode);
			Assert.Contains("RegisterPEComponentServiceInstaller::Install starts", result[0]);
			Assert.Contains("System.NotImplementedException: The method or operation is not implemented.\n  at Minonex.Setup.CommonPEInstallClasses.RegisterPEComponentServiceInstaller.Install", result[1]);
			Assert.Contains("The Rollback phase completed successfully.", result[0]);
		}

		// Past that check, each database installer reads its scripts from /scriptpath and sends them,
		// split at GO, to SQL Server: every script it names is in sql/ and its first batch reaches
		// SqlClient (which then wants the open connection that only a SQL Server gives).
		[Fact]
		public void EveryScriptTheDatabaseInstallersRunIsInSqlAndReachesSqlClient()
		{
			// Built directly, not through the host, so no service check or connection comes first.
			Installer[] installers = new Installer[] { new ResourceManagerDBInstaller(),
				new ConfigurationDBInstaller("localhost"), new StatisticsDBInstaller(), new IgniteDBInstaller() };
			foreach (Installer installer in installers)
			{
				// PrepareForInstall fills SQLCmdFiles. The empty Hashtable stands in for the
				// installer's saved state.
				Invoke(installer, "PrepareForInstall", new Hashtable());
				IList files = (IList) installer.GetType().GetField("SQLCmdFiles",
					BindingFlags.Instance | BindingFlags.NonPublic).GetValue(installer);
				Assert.NotEmpty(files);
				foreach (string file in files)
				{
					// A new, unopened SqlConnection makes SqlClient throw on the first batch.
					// Reaching that throw proves the file was found, read and split.
					Exception e = Assert.Throws<InstallException>(delegate
					{
						Invoke(installer, "ExecuteSQLCmdFile", new SqlConnection(), Path.Combine(Scripts, file));
					});
					Assert.IsType<InvalidOperationException>(Inner(e));
				}
			}
			// This file is not among the SQL scripts, so its presence in sql/ is checked on its
			// own.
			Assert.True(File.Exists(Path.Combine(Scripts, "igniteServices.xml")));
		}

		// Mono's InstallException keeps its inner exception in a field of its own.
		private static Exception Inner(Exception e)
		{
			// The field is read only when the property is null.
			if (e.InnerException != null)
				return e.InnerException;
			return (Exception) typeof(InstallException).GetField("innerException",
				BindingFlags.Instance | BindingFlags.NonPublic).GetValue(e);
		}

		private static void Invoke(object target, string method, params object[] args)
		{
			try
			{
				target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				// Unwrapped so Assert.Throws sees the installer's own exception type, not the
				// reflection wrapper.
				throw e.InnerException;
			}
		}
	}
}
