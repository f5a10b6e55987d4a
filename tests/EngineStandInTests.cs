/*
 * Drives the engine as the ISP admin, as a dived-in reseller and as a site's own administrator. It
 * covers provisioning, paged lists, changes, deletion, asynchronous deletion, login, duplicate and
 * licence errors, and where a login may dive in. Helpers create organizations whose administrator
 * logs in as "adm-" plus the organization's name, with "pw-" plus that login as its password.
 * Expected failures are checked by the engine's exception type name through Code.
 */
using System;
using System.Threading;
using LanmeFen.DataBase;
using Minonex.PEConnection;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// The engine stand-in driven through ProvEngineConn, as the control panel and the CLI drive it.
	[Collection("Engine")]
	public class EngineStandInTests
	{
		private EngineFixture engine;

		public EngineStandInTests(EngineFixture engine)
		{
			this.engine = engine;
		}

		/// <summary>
		/// The password derives from the login, so "adm-s1.prov.test" connects with
		/// "pw-adm-s1.prov.test".
		/// </summary>
		static UserData Admin(string name)
		{
			UserData admin = new UserData();
			admin.UserName = name;
			admin.Password = "pw-" + name;
			admin.FullName = "Admin of " + name;
			return admin;
		}

		static void AddSite(IProvEngineConn conn, string name)
		{
			SiteInfo info = new SiteInfo();
			info.Site = new SiteData();
			info.Site.Name = name;
			info.Site.ContactEmail = "root@" + name;
			conn.AddSite(info, Admin("adm-" + name));
		}

		/// <summary>
		/// Returns the new reseller's key; sub-resellers are enabled.
		/// </summary>
		static OUKey AddReseller(IProvEngineConn conn, string name)
		{
			CreateResellerInfo info = new CreateResellerInfo();
			info.Reseller = new ResellerData();
			info.Reseller.Name = name;
			info.Reseller.EnableSubResellers = true;
			return conn.AddReseller(info, Admin("adm-" + name));
		}

		static string Code(SDPException e)
		{
			return e.ExcDetails.Type;
		}

		[Fact]
		public void AdminProvisionsListsSearchesChangesAndDeletes()
		{
			ProvEngineConn admin = engine.Admin();
			Assert.Equal(LoginRole.ISPAdmin, admin.Login.role);
			AddReseller(admin, "r1.prov.test");
			AddReseller(admin, "r2.prov.test");
			AddSite(admin, "s1.prov.test");
			AddSite(admin, "s2.prov.test");

			SearchObject byName = new SearchObject();
			byName.AddComparison(new Comparison("Name", CompareType.Like, "%.prov.test"));
			byName.OrderBy.Add(new SearchOrder("Name", false));
			byName.Limit = 1;
			byName.Offset = 1;
			// Two sites and two resellers match, but the site list counts only the sites. Offset 1
			// returning s1 shows that false sorts descending: s2 comes first, then s1.
			SiteDataList sites = admin.GetSiteDataList(byName);
			Assert.Equal(2, sites.totalCount);
			Assert.Equal("s1.prov.test", sites.sites[0].Name);
			// The reseller list counts both resellers, whatever page the search selects.
			Assert.Equal(2, admin.GetResellerInfoList(byName).totalCount);

			SiteData changed = admin.GetSiteInfo(new OUKey("s2.prov.test")).Site;
			changed.ContactName = "Someone";
			// The site is written back under the OUID it was read with.
			admin.SetSiteData(changed.OUID, changed);
			Assert.Equal("Someone", admin.GetSiteInfo(new OUKey("s2.prov.test")).Site.ContactName);

			admin.DeleteReseller(new OUKey("r2.prov.test"), true);
			byName.Offset = 0;
			// With the offset back at 0, only r1 remains after r2 is deleted.
			Assert.Equal(1, admin.GetResellerDataList(byName).totalCount);

			// the site's own administrator sees its site, and not the others
			ProvEngineConn siteAdmin = engine.Connect("adm-s1.prov.test", "pw-adm-s1.prov.test", null);
			Assert.Equal(LoginRole.SiteAdmin, siteAdmin.Login.role);
			Assert.Equal("s1.prov.test", siteAdmin.GetSiteInfo(new OUKey("s1.prov.test")).Site.Name);
			// Another organization's site is reported as no match, not as an access error.
			Assert.Equal("Minonex.WVH.DBNoMatchException",
				Code(Assert.Throws<SDPException>(() => siteAdmin.GetSiteInfo(new OUKey("s2.prov.test")))));
		}

		[Fact]
		public void AsyncDeleteReportsItsCompletionThroughTheActionLog()
		{
			ProvEngineConn admin = engine.Admin();
			AddSite(admin, "async.test");
			string id = admin.AsyncDeleteSite(new OUKey("async.test"), true);
			string transaction = id.Substring(id.IndexOf(':') + 1);
			for (int i = 0; i < 50 && !admin.CheckCompletion(id); i++)
				Thread.Sleep(100);
			Assert.True(admin.CheckCompletion(id));

			SearchObject search = new SearchObject();
			search.AddComparison("TransactionID", transaction);
			// The ISNULL comparison on ParentID keeps only the transaction's root entry.
			search.AddComparison(new Comparison("ParentID", CompareType.ISNULL, null));
			ActionLogList log = admin.GetActionLogList(search);
			Assert.Equal(1, log.totalCount);
			Assert.NotEqual(0, log.entries[0].LogLevel);
			// An EndTime past year 1, the DateTime default, and a nonzero LogLevel show that the
			// entry was finished.
			Assert.NotEqual(1, log.entries[0].EndTime.Year);
			Assert.Throws<SDPException>(() => admin.GetSiteInfo(new OUKey("async.test")));
		}

		[Fact]
		public void WrongPasswordsDuplicatesAndTheLicenceAreRefused()
		{
			Assert.Equal("Minonex.WVH.BadUserPasswordLoginException",
				Code(Assert.Throws<SDPException>(() => engine.Connect("admin", "wrong", null).VerifyLogin())));

			ProvEngineConn admin = engine.Admin();
			AddSite(admin, "dup.test");
			// Short names are compared case-insensitively, so "DUP.test" is a duplicate.
			Assert.Equal("Minonex.WVH.DuplicateShortnameException",
				Code(Assert.Throws<SDPException>(() => AddSite(admin, "DUP.test"))));
			// Licence validation fails in this engine.
			Assert.Equal("Minonex.WVH.LicenseValidationException",
				Code(Assert.Throws<SDPException>(() => admin.ValidateLicense())));
		}

		[Fact]
		public void DiveInWorksOnlyBelowTheLogin()
		{
			ProvEngineConn admin = engine.Admin();
			OUKey reseller = AddReseller(admin, "dive.test");
			ProvEngineConn asReseller = engine.Connect("admin", "minonex", "dive.test");
			Assert.Equal(LoginRole.ResellerAdmin, asReseller.Login.role);
			AddSite(asReseller, "under-dive.test");
			// Dived into the reseller, the site list counts only the site added under it.
			Assert.Equal(1, asReseller.GetSiteDataList(new SearchObject()).totalCount);

			ProvEngineConn resellerAdmin = engine.Connect("adm-dive.test", "pw-adm-dive.test", null);
			// The reseller's own administrator may not dive into a site outside its tree, nor into
			// "isp".
			Assert.Equal("Minonex.WVH.CannotAccessServicesException",
				Code(Assert.Throws<SDPException>(() => engine.Connect("adm-dive.test", "pw-adm-dive.test", "s1.prov.test").VerifyLogin())));
			Assert.Equal("Minonex.WVH.CannotAccessServicesException",
				Code(Assert.Throws<SDPException>(() => engine.Connect("adm-dive.test", "pw-adm-dive.test", "isp").VerifyLogin())));
		}
	}
}
