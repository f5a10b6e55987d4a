/*
 * Fakes the engine connection behind a control-panel session and checks how ServiceManager and a
 * FrontPage back end use it. SiteComponentEngine is a RealProxy for IProvEngineConn that records
 * every call and answers only two of them. LogIn puts its transparent proxy on a login stack in a
 * fresh in-process session and makes that context current. Tests that read the selected component
 * must set the proxy's Component before calling LogIn. Later asserts then read back the recorded
 * call messages.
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
using LanmeFen.WVH;
using Minonex.CP;
using Minonex.CP.Lib;
using Minonex.CP.services;
using Minonex.Services.FrontPage;
using Minonex.Services.PHP;
using Minonex.Services.w3svc;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// A site administrator's engine connection that holds one of the site's components
	// and records the calls made to it.
	public class SiteComponentEngine : RealProxy
	{
		/// <summary>
		/// The one component the fake serves; GetVirtualServiceComponent answers with it only when
		/// its key equals the call's first argument.
		/// </summary>
		public VirtualServiceComponentData Component;
		/// <summary>
		/// Every intercepted call message in arrival order, read back by Last.
		/// </summary>
		public ArrayList Calls = new ArrayList();

		public SiteComponentEngine() : base(typeof(IProvEngineConn))
		{
		}

		/// <summary>
		/// Property getters arrive under their accessor names, so reading Login is matched as
		/// "get_Login"; every other method returns null.
		/// </summary>
		public override IMessage Invoke(IMessage message)
		{
			IMethodCallMessage call = (IMethodCallMessage) message;
			Calls.Add(call);
			object result = null;
			if (call.MethodName == "get_Login")
				result = new LoginInfo("site1", LoginRole.SiteAdmin, SecondaryLoginRole.None);
			else if (call.MethodName == "GetVirtualServiceComponent" && Component.VirtualServiceComponentID.Equals(call.Args[0]))
				result = Component;
			// Wraps the result as the return value with no out arguments, keeping the caller's
			// call context.
			return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
		}

		/// <summary>
		/// Searching from the end gives the most recent call of that name, or null when none was
		/// made.
		/// </summary>
		public IMethodCallMessage Last(string method)
		{
			for (int i = Calls.Count - 1; i >= 0; i--)
			{
				IMethodCallMessage call = (IMethodCallMessage) Calls[i];
				if (call.MethodName == method)
					return call;
			}
			return null;
		}
	}

	public class FrontendPluginTests
	{
		// A control panel session logged in through the engine connection.
		static void LogIn(SiteComponentEngine engine)
		{
			// A worker request under the /admin virtual path, so a real HttpContext can exist
			// outside IIS.
			HttpContext context = new HttpContext(new SimpleWorkerRequest("/admin", "/tmp/", "siteadmin/default.aspx", "", new StringWriter()));
			SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("test",
				new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
				HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
			HttpContext.Current = context;
			// ConnectionManager keeps its session key private and static, so the test reads it by
			// reflection to store the stack where the panel code looks.
			string key = (string) typeof(ConnectionManager).GetField("STACK_KEY", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			Stack logins = new Stack();
			logins.Push(engine.GetTransparentProxy());
			context.Session[key] = logins;
		}

		[Fact]
		public void ServiceManagerFindsTheFrontEndOfTheKindAskedForAndItsConfigFollowsTheSite()
		{
			ServiceComponentID php = new ServiceComponentID("PHP", "2.0.0");
			Assert.IsType<PHPVirtualServiceComponent>(ServiceManager.GetVirtualServiceComponent(php));
			Assert.IsType<PHPComponentInstance>(ServiceManager.GetServiceComponentInstance(php));
			Assert.Null(ServiceManager.GetVirtualServiceComponent(new ServiceComponentID("php", "9.0.0")));
			Assert.Null(ServiceManager.GetVirtualServiceComponentUser(php));

			VirtualServiceComponentData site = new VirtualServiceComponentData();
			site.ComponentName = "php";
			site.ComponentVersion = "2.0.0";
			site.config = new EDictionary();
			site.config["PhpType"] = 2;
			PHPVirtualServiceComponent plugin = (PHPVirtualServiceComponent) ServiceManager.GetVirtualServiceComponent(site);
			// The plugin's Config is read from the site data passed in, so PhpType 2 comes
			// through.
			Assert.Equal(2, plugin.Config.PhpType);

			plugin.VirtualServiceComponentData = new VirtualServiceComponentData();
			// With new data lacking PhpType, Config is read again and falls back to 1.
			Assert.Equal(1, plugin.Config.PhpType);
		}

		[Fact]
		public void PluginPagesAndImagesAreAddressedInTheirAreasServiceFolder()
		{
			LogIn(new SiteComponentEngine());
			ServiceComponentData w3svc = new ServiceComponentData();
			w3svc.ComponentName = "w3svc";
			w3svc.ComponentVersion = "2.0.0";
			IPageNavigation server = ServiceManager.GetServiceComponent(w3svc);
			Assert.IsType<W3svcServiceComponent>(server);
			Assert.Equal("/admin/ispadmin/services/w3svc/webhosting.gif", server.IconURL);
			Assert.Equal("/admin/ispadmin/services/w3svc/list_parkeddomains.aspx", server.ShortcutURLs[0].Url);
			Assert.Equal("/admin/images/icons/service-manage.gif", server.ShortcutURLs[0].Image);
			// The server-level web component has shortcuts and an icon but no overview page.
			Assert.Null(server.OverviewPageURL);

			// WebHosting's site shortcuts: the services list one folder up, its usage pages in its own folder.
			ShortcutLink[] hosting = ServiceManager.GetVirtualService(new ServiceComponentID("WebHosting", "2.0.0")).ShortcutURLs;
			Assert.Equal("/admin/siteadmin/services/list.aspx", hosting[0].Url);
			Assert.Equal("/admin/siteadmin/services/WebHosting/BWUsage.aspx", hosting[2].Url);
		}

		[Fact]
		public void AWrapperCallsItsMethodsByNameOnTheSelectedSiteComponentAndStoresItsConfig()
		{
			SiteComponentEngine engine = new SiteComponentEngine();
			engine.Component = new VirtualServiceComponentData();
			engine.Component.VirtualServiceComponentID = new VirtualServiceComponentKey(7);
			engine.Component.config = new EDictionary();
			engine.Component.config["EnableAuthoring"] = false;
			LogIn(engine);
			// With no component selected in the login data, the back end has no config.
			Assert.Null(new FrontPageVSCBackend().Config);

			// Selecting key 7 lets the back end fetch the fake's component through
			// GetVirtualServiceComponent.
			Globals.LoginLevelData["SelectedVirtualServiceComponent"] = new VirtualServiceComponentKey(7);
			FrontPageVSCBackend backend = new FrontPageVSCBackend();
			Assert.False(backend.Config.EnableAuthoring);
			// A setting missing from the stored config reads as an empty string.
			Assert.Equal("", backend.Config.SMTPHost);

			backend.CheckFrontPageExtensions();
			IMethodCallMessage call = engine.Last("InvokeSvcMethodOnSite");
			Assert.Equal(new VirtualServiceComponentKey(7), call.Args[0]);
			Assert.Equal("CheckFrontPageExtensions", call.Args[1]);

			backend.Config.SMTPHost = "mail.site1.com";
			backend.SaveConfigChanges();
			call = engine.Last("SetVirtualServiceComponent");
			Assert.Equal(new VirtualServiceComponentKey(7), call.Args[0]);
			Assert.Equal("mail.site1.com", ((EDictionary) call.Args[1])["SMTPHost"]);
			// The saved dictionary carries the untouched EnableAuthoring as well as the changed
			// host, so the whole config is written back.
			Assert.Equal(false, ((EDictionary) call.Args[1])["EnableAuthoring"]);
		}
	}
}
