using System;
using System.Collections;
using System.Configuration.Install;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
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
			return ProgramTests.Run("InstallerHost", installer + " /sqlserver=(local) /scriptpath=\"" + Scripts + "\" " + parameters);
		}

		// The PE installer's first database installer creates its database on SQL Server and runs its scripts, which
		// SQL Server's stand-in does not all take (a column named Limit, a word of SQLite's): the install fails and
		// the rollback drops the database.
		[Fact]
		public void PeInstallersFirstDatabaseInstallerRunsItsScriptsOnSqlServerAndIsRolledBack()
		{
			string[] result = RunHost("Minonex.Setup.CommonPEInstallClasses.PEInstaller",
				"/customeremail=admin@localhost /PERootDir=/tmp");

			Assert.Equal(1, ProgramTests.ExitCode);
			Assert.Contains("DBInstaller::Install starts", result[0]);
			Assert.Contains("Failed to install database Minonex_ResourceManager on server (local)", result[0]);
			Assert.Contains("The Rollback phase completed successfully.", result[0]);
			Assert.Null(SqlServerFixture.Scalar("master", "SELECT name FROM sysdatabases WHERE name = 'Minonex_ResourceManager'"));
		}

		// The Ignite installer adds its table to the PE installer's configuration database, which is not there.
		[Fact]
		public void IgniteInstallerNeedsThePeInstallersConfigurationDatabase()
		{
			string[] result = RunHost("Minonex.Service.Ignite.PEInstaller.MainInstaller", "");

			Assert.Equal(1, ProgramTests.ExitCode);
			Assert.Contains("DBInstaller::Install starts", result[0]);
			Assert.Contains("Failed to install database Minonex_WVH_Configuration on server (local)", result[0]);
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
			Installer[] installers = new Installer[] { new ResourceManagerDBInstaller(),
				new ConfigurationDBInstaller("localhost"), new StatisticsDBInstaller(), new IgniteDBInstaller() };
			foreach (Installer installer in installers)
			{
				Invoke(installer, "PrepareForInstall", new Hashtable());
				IList files = (IList) installer.GetType().GetField("SQLCmdFiles",
					BindingFlags.Instance | BindingFlags.NonPublic).GetValue(installer);
				Assert.NotEmpty(files);
				foreach (string file in files)
				{
					Exception e = Assert.Throws<InstallException>(delegate
					{
						Invoke(installer, "ExecuteSQLCmdFile", new SqlConnection(), Path.Combine(Scripts, file));
					});
					Assert.IsType<InvalidOperationException>(Inner(e));
				}
			}
			Assert.True(File.Exists(Path.Combine(Scripts, "igniteServices.xml")));
		}

		// Mono's InstallException keeps its inner exception in a field of its own.
		private static Exception Inner(Exception e)
		{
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
				throw e.InnerException;
			}
		}
	}
}
