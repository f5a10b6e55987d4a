/*
 * Runs each wwpcli tool as a child process under mono, with the engine's URL in its environment,
 * and then checks through the fixture's admin connection what the tool changed. Every test shares
 * one engine through the "Engine" collection, and the jobs depend on one another: Job01 adds the
 * templates, which later jobs build orgs and resellers from, and later jobs update, export, import
 * and finally delete what earlier ones made. ByNameOrderer supplies that order. Run collects every
 * output into one string and leaves the last exit code in a field for the assertions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Minonex.PEConnection;
using Minonex.ResourceManager;
using Minonex.WVH;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace Minonex.Tests
{
	// Runs a class's tests in the order of their names.
	public class ByNameOrderer : ITestCaseOrderer
	{
		/// <summary>
		/// Compares method names ordinally, so the zero-padded numbers keep Job09 before Job10
		/// (unpadded, "Job10" would sort before "Job2"). Names beginning with U or W sort after
		/// every "Job" name, so the usage and wrong-password tests run only after Job24 has deleted
		/// everything.
		/// </summary>
		public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
		{
			List<TTestCase> sorted = new List<TTestCase>(testCases);
			sorted.Sort(delegate(TTestCase a, TTestCase b) { return String.CompareOrdinal(a.TestMethod.Method.Name, b.TestMethod.Method.Name); });
			return sorted;
		}
	}

	// The wwpcli tools (programs/AddObject, GetInfoObject, UpdateObj, ExportObj, ImportObj,
	// OperationDelete) run as a user runs them, on the XML files of tests/data/cli, against the
	// engine stand-in. The jobs follow one another as in a user's session: each works on what
	// the ones before it made (two items each), so they run in the order of their names.
	[Collection("Engine")]
	[TestCaseOrderer("Minonex.Tests.ByNameOrderer", "Minonex.Tests")]
	public class CliTests
	{
		/// <summary>
		/// Gives each child process its URL, and gives the tests the admin connection they use to
		/// check results.
		/// </summary>
		EngineFixture engine;
		/// <summary>
		/// Set by Run after each file, so after a run of several files it holds only the last
		/// file's exit code.
		/// </summary>
		int exitCode;

		public CliTests(EngineFixture engine)
		{
			this.engine = engine;
		}

		// Runs the tool on each file as admin; returns the outputs joined. exitCode: the last run's.
		string Run(string program, string type, string password, params string[] files)
		{
			// Points at the tool's built net48 executable under the repository root, which mono
			// then runs.
			string exe = Path.Combine(ProgramTests.Root, "programs", program, "bin", "Debug", "net48", program + ".exe");
			string output = "";
			foreach (string file in files)
			{
				string xml = Path.Combine(Path.Combine(ProgramTests.Root, "tests/data/cli"), file);
				// Passes the type, the full path of the XML file and the admin login; the
				// executable and XML paths are quoted so that spaces in them survive.
				ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" -t " + type + " -f \"" + xml + "\" -u admin -p " + password);
				// UseShellExecute must be false for the redirections and EnvironmentVariables
				// below to take effect.
				info.UseShellExecute = false;
				info.RedirectStandardOutput = true;
				info.RedirectStandardError = true;
				info.EnvironmentVariables["MINONEX_PROVENGINE_URL"] = engine.Url;
				using (Process p = Process.Start(info))
				{
					// Reads stdout to its end, then stderr, and appends both to what earlier files
					// produced, so one assertion can match text from any of them.
					output += p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
					// ExitCode can be read only after the process has exited.
					p.WaitForExit();
					exitCode = p.ExitCode;
				}
				// Throws only for the real password on a file whose name lacks "missing". The
				// refusal runs, such as "org-add-missing.xml", and the "wrong" password runs get
				// their output and exit code back for the test to assert on.
				if (exitCode != 0 && password == "minonex" && file.IndexOf("missing") < 0)
					throw new Exception(program + " " + file + " exited " + exitCode + ":\n" + output);
			}
			return output;
		}

		// A value of the site's component's config; "none" if the site lacks the component.
		static object Component(VirtualServiceInfo service, string name, string key)
		{
			// Returns the first component whose name matches. The "none" below lets a test tell a
			// missing component apart from a null config value.
			foreach (VirtualServiceComponentData c in service.VirtualServiceComponents)
			{
				if (c.ComponentName == name)
					return c.config[key];
			}
			return "none";
		}

		/// <summary>
		/// Returns the limit of the first quota whose type name matches. With none, it returns
		/// null, so the assertion fails instead of throwing.
		/// </summary>
		static double? Limit(QuotaData[] quotas, string name)
		{
			foreach (QuotaData q in quotas)
			{
				if (q.quotaTypeData.name == name)
					return q.limit;
			}
			return null;
		}

		[Fact]
		public void Job01_AddObjAddsTemplates()
		{
			// Job02, Job06 and Job11 build on these two plans. The site plan's DiskQuota of 100 is
			// what the orgs made in Job02 show.
			Run("AddObject", "template", "minonex", "template-add-SitePlan.xml", "template-add-ResellerPlan.xml");

			ServicePlanConfigInfo site = engine.Admin().GetSiteTemplateInfo(new PlanDefKey("CliSitePlan")).ServicePlanConfigs[0];
			Assert.Equal(100, site.ServicePlanConfig.config["DiskQuota"]);
			Assert.Equal(2, site.ServiceComponentPlanConfigs.Length);
			ResellerPlanInfo reseller = engine.Admin().GetResellerTemplateInfo(new PlanDefKey("CliResellerPlan"));
			Assert.Equal(2, reseller.ServicePlanConfigs[0].ServicePlanConfig.config.Count);
		}

		[Fact]
		public void Job02_AddObjAddsOrgsFromTheirTemplate()
		{
			// The 100 and 50 checked below match CliSitePlan's DiskQuota and the MaxConnections
			// that Job06 finds in its output.
			Run("AddObject", "org", "minonex", "org-add-1.xml", "org-add-2.xml");

			SiteInfo one = engine.Admin().GetSiteInfo(new OUKey("clione"));
			SiteInfo two = engine.Admin().GetSiteInfo(new OUKey("clitwo"));
			Assert.Equal("clioneadmin", one.Site.AdminUserName);
			Assert.Equal(100, one.Services[0].VirtualService.config["DiskQuota"]);
			Assert.Equal(50, Component(one.Services[0], "w3svc", "MaxConnections"));
			Assert.Equal(false, one.Services[0].VirtualService.config["IsIpbased"]);
			Assert.Equal(true, two.Services[0].VirtualService.config["IsIpbased"]);
			Assert.Equal(false, two.Services[0].VirtualService.config["IPSelection"]);
		}

		[Fact]
		public void Job03_AddObjAddsResellersWithTheirTemplatesCapacity()
		{
			// The 1000 DiskSpace matches what Job06 lists for the templates; Job13 moves it to
			// 1005.
			Run("AddObject", "reseller", "minonex", "reseller-add-1.xml", "reseller-add-2.xml");

			ResellerInfo one = engine.Admin().GetResellerInfo(new OUKey("clires1"));
			Assert.Equal("clires1admin", one.Reseller.AdminUserName);
			Assert.True(one.Reseller.AdministrativeAccess);
			Assert.Equal(1000, Limit(one.Services[0].Quotas, "DiskSpace"));
			Assert.Equal("CLI Reseller 2", engine.Admin().GetResellerInfo(new OUKey("clires2")).Reseller.DisplayName);
		}

		[Fact]
		public void Job04_AddObjAddsUsersToASite()
		{
			// Logging in as cliuser1 shows that the password in the XML file was set, not only the
			// user's data.
			Run("AddObject", "user", "minonex", "user-add-1.xml", "user-add-2.xml");

			UserData two = engine.Admin().GetUserInfo(new UserKey("cliuser2")).User;
			Assert.Equal("cli-one.example", two.OUName);
			Assert.Equal("CLI User 2", two.FullName);
			engine.Connect("cliuser1", "user-secret-1", null).VerifyLogin();
		}

		[Fact]
		public void Job05_AddObjRefusesAnIpBasedOrgWithoutIPSelection()
		{
			// Run does not throw here because of "missing" in the file name. That clithree cannot
			// be found shows the refused org was not added at all.
			string output = Run("AddObject", "org", "minonex", "org-add-missing.xml");

			Assert.Equal(1, exitCode);
			Assert.Contains("An error was encountered while reading property", output);
			Assert.Throws<SDPException>(() => engine.Admin().GetSiteInfo(new OUKey("clithree")));
		}

		[Fact]
		public void Job06_GetInfoObjShowsTemplates()
		{
			// The tool prints name[value] pairs, which the assertions match as substrings.
			string output = Run("GetInfoObject", "template", "minonex", "template-1.xml", "template-2.xml");

			Assert.Contains("name[CliSitePlan]", output);
			Assert.Contains("MaxConnections[50]", output);
			Assert.Contains("name[CliResellerPlan]", output);
			Assert.Contains("DiskSpace[1000]", output);
		}

		[Fact]
		public void Job07_GetInfoObjShowsOrgs()
		{
			string output = Run("GetInfoObject", "org", "minonex", "org-1.xml", "org-2.xml");

			Assert.Contains("shortname[clione]", output);
			Assert.Contains("contactname[Ann Admin]", output);
			Assert.Contains("IsIpbased[False]", output);
			Assert.Contains("shortname[clitwo]", output);
			Assert.Contains("IsIpbased[True]", output);
		}

		[Fact]
		public void Job08_GetInfoObjShowsResellers()
		{
			string output = Run("GetInfoObject", "reseller", "minonex", "reseller-1.xml", "reseller-2.xml");

			Assert.Contains("shortname[clires1]", output);
			Assert.Contains("shortname[clires2]", output);
			Assert.Contains("DiskSpace->", output);
			Assert.Contains("[0] Component WebHosting 2.0.0", output);
		}

		[Fact]
		public void Job09_GetInfoObjShowsUsers()
		{
			string output = Run("GetInfoObject", "user", "minonex", "user-1.xml", "user-2.xml");

			Assert.Contains("username[cliuser1]", output);
			Assert.Contains("fullname[CLI User 2]", output);
			Assert.Contains("site[cli-one.example]", output);
		}

		[Fact]
		public void Job10_GetInfoObjRefusesAUserWithoutUserName()
		{
			// This is a refusal while reading the input: the message names the missing UserName.
			string output = Run("GetInfoObject", "user", "minonex", "user-missing.xml");

			Assert.Equal(1, exitCode);
			Assert.Contains("Could not obtain value for UserName.", output);
		}

		[Fact]
		public void Job11_UpdateObjChangesTemplates()
		{
			// DiskQuota goes from 100 to 150 and the component configs from 2 to 3 compared with
			// Job01, and the reseller plan ends up disabled.
			Run("UpdateObj", "template", "minonex", "template-update-1.xml", "template-update-2.xml");

			SitePlanInfo site = engine.Admin().GetSiteTemplateInfo(new PlanDefKey("CliSitePlan"));
			Assert.Equal("Sites with the File Manager", site.Plan.Description);
			Assert.Equal(150, site.ServicePlanConfigs[0].ServicePlanConfig.config["DiskQuota"]);
			Assert.Equal(1000, site.ServicePlanConfigs[0].ServicePlanConfig.config["BandwidthQuota"]);
			Assert.Equal(3, site.ServicePlanConfigs[0].ServiceComponentPlanConfigs.Length);
			Assert.False(engine.Admin().GetResellerTemplateInfo(new PlanDefKey("CliResellerPlan")).Plan.Enabled);
		}

		[Fact]
		public void Job12_UpdateObjChangesOrgsAndTheirComponents()
		{
			// For clione, DiskQuota goes from 100 to 200 and MaxConnections from 50 to 80, and a
			// filemanager component appears. clitwo no longer has w3svc, so Component returns
			// "none".
			Run("UpdateObj", "org", "minonex", "org-update-1.xml", "org-update-2.xml");

			SiteInfo one = engine.Admin().GetSiteInfo(new OUKey("clione"));
			SiteInfo two = engine.Admin().GetSiteInfo(new OUKey("clitwo"));
			Assert.Equal("Ann Other", one.Site.ContactName);
			Assert.Equal(200, one.Services[0].VirtualService.config["DiskQuota"]);
			Assert.Equal(80, Component(one.Services[0], "w3svc", "MaxConnections"));
			Assert.Equal("/www", Component(one.Services[0], "filemanager", "StartFolder"));
			Assert.Equal(500, two.Services[0].VirtualService.config["BandwidthQuota"]);
			Assert.Equal("none", Component(two.Services[0], "w3svc", "MaxConnections"));
		}

		[Fact]
		public void Job13_UpdateObjChangesResellersAndSellsThemCapacity()
		{
			// clires1's DiskSpace goes from the 1000 of Job03 to 1005.
			Run("UpdateObj", "reseller", "minonex", "reseller-update-1.xml", "reseller-update-2.xml");

			IProvEngine admin = engine.Admin();
			Assert.Equal("CLI Reseller 1 (changed)", admin.GetResellerInfo(new OUKey("clires1")).Reseller.DisplayName);
			Assert.Equal(1005, Limit(admin.GetResellerCapacity(new OUKey("clires1"), null)[0].Quotas, "DiskSpace"));
			Assert.Equal(1010, Limit(admin.GetResellerCapacity(new OUKey("clires2"), null)[0].Quotas, "DiskSpace"));
		}

		[Fact]
		public void Job14_UpdateObjChangesUsers()
		{
			Run("UpdateObj", "user", "minonex", "user-update-1.xml", "user-update-2.xml");

			UserData one = engine.Admin().GetUserInfo(new UserKey("cliuser1")).User;
			Assert.Equal("CLI User 1 (changed)", one.FullName);
			Assert.Equal("555-0301", one.Phone);
			Assert.Equal("user1@cli-one.example", one.Email);
		}

		[Fact]
		public void Job15_UpdateObjRefusesAnOrgWithoutAdmin()
		{
			// Refused because the org file lacks its generalinfo or admin tag.
			string output = Run("UpdateObj", "org", "minonex", "org-update-missing.xml");

			Assert.Equal(1, exitCode);
			Assert.Contains("tag generalinfo or admin is abscent", output);
		}

		[Fact]
		public void Job16_ExportObjExportsOrgs()
		{
			// Job18 imports the same org-export.xml, so what is exported here is what it brings
			// back.
			Run("ExportObj", "org", "minonex", "org-export.xml");

			List<string> exported = new List<string>();
			foreach (ExportImportData data in engine.Admin().GetExportList(null).entries)
				exported.Add(data.OUName);
			Assert.Contains("clione", exported);
			Assert.Contains("clitwo", exported);
		}

		[Fact]
		public void Job17_ExportObjRefusesAnOrgWithoutShortName()
		{
			string output = Run("ExportObj", "org", "minonex", "org-export-missing.xml");

			Assert.Equal(1, exitCode);
			Assert.Contains("An error was encountered while performing the operation", output);
		}

		// Sites that still exist get the exported configuration of their services back.
		[Fact]
		public void Job18_ImportObjBringsBackTheExportedConfiguration()
		{
			// DiskQuota is set to 1 on both sites so that the import's effect can be seen.
			IProvEngine admin = engine.Admin();
			foreach (string name in new string[] { "clione", "clitwo" })
			{
				SiteInfo site = admin.GetSiteInfo(new OUKey(name));
				site.Services[0].VirtualService.config["DiskQuota"] = 1;
				admin.SiteUpdateServices(new OUKey(name), site.Services);
			}

			Run("ImportObj", "org", "minonex", "org-export.xml");

			// 200 is clione's value from Job12 and 100 is clitwo's from Job02, which shows the
			// export caught the state after Job12.
			Assert.Equal(200, admin.GetSiteInfo(new OUKey("clione")).Services[0].VirtualService.config["DiskQuota"]);
			Assert.Equal(100, admin.GetSiteInfo(new OUKey("clitwo")).Services[0].VirtualService.config["DiskQuota"]);
		}

		[Fact]
		public void Job19_ImportObjRefusesAnOrgWithoutShortName()
		{
			string output = Run("ImportObj", "org", "minonex", "org-export-missing.xml");

			Assert.Equal(1, exitCode);
			Assert.Contains("An error was encountered while performing the operation", output);
		}

		[Fact]
		public void Job20_DeleteObjDeletesUsers()
		{
			// The deletes run in the reverse order of the adds: users, resellers, orgs, then
			// templates. A lookup that throws SDPException shows the item is gone.
			Run("OperationDelete", "user", "minonex", "user-1.xml", "user-2.xml");

			Assert.Throws<SDPException>(() => engine.Admin().GetUserInfo(new UserKey("cliuser1")));
			Assert.Throws<SDPException>(() => engine.Admin().GetUserInfo(new UserKey("cliuser2")));
		}

		[Fact]
		public void Job21_DeleteObjDeletesResellers()
		{
			Run("OperationDelete", "reseller", "minonex", "reseller-1.xml", "reseller-2.xml");

			Assert.Throws<SDPException>(() => engine.Admin().GetResellerInfo(new OUKey("clires1")));
			Assert.Throws<SDPException>(() => engine.Admin().GetResellerInfo(new OUKey("clires2")));
		}

		[Fact]
		public void Job22_DeleteObjDeletesOrgs()
		{
			Run("OperationDelete", "org", "minonex", "org-1.xml", "org-2.xml");

			Assert.Throws<SDPException>(() => engine.Admin().GetSiteInfo(new OUKey("clione")));
			Assert.Throws<SDPException>(() => engine.Admin().GetSiteInfo(new OUKey("clitwo")));
		}

		[Fact]
		public void Job23_DeleteObjDeletesTemplates()
		{
			Run("OperationDelete", "template", "minonex", "template-1.xml", "template-2.xml");

			Assert.Throws<SDPException>(() => engine.Admin().GetSiteTemplateInfo(new PlanDefKey("CliSitePlan")));
			Assert.Throws<SDPException>(() => engine.Admin().GetResellerTemplateInfo(new PlanDefKey("CliResellerPlan")));
		}

		[Fact]
		public void Job24_DeleteObjRefusesATemplateWithoutName()
		{
			// Runs after the templates are gone; the refusal comes from reading the file's missing
			// Name.
			string output = Run("OperationDelete", "template", "minonex", "template-missing.xml");

			Assert.Equal(1, exitCode);
			Assert.Contains("Could not obtain value for Name.", output);
		}

		// Each tool logs in first: a wrong password ends it there, with the error and exit code 1.
		[Theory]
		[InlineData("AddObject", "user", "user-add-1.xml")]
		[InlineData("GetInfoObject", "org", "org-1.xml")]
		[InlineData("UpdateObj", "user", "user-update-1.xml")]
		[InlineData("ExportObj", "org", "org-export.xml")]
		[InlineData("ImportObj", "org", "org-export.xml")]
		[InlineData("OperationDelete", "template", "template-1.xml")]
		public void WrongPasswordIsRefusedAtLogIn(string program, string type, string file)
		{
			// The password "wrong" keeps Run from throwing, so the failed login can be checked
			// here.
			string output = Run(program, type, "wrong", file);

			Assert.Equal(1, exitCode);
			Assert.Contains("An error was encountered while performing the operation", output);
			Assert.Contains("Minonex.Client.Backend.LogIn", output);
		}

		[Fact]
		public void UsageIsShownWithoutTheLogin()
		{
			// Gives no -u or -p, and the usage text is expected back with exit code 1.
			string[] result = ProgramTests.Run("UpdateObj", "-t org -f org-1.xml");

			Assert.Equal(1, ProgramTests.ExitCode);
			Assert.Contains("Usage: UpdateObj.exe -t <org | reseller | user | template>", result[0]);
		}
	}
}
