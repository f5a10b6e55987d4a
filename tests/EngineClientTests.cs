using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Web;
using System.Web.SessionState;
using Minonex.CP;
using Minonex.PEConnection;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// An engine the test serves itself over remoting: it records each Invoke_2 and
	// answers VerifyLogin from its own table of logins.
	public class RecordingEngine : MarshalByRefObject, IProvEngineService
	{
		/// <summary>
		/// Shared by every test and every remote call, and never cleared. Each entry holds user,
		/// password, child name, method and args, in that order.
		/// </summary>
		public static ArrayList Calls = new ArrayList();

		// Like the engine, it hands its errors back as SDPException with their details.
		public object Invoke_2(string user, string password, string childName, Guid actionId, string method, object[] args)
		{
			try
			{
				return Answer(user, password, childName, method, args);
			}
			catch (Exception e)
			{
				// Any exception Answer throws, including the WVHException for a wrong password,
				// reaches the caller as an SDPException built from the wrapped details, whose Type
				// keeps the original exception's type name.
				throw new SDPException(SDPException.Wrap(e).ExcDetails);
			}
		}

		object Answer(string user, string password, string childName, string method, object[] args)
		{
			// The call is recorded before the password check, so refused logins show up in Calls
			// too.
			lock (Calls)
				Calls.Add(new object[] { user, password, childName, method, args });
			// Only "secret" is accepted, which is how the session test's "wrong" password fails.
			if (password != "secret")
				throw new WVHException("Invalid user name or password");
			if (method == "VerifyLogin")
				return new LoginInfo(childName == null ? user : childName, LoginRole.ISPAdmin, SecondaryLoginRole.None);
			if (method == "GetSiteInfo")
			{
				SiteInfo info = new SiteInfo();
				info.Site = new SiteData();
				// Echoes the key's name so the test can see the argument made the round trip.
				info.Site.Name = ((OUKey) args[0]).Name;
				return info;
			}
			if (method == "DeleteSite")
				throw new UpdateOrgErrorException("cannot delete " + ((OUKey) args[0]).Name);
			return null;
		}
	}

	public class EngineClientTests
	{
		static EngineClientTests()
		{
			// Binding to port 0 lets the system pick an unused port, which is read back and
			// released for the channel to take.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint) probe.LocalEndpoint).Port;
			probe.Stop();
			Hashtable props = new Hashtable();
			props["port"] = port;
			props["bindTo"] = "127.0.0.1";
			props["name"] = "testengine";
			// The channel listens only on the loopback address given in bindTo.
			ChannelServices.RegisterChannel(new TcpChannel(props, null, null), false);
			RemotingConfiguration.RegisterWellKnownServiceType(typeof(RecordingEngine), "TestEngine", WellKnownObjectMode.Singleton);
			// The path must match the "TestEngine" URI registered just above.
			Url = "tcp://localhost:" + port + "/TestEngine";
		}

		static string Url;

		public EngineClientTests()
		{
			Environment.SetEnvironmentVariable("MINONEX_PROVENGINE_URL", Url);
		}

		static object[] LastCall()
		{
			// Takes the same lock as Answer. With no calls recorded, the index is -1 and ArrayList
			// throws.
			lock (RecordingEngine.Calls)
				return (object[]) RecordingEngine.Calls[RecordingEngine.Calls.Count - 1];
		}

		[Fact]
		public void TypedCallsReachTheEngineByNameWithTheLoginAndBringResultsBack()
		{
			ProvEngineConn conn = new ProvEngineConn();
			conn.SetLoginInfo("admin", "secret", "site1", true);

			SiteInfo info = conn.GetSiteInfo(new OUKey("site1.com"));

			Assert.Equal("site1.com", info.Site.Name);
			object[] call = LastCall();
			Assert.Equal("admin", call[0]);
			Assert.Equal("secret", call[1]);
			Assert.Equal("site1", call[2]);
			Assert.Equal("GetSiteInfo", call[3]);
			Assert.Equal(new OUKey("site1.com"), ((object[]) call[4])[0]);
			Assert.Equal("site1", conn.Login.user);
		}

		[Fact]
		public void EngineErrorsComeBackAsTheirOwnException()
		{
			ProvEngineConn conn = new ProvEngineConn();
			conn.SetLoginInfo("admin", "secret", null, true);

			SDPException e = Assert.Throws<SDPException>(() => conn.DeleteSite(new OUKey("x.com"), true));
			Assert.Equal("Minonex.WVH.UpdateOrgErrorException", e.ExcDetails.Type);
			Assert.Contains("cannot delete x.com", e.Message);
			Assert.Equal("DeleteSite", LastCall()[3]);
		}

		static void NewSession()
		{
			// HttpContext.Current is pointed at a fresh context with a new empty session, so
			// logins left over from other tests are gone.
			HttpContext context = new HttpContext(new HttpRequest("", "http://localhost/admin/", ""), new HttpResponse(new StringWriter()));
			SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("test",
				new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
				HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
			HttpContext.Current = context;
		}

		[Fact]
		public void LoginsStackUpWithDiveInsAndUnwindOnLogout()
		{
			NewSession();
			Assert.True(ConnectionManager.IsStackEmpty);
			// A refused login must leave nothing on the stack.
			Assert.Throws<SDPException>(() => ConnectionManager.Login("admin", "wrong", "English (US)"));
			Assert.True(ConnectionManager.IsStackEmpty);

			ConnectionManager.Login("admin", "secret", "English (US)");
			Assert.False(ConnectionManager.IsAutoLoggedIn);
			// Each AutoLogin pushes a dive-in on top of the current login, and Logout pops them in
			// reverse order.
			ConnectionManager.AutoLogin("reseller1");
			ConnectionManager.AutoLogin("site1.com");
			Assert.True(ConnectionManager.IsAutoLoggedIn);
			Assert.Equal("site1.com", ConnectionManager.CurrentProvEngine().Login.user);
			// The language name given at Login ends up as its culture code in the session.
			Assert.Equal("en-US", HttpContext.Current.Session["CICode"]);

			ConnectionManager.Logout();
			Assert.Equal("reseller1", ConnectionManager.CurrentProvEngine().Login.user);
			ConnectionManager.Logout();
			Assert.False(ConnectionManager.IsAutoLoggedIn);
			Assert.Equal("admin", ConnectionManager.CurrentProvEngine().Login.user);
			ConnectionManager.Logout();
			Assert.True(ConnectionManager.IsStackEmpty);
			Assert.Null(ConnectionManager.CurrentProvEngine());
			// Logout on an empty stack must not throw.
			ConnectionManager.Logout();
		}
	}
}
