using System;
using System.Collections;
using System.Globalization;
using System.Web;
using LanmeFen.UI.I18N;
using Minonex.WVH;

namespace Minonex.CP.Lib
{
	/// <summary>
	/// What the control panel's pages share about the current request: the data kept
	/// for the current login level (a dive-in gets its own, dropped when it is left),
	/// who is logged in and what organization they work on, the product's features,
	/// and the paths of the areas, all taken from the application path.
	/// </summary>
	public class Globals
	{
		private const string LEVELS_KEY = "Globals.LoginLevels";

		/// <summary>
		/// One login level: the engine connection it works through and its data.
		/// </summary>
		private class LoginLevel
		{
			public IProvEngineConn Connection;
			public bool IsMaster;
			public Hashtable Data = new Hashtable();
		}

		#region Per-login data

		/// <summary>
		/// The levels seen in this session, in the order of ConnectionManager's
		/// stack: the first is the login itself, each dive-in lies above its parent.
		/// </summary>
		private static ArrayList Levels
		{
			get
			{
				ArrayList levels = HttpContext.Current.Session[LEVELS_KEY] as ArrayList;
				if (levels == null)
				{
					levels = new ArrayList();
					HttpContext.Current.Session[LEVELS_KEY] = levels;
				}
				return levels;
			}
		}

		/// <summary>
		/// The level of the current login. Leaving a dive-in drops the levels above
		/// its parent; a new dive-in starts empty, remembering the page it was
		/// entered from; a new login starts the list afresh.
		/// </summary>
		private static LoginLevel CurrentLevel
		{
			get
			{
				ArrayList levels = Levels;
				IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
				for (int i = levels.Count - 1; i >= 0; i--)
				{
					LoginLevel level = (LoginLevel) levels[i];
					if (level.Connection == conn)
					{
						levels.RemoveRange(i + 1, levels.Count - i - 1);
						return level;
					}
				}

				LoginLevel created = new LoginLevel();
				created.Connection = conn;
				if (conn == null || !ConnectionManager.IsAutoLoggedIn)
				{
					levels.Clear();
					created.IsMaster = conn != null;
				}
				else
				{
					Uri referrer = HttpContext.Current.Request.UrlReferrer;
					if (referrer != null)
						created.Data["AutoLoginReturnUrl"] = referrer.PathAndQuery;
				}
				levels.Add(created);
				return created;
			}
		}

		/// <summary>The data kept for the current login level.</summary>
		public static IDictionary LoginLevelData
		{
			get { return CurrentLevel.Data; }
		}

		/// <summary>Where to go back to when the current dive-in is left.</summary>
		public static string AutoLoginReturnUrl
		{
			get { return LoginLevelData["AutoLoginReturnUrl"] as string; }
		}

		public static bool IsAutoLoggedIn
		{
			get { return ConnectionManager.IsAutoLoggedIn; }
		}

		#endregion

		#region Who is logged in

		private static LoginInfo Login
		{
			get { return ConnectionManager.CurrentProvEngine().Login; }
		}

		/// <summary>The area a login level works in: ispadmin, siteadmin or useradmin.</summary>
		private static string AreaOf(LoginRole role)
		{
			switch (role)
			{
				case LoginRole.SiteAdmin:
				case LoginRole.Domain:
					return "siteadmin";
				case LoginRole.UserAdmin:
				case LoginRole.User:
					return "useradmin";
				default:
					return "ispadmin";
			}
		}

		/// <summary>The name the current login level works as.</summary>
		public static string WorkingUsername
		{
			get { return Login.user; }
		}

		/// <summary>The user record of the current login level.</summary>
		public static UserInfo WorkingUserInfo
		{
			get { return ConnectionManager.CurrentProvEngine().GetUserInfo(new UserKey(WorkingUsername)); }
		}

		/// <summary>
		/// The site the current login level works on, kept in the level's data
		/// (the site admin pages refresh it on each request).
		/// </summary>
		public static SiteInfo WorkingSiteInfo()
		{
			SiteInfo info = LoginLevelData["WorkingSiteInfo"] as SiteInfo;
			if (info == null)
			{
				info = ConnectionManager.CurrentProvEngine().GetSiteInfo(null);
				LoginLevelData["WorkingSiteInfo"] = info;
			}
			return info;
		}

		/// <summary>The name of the organization the current login level works on.</summary>
		public static string WorkingDomain
		{
			get
			{
				if (AreaOf(Login.role) == "ispadmin")
					return ResellerAdminGlobals.WorkingOU().Reseller.Name;
				return WorkingSiteInfo().Site.Name;
			}
		}

		/// <summary>One of the working site's service components, by its id.</summary>
		public static VirtualServiceComponentData GetSiteVSCData(int id)
		{
			foreach (VirtualServiceInfo service in WorkingSiteInfo().Services)
			{
				foreach (VirtualServiceComponentData component in service.VirtualServiceComponents)
				{
					if (component.VirtualServiceComponentID.ID == id)
						return component;
				}
			}
			return null;
		}

		private static LoginLevel MasterLevel
		{
			get
			{
				LoginLevel current = CurrentLevel;
				LoginLevel first = (LoginLevel) Levels[0];
				return first.IsMaster ? first : current;
			}
		}

