using System;
using Minonex.CP.Lib;
using Minonex.CP.Lib.Commands;
using Minonex.CP.Lib.Pages;
using Minonex.WVH;

namespace Minonex.CP.useradmin
{
	/// <summary>
	/// The base of a site user's pages (the useradmin area), shown with the user menu.
	/// </summary>
	public class UserAdminPage : NavBaseForm
	{
		private UserInfo m_UserInfo;

		protected override CommandBar Menu
		{
			get { return CommandGlobals.UserAdminControlPanel; }
		}

		/// <summary>The logged-in user's record.</summary>
		protected UserInfo UserInfo
		{
			get
			{
				if (m_UserInfo == null)
					m_UserInfo = Globals.WorkingUserInfo;
				return m_UserInfo;
			}
		}
	}
}
