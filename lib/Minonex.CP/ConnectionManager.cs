using System;
using System.Collections;
using System.Globalization;
using System.Web;
using LanmeFen.UI.I18N;
using Minonex.PEConnection;
using Minonex.WVH;

namespace Minonex.CP
{
	/// <summary>
	/// The control panel's engine connections, kept in the session as a stack of
	/// logins: Login puts the administrator's own at the bottom, AutoLogin dives in
	/// as a child (a reseller, site or user) on top, Logout leaves the top one.
	/// Pages call the engine through the top one.
	/// </summary>
	public class ConnectionManager
	{
		private const string STACK_KEY = "ConnectionManager.Stack";

		/// <summary>The class of the engine connections.</summary>
		public static Type ProvEngineType
		{
			get { return typeof(ProvEngineConn); }
		}

		private static Stack Logins
		{
			get
			{
				Stack logins = HttpContext.Current.Session[STACK_KEY] as Stack;
				if (logins == null)
				{
					logins = new Stack();
					HttpContext.Current.Session[STACK_KEY] = logins;
				}
				return logins;
			}
		}

		/// <summary>
		/// Logs in: the engine verifies the name and password (it throws if they
		/// are wrong); the login replaces whatever the session held, and the
		/// session's strings follow the chosen language.
		/// </summary>
		public static void Login(string user, string password, string language)
		{
			ProvEngineConn conn = Connect(user, password, null);
			Logins.Clear();
			Logins.Push(conn);
			string cultureName = Language.INSTANCE.GetCILanguageName(language);
			HttpContext.Current.Session[ResConsts.Culture] = new CultureInfo(cultureName, false);
			HttpContext.Current.Session[ResConsts.CILetterCode] = cultureName;
		}

		/// <summary>
		/// Dives in as a child of the current login: the same administrator working
		/// on the named reseller, site or user.
		/// </summary>
		public static void AutoLogin(string child)
		{
			ProvEngineConn current = (ProvEngineConn) Logins.Peek();
			Logins.Push(Connect(current.User, current.Password, child));
		}

		private static ProvEngineConn Connect(string user, string password, string child)
		{
			ProvEngineConn conn = (ProvEngineConn) Activator.CreateInstance(ProvEngineType);
			conn.SetLoginInfo(user, password, child, true);
			LoginInfo verified = conn.Login;
			return conn;
		}

		public static bool IsAutoLoggedIn
		{
			get { return Logins.Count > 1; }
		}

		public static bool IsStackEmpty
		{
			get { return Logins.Count == 0; }
		}

		/// <summary>
		/// Leaves the top login: back to the parent after a dive-in, out after the last.
		/// </summary>
		public static void Logout()
		{
			if (Logins.Count > 0)
				((IProvEngineConn) Logins.Pop()).Logout();
		}

		public static IProvEngineConn CurrentProvEngine()
		{
			if (Logins.Count == 0)
				return null;
			return (IProvEngineConn) Logins.Peek();
		}
	}
}
