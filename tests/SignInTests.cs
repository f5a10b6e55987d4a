/*
 * Drives the admin control panel's sign-in and sign-out over HTTP against the shared web host. It
 * checks that anonymous requests are redirected to the login page and that bad credentials are
 * refused. It shows that the seeded admin stops at a licence page. The test login page then
 * reaches the role redirect that the login form cannot.
 */
using System;
using Xunit;

namespace Minonex.Tests
{
	// Sign-in, role dispatch and sign-out through the running web host.
	[Collection("Web")]
	public class SignInTests
	{
		private WebFixture web;

		public SignInTests(WebFixture web)
		{
			this.web = web;
		}

		/// <summary>
		/// The GET comes first so the post goes back with that page's form. The language value and
		/// the "Log In" button are posted alongside the credentials, as a browser submits them.
		/// </summary>
		Browser LoginWith(string user, string password)
		{
			Browser browser = new Browser(web.Base);
			browser.Get("login/Login.aspx");
			return browser.Post("login/Login.aspx", "login$username", user, "login$password", password,
				"login$language", "English (US)", "login$ctl09", "Log In");
		}

		[Fact]
		public void TheControlPanelSendsStrangersToTheLoginPage()
		{
			// An empty path is the panel root; a stranger gets a 302 to the login page instead of
			// content.
			Browser browser = new Browser(web.Base).Get("");
			Assert.Equal(302, browser.Status);
			Assert.Contains("/admin/login/Login.aspx", browser.Location);
			browser.Get("ispadmin/default.aspx");
			Assert.Contains("/admin/login/Login.aspx", browser.Location);
			Assert.Contains("Username", browser.Get("login/Login.aspx").Text);
		}

		[Fact]
		public void AnEmptyUsernameAndAWrongPasswordAreRefused()
		{
			Browser empty = LoginWith("", "x");
			Assert.Equal(200, empty.Status);
			Assert.Contains("Login failed", empty.Text);
			Assert.Contains("User name cannot be blank", empty.Page);

			Browser wrong = LoginWith("admin", "wrong");
			Assert.Equal(200, wrong.Status);
			Assert.Contains("Login failed", wrong.Text);
			Assert.Contains("login$password", wrong.Page);
		}

		[Fact]
		public void TheSeededAdminMeetsTheLicenceCheckAndCannotPassIt()
		{
			Browser admin = LoginWith("admin", "minonex");
			Assert.Equal(200, admin.Status);
			// The right password still ends on a licence page: a 200 with no redirect, and the ISP
			// admin area stays closed to this session.
			Assert.Contains("license", admin.Text.ToLower());
			Assert.Null(admin.Location);
			Assert.Contains("/admin/login/Login.aspx", admin.Get("ispadmin/default.aspx").Location);
		}

		[Fact]
		public void BehindTheCheckTheRoleRouterSendsTheIspAdminHomeAndSignOutEndsIt()
		{
			// The test login page signs in directly and names the resulting role in its text,
			// passing the licence page the form stops at.
			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=admin&password=minonex");
			Assert.Contains("signed in as ispadmin", admin.Text);

			admin.Get("default.aspx");
			Assert.Equal(302, admin.Status);
			Assert.EndsWith("ispadmin/", admin.Location);
			admin.Get("ispadmin/");
			Assert.Equal(200, admin.Status);
			Assert.Contains("Sites", admin.Text);
			Assert.Contains("Resellers", admin.Text);

			// The same browser is redirected to login afterwards, which shows that the session
			// itself ended.
			admin.Get("login/Logout.aspx");
			Assert.Equal(302, admin.Status);
			Assert.Contains("/admin/login/Login.aspx", admin.Get("ispadmin/default.aspx").Location);
		}
	}
}
