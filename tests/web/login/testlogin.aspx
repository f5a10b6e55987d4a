<%@ Page Language="C#" %>
<%@ Import Namespace="System.Web.Security" %>
<script runat="server">
// The tests' own sign-in: it logs in through ConnectionManager.Login as the login page does and hands out the
// forms ticket, without the licence check (which always refuses here). Only the tests' copy of the site has it.
void Page_Load(object sender, EventArgs e)
{
	string user = Request.QueryString["user"];
	Minonex.CP.ConnectionManager.Login(user, Request.QueryString["password"], "English (US)");
	string role = Minonex.CP.ConnectionManager.CurrentProvEngine().Login.role.ToString().ToLower();
	if (role == "reselleradmin")
		role = "reseller";
	FormsAuthenticationTicket ticket = new FormsAuthenticationTicket(1, user, DateTime.Now, DateTime.Now.AddMinutes(30), false, role);
	Response.Cookies.Add(new HttpCookie(FormsAuthentication.FormsCookieName, FormsAuthentication.Encrypt(ticket)));
	Response.Write("signed in as " + role);
}
</script>
