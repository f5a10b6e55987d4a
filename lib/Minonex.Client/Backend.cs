using System;
using Minonex.PEConnection;
using Minonex.WVH;

namespace Minonex.Client
{
	/// <summary>
	/// The command-line tools' engine connection: LogIn once, then call ProvEngine.
	/// </summary>
	public class Backend
	{
		private static ProvEngineConn m_ProvEngine;

		/// <summary>
		/// Logs in to the engine; it throws if the name or password is wrong.
		/// </summary>
		public static void LogIn(string user, string password)
		{
			ProvEngineConn conn = new ProvEngineConn();
			conn.SetLoginInfo(user, password, null, true);
			LoginInfo verified = conn.Login;
			m_ProvEngine = conn;
		}

		public static IProvEngineConn ProvEngine
		{
			get { return m_ProvEngine; }
		}
	}
}
