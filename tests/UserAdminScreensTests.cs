/*
 * Signs a site's user in to its own control panel with the test login and checks account viewing,
 * editing and password change against what the engine stores.
 */
using System;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// A site's user in its own control panel (/admin/useradmin), signed in behind the licence check.
	[Collection("Web")]
	public class UserAdminScreensTests
	{
		private WebFixture web;

		public UserAdminScreensTests(WebFixture web)
		{
			this.web = web;
		}

		/// <summary>A site with one user, made through the engine; the user's browser signed in.</summary>
		Browser User(string name)
		{
			// AddSite makes the site's administrator adm-<name> with password "pw", whose
			// connection adds the user below.
			web.AddSite(name);
			IProvEngineConn asSite = web.Engine("adm-" + name, "pw");
			UserInfo user = new UserInfo();
			user.User = new UserData();
			user.User.UserName = name;
			user.User.Password = "old-pw";
			user.User.Email = name + "@site.test";
			user.User.FullName = "User " + name;
			user.User.Enabled = true;
			asSite.AddUser(user);
			// Signs in through the test login page with the initial password.
			Browser browser = new Browser(web.Base).Get("login/testlogin.aspx?user=" + name + "&password=old-pw");
			Assert.Contains("signed in as useradmin", browser.Text);
			return browser;
		}


		[Fact]
		public void TheRouterSendsAUserToItsAccountWhichItCanViewAndEdit()
		{
			Browser user = User("ua1");
			user.Get("default.aspx");
			Assert.EndsWith("useradmin/", user.Location);
			Assert.Contains("Account Summary", user.Get("useradmin/default.aspx").Text);
			Assert.Contains("ua1@site.test", user.Get("useradmin/summary/overview.aspx").Page);

			user.Get("useradmin/summary/edit.aspx");
			// Posts the edit form with new phone, email and country; a successful save redirects
			// to the overview page.
			user.Post("useradmin/summary/edit.aspx", user.Field("phone"), "555-0100", user.Field("email"), "new@site.test", user.Field("country"), "us", user.Button("Save"), "Save");
			Assert.EndsWith("overview.aspx", user.Location);
			Assert.Equal("555-0100", web.Engine("adm-ua1", "pw").GetUserInfo(new UserKey("ua1")).User.Phone);
			Assert.Contains("new@site.test", user.Get("useradmin/summary/overview.aspx").Page);
		}

		[Fact]
		public void APasswordChangeRefusesAWrongOldPasswordAndAMismatchThenSignsInWithTheNewOne()
		{
			Browser user = User("ua2");
			user.Get("useradmin/summary/change_password.aspx");
			// The form page and the Save button's id are kept so that each attempt is posted from
			// the form as first loaded.
			string page = user.Page;
			string save = user.Button("Save");

			user.Post("useradmin/summary/change_password.aspx", user.Field("oldpassword"), "wrong", user.Field("password"), "new-pw", user.Field("confirm"), "new-pw", save, "Save");
			Assert.Contains("The old password is incorrect", user.Text);

			// Restoring Page builds the next post from the original form instead of the error
			// reply.
			user.Page = page;
			user.Post("useradmin/summary/change_password.aspx", user.Field("oldpassword"), "old-pw", user.Field("password"), "new-pw", user.Field("confirm"), "other", save, "Save");
			Assert.Contains("The passwords do not match", user.Text);

			user.Page = page;
			user.Post("useradmin/summary/change_password.aspx", user.Field("oldpassword"), "old-pw", user.Field("password"), "new-pw", user.Field("confirm"), "new-pw", save, "Save");
			Assert.EndsWith("default.aspx", user.Location);

			Browser again = new Browser(web.Base).Get("login/Login.aspx");
			// A real login with the new password; success reaches the licence check instead of a
			// failure message.
			again.Post("login/Login.aspx", "login$username", "ua2", "login$password", "new-pw", "login$language", "English (US)", "login$ctl09", "Log In");
			Assert.Contains("license", again.Text.ToLower());
			Assert.DoesNotContain("Login failed", again.Text);
		}
	}
}
