using System;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Web.Security;
using LanmeFen.UI.I18N;

namespace Minonex.CP
{
	/// <summary>
	/// The control panel's application (Global.asax): the string table, the
	/// principal of each request from its forms ticket, and the session's culture.
	/// </summary>
	public class Global : HttpApplication
	{
		protected void Application_Start(Object sender, EventArgs e)
		{
			Application[ResConsts.ResourceManager] =
				System.Resources.ResourceManager.CreateFileBasedResourceManager("unify", Server.MapPath("~/resources"), null);
			Application[ResConsts.ExactAppPath] = Server.MapPath("~");
		}

		/// <summary>
		/// The login page puts the login's role into the ticket's user data
		/// ("ispadmin", "reseller", "siteadmin", "useradmin"); the role router reads it back.
		/// </summary>
		protected void Application_AuthenticateRequest(Object sender, EventArgs e)
		{
			FormsIdentity identity = Context.User == null ? null : Context.User.Identity as FormsIdentity;
			if (identity != null && identity.IsAuthenticated)
				Context.User = new GenericPrincipal(identity, new string[] { identity.Ticket.UserData });
		}

		protected void Application_PreRequestHandlerExecute(Object sender, EventArgs e)
		{
			if (Context.Session == null)
				return;
			CultureInfo culture = Context.Session[ResConsts.Culture] as CultureInfo;
			if (culture != null)
				Thread.CurrentThread.CurrentUICulture = culture;
		}

		protected void Application_End(Object sender, EventArgs e)
		{
			System.Resources.ResourceManager strings = Application[ResConsts.ResourceManager] as System.Resources.ResourceManager;
			if (strings != null)
				strings.ReleaseAllResources();
		}
	}
}