		/// <summary>The name of the administrator who logged in, under any dive-in.</summary>
		public static string MasterUsername
		{
			get { return MasterLevel.Connection.Login.user; }
		}

		/// <summary>The organization of the administrator who logged in.</summary>
		public static OUKey MasterOUID
		{
			get
			{
				LoginLevel master = MasterLevel;
				OUKey key = master.Data["MasterOUID"] as OUKey;
				if (key == null)
				{
					IProvEngineConn conn = master.Connection;
					if (AreaOf(conn.Login.role) == "ispadmin")
						key = conn.GetResellerInfo(null).Reseller.OUID;
					else
						key = conn.GetSiteInfo(null).Site.OUID;
					master.Data["MasterOUID"] = key;
				}
				return key;
			}
		}

		/// <summary>An administrator of the ISP: its organization's or its systems administrator.</summary>
		public static bool IsISP
		{
			get { return Login.role == LoginRole.ISPAdmin || Login.role == LoginRole.Systems; }
		}

		public static bool IsOperations
		{
			get { return Login.IsOperations; }
		}

		public static bool IsSystems
		{
			get { return Login.IsSystems; }
		}

		/// <summary>Whether the login may sell: set up and change plans.</summary>
		public static bool IsMarketing
		{
			get { return SecRoleAccess.IsGranted(Login, SecondaryLoginRole.Salesman | SecondaryLoginRole.SalesAdmin); }
		}

		/// <summary>The client's time zone, in minutes behind UTC, as the login page read it.</summary>
		public static int ClientTimezoneOffset()
		{
			object offset = HttpContext.Current.Session["timezoneOffset"];
			if (offset == null)
				return 0;
			return (int) offset;
		}

		public static CultureInfo CurrentCulture
		{
			get { return GlobalStrings.GetCurrentCultureInfo(); }
		}

		#endregion

		#region Features of the product

		/// <summary>
		/// The licence check at login. It is always on: the engine keeps no
		/// licence, so a login stops at the licence form.
		/// </summary>
		public static bool HasLicensing
		{
			get { return true; }
		}

		/// <summary>Whether this is the single-server appliance (the installation's registry says).</summary>
		public static bool IsAppliance
		{
			get { return Constants.APPLIANCE_MODE; }
		}

		public static bool IsNotAppliance
		{
			get { return !IsAppliance; }
		}

		public static bool _IsAppliance()
		{
			return IsAppliance;
		}

		/// <summary>Sites and users get services from the catalogue.</summary>
		public static bool HasServices
		{
			get { return true; }
		}

		public static bool _HasServices()
		{
			return HasServices;
		}

		/// <summary>Servers are grouped in resource pools that services are placed in.</summary>
		public static bool HasPools
		{
			get { return true; }
		}

		/// <summary>Organizations carry a short name besides their domain name.</summary>
		public static bool HasShortName
		{
			get { return true; }
		}

		/// <summary>Administrators carry a role (UserData.Role).</summary>
		public static bool HasAdminRoles
		{
			get { return true; }
		}

		/// <summary>Sites are hosted on servers other than this one (not the appliance).</summary>
		public static bool _SupportsHostingServers()
		{
			return !IsAppliance;
		}

		/// <summary>The product the help and page formats are chosen for.</summary>
		public static string ProjectName
		{
			get { return IsAppliance ? "WEBppliance" : "Unify"; }
		}

		#endregion

		#region Paths

		/// <summary>The control panel's application path, e.g. "/admin".</summary>
		public static string ApplicationPath
		{
			get { return HttpContext.Current.Request.ApplicationPath.TrimEnd('/'); }
		}

		/// <summary>The control panel's folder on disk.</summary>
		public static string ExactApplicationPath
		{
			get { return HttpContext.Current.Request.PhysicalApplicationPath.TrimEnd('/', '\\'); }
		}

		public static string ISPAdminPath
		{
			get { return ApplicationPath + "/ispadmin"; }
		}

		public static string ResellerAdminPath
		{
			get { return ISPAdminPath; }
		}

		public static string OrgAdminPath
		{
			get { return ApplicationPath + "/siteadmin"; }
		}

		public static string UserAdminPath
		{
			get { return ApplicationPath + "/useradmin"; }
		}

		public static string LoginPath
		{
			get { return ApplicationPath + "/login/Login.aspx"; }
		}

		/// <summary>The home of the current login level's area.</summary>
		public static string CurrentRootPath
		{
			get { return ApplicationPath + "/" + AreaOf(Login.role) + "/"; }
		}

		public static string ImagePath
		{
			get { return ApplicationPath + "/images"; }
		}

		public static string AddImagePath(string image)
		{
			return ImagePath + "/" + image;
		}

		public static string CssPath
		{
			get { return ApplicationPath; }
		}

		/// <summary>A page shown inside the site admin's frame.</summary>
		public static string GetFramePath(string url)
		{
			return OrgAdminPath + "/frame.aspx?DestUrl=" + HttpUtility.UrlEncode(url);
		}

		#endregion
	}
}
