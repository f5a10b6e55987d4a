<%@ Application Language="C#" %>
<%@ Import Namespace="System.Globalization" %>
<%@ Import Namespace="System.Security.Principal" %>
<%@ Import Namespace="System.Web.Security" %>
<%@ Import Namespace="LanmeFen.UI.I18N" %>
<script runat="server">
// The control panel's application: the string table (resources/unify.resources) for GlobalStrings,
// the principal of each request from its forms ticket (the login page puts the login's role,
// "ispadmin", "reseller", "siteadmin" or "useradmin", into the ticket's user data; the role router
// reads it back), and the session's culture.
void Application_Start(object sender, EventArgs e)
{
	Application[ResConsts.ResourceManager] =
		System.Resources.ResourceManager.CreateFileBasedResourceManager("unify", Server.MapPath("~/resources"), null);
	Application[ResConsts.ExactAppPath] = Server.MapPath("~");
}

void Application_AuthenticateRequest(object sender, EventArgs e)
{
	FormsIdentity identity = Context.User == null ? null : Context.User.Identity as FormsIdentity;
	if (identity != null)
		Context.User = new GenericPrincipal(identity, new string[] { identity.Ticket.UserData });
}

void Application_PreRequestHandlerExecute(object sender, EventArgs e)
{
	CultureInfo culture = Context.Session == null ? null : Context.Session[ResConsts.Culture] as CultureInfo;
	if (culture != null)
		System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
}
</script>
