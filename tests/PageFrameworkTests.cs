/*
 * Runs tests of the control panel's page framework against a fake engine connection.
 * FakeConnection is a remoting proxy that answers the Login getter and GetSiteInfo, and returns
 * null for every other call. NewSession builds an HttpContext with an in-process session and puts
 * a fresh Stack under ConnectionManager's private STACK_KEY, so each LogIn push becomes a login
 * level of that session. NewSession must run before LogIn, because Logins is static and is
 * replaced by each call.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using Minonex.CP;
using Minonex.CP.Lib;
using Minonex.CP.Lib.Commands;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// An engine connection the test answers itself: its login, and the site it works on.
	public class FakeConnection : RealProxy
	{
		private LoginInfo m_Login;

		/// <summary>
		/// Passing the interface type lets the transparent proxy stand in for IProvEngineConn, so
		/// every call made on it arrives at Invoke.
		/// </summary>
		public FakeConnection(string user, LoginRole role, SecondaryLoginRole roles) : base(typeof(IProvEngineConn))
		{
			m_Login = new LoginInfo(user, role, roles);
		}

		public override IMessage Invoke(IMessage message)
		{
			IMethodCallMessage call = (IMethodCallMessage) message;
			object result = null;
			// A property read reaches Invoke as a call to its "get_" method.
			if (call.MethodName == "get_Login")
				result = m_Login;
			else if (call.MethodName == "GetSiteInfo")
			{
				SiteInfo site = new SiteInfo();
				site.Site = new SiteData();
				// The site's name comes from the login, so "site1" yields "site1.com".
				site.Site.Name = m_Login.user + ".com";
				// The site gets an empty array of services rather than null.
				site.Services = new VirtualServiceInfo[0];
				result = site;
			}
			// The message carries no out arguments and passes the caller's call context back.
			return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
		}

		public IProvEngineConn Connection
		{
			get { return (IProvEngineConn) GetTransparentProxy(); }
		}
	}

	/// <summary>
	/// The two roles are ORed flags, and the test checks that either one is enough.
	/// </summary>
	[SecRoleAccess(SecondaryLoginRole.superuser | SecondaryLoginRole.Operator)]
	public class OperatorsPage : ISPAdminPage
	{
	}

	public class PageFrameworkTests
	{
		static Stack Logins;

		// A session of the control panel whose login stack is the test's.
		static void NewSession()
		{
			HttpContext context = new HttpContext(new SimpleWorkerRequest("/admin", "/tmp/", "ispadmin/default.aspx", "", new StringWriter()));
			SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("test",
				new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
				HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
			HttpContext.Current = context;
			// The key is read by reflection, so the test's stack sits exactly where
			// ConnectionManager looks for it.
			string key = (string) typeof(ConnectionManager).GetField("STACK_KEY", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			Logins = new Stack();
			context.Session[key] = Logins;
		}

		static IProvEngineConn LogIn(string user, LoginRole role, SecondaryLoginRole roles)
		{
			IProvEngineConn conn = new FakeConnection(user, role, roles).Connection;
			Logins.Push(conn);
			return conn;
		}

		[Fact]
		public void RolesJoinedWithOrAreAlternativesTheLevelCountsAndTheAdministratorHoldsAll()
		{
			Type page = typeof(OperatorsPage);
			Assert.False(SecRoleAccess.IsGranted(new LoginInfo("a", LoginRole.ISPAdmin, SecondaryLoginRole.Operations), page));
			Assert.True(SecRoleAccess.IsGranted(new LoginInfo("a", LoginRole.ISPAdmin, SecondaryLoginRole.Operator), page));
			Assert.True(SecRoleAccess.IsGranted(new LoginInfo("a", LoginRole.ISPAdmin, SecondaryLoginRole.Administrator), page));
			Assert.True(SecRoleAccess.IsGranted(new LoginInfo("a", LoginRole.ISPAdmin, SecondaryLoginRole.None), typeof(ISPAdminPage)));
			Assert.True(SecRoleAccess.IsGranted(new LoginInfo("site1", LoginRole.SiteAdmin, SecondaryLoginRole.None), SecondaryLoginRole.SiteAdmin));
			Assert.False(SecRoleAccess.IsGranted(new LoginInfo("site1", LoginRole.SiteAdmin, SecondaryLoginRole.None), SecondaryLoginRole.ResellerAdmin));
		}

		[Fact]
		public void EachLoginLevelKeepsItsOwnDataAndADiveInStartsEmpty()
		{
			NewSession();
			LogIn("admin", LoginRole.ISPAdmin, SecondaryLoginRole.Administrator);
			Globals.LoginLevelData["siteName"] = "a.com";

			LogIn("site1", LoginRole.SiteAdmin, SecondaryLoginRole.None);
			// A pushed level does not see values stored by the level below it.
			Assert.Null(Globals.LoginLevelData["siteName"]);
			Globals.LoginLevelData["siteName"] = "b.com";
			Assert.Equal("admin", Globals.MasterUsername);
			Assert.Equal("site1", Globals.WorkingUsername);

			// Popping returns to the admin level, whose stored value is intact.
			Logins.Pop();
			Assert.Equal("a.com", Globals.LoginLevelData["siteName"]);

			LogIn("site2", LoginRole.SiteAdmin, SecondaryLoginRole.None);
			Assert.Null(Globals.LoginLevelData["siteName"]);

			// After the stack is cleared, logging in again as the same user still starts with
			// empty data.
			Logins.Clear();
			LogIn("admin", LoginRole.ISPAdmin, SecondaryLoginRole.Administrator);
			Assert.Null(Globals.LoginLevelData["siteName"]);
		}

		[Fact]
		public void EachAreaHasItsOwnMenuAndShowsTheLoginOnlyWhatItMayUse()
		{
			NewSession();
			LogIn("admin", LoginRole.ISPAdmin, SecondaryLoginRole.None);
			CommandBar[] menus = new CommandBar[] { CommandGlobals.ISPAdminControlPanel, CommandGlobals.OrgAdminControlPanel, CommandGlobals.UserAdminControlPanel };
			string[] areas = new string[] { "/ispadmin/", "/siteadmin/", "/useradmin/" };
			for (int i = 0; i < menus.Length; i++)
			{
				Assert.NotEmpty(menus[i].CommandBars);
				foreach (CommandBar section in menus[i].CommandBars)
				{
					foreach (Command command in section.Commands)
					{
						// "/admin" is the application path given to the worker request in
						// NewSession.
						Assert.StartsWith("/admin" + areas[i], command.NavigationUrl);
						Assert.Same(command, CommandGlobals.Commands[command.ID]);
					}
				}
			}

			Command addSite = CommandGlobals.Commands["add_site"];
			Command listSites = CommandGlobals.Commands["list_sites"];
			// Status follows the login on top of the stack, so the same Command object flips once
			// a Reseller level is pushed.
			Assert.False(addSite.Status());
			Assert.True(listSites.Status());
			LogIn("admin", LoginRole.ISPAdmin, SecondaryLoginRole.Reseller);
			Assert.True(addSite.Status());

			// A site password command is refused to an ISP login and granted only after a
			// SiteAdmin login replaces the stack.
			Assert.False(CommandGlobals.Commands["site_change_password"].Status());
			Logins.Clear();
			LogIn("site1", LoginRole.SiteAdmin, SecondaryLoginRole.None);
			Assert.True(CommandGlobals.Commands["site_change_password"].Status());
		}
	}
}
