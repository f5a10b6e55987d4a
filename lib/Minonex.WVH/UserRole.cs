using System;

namespace Minonex.WVH
{
	/// <summary>
	/// The values of UserData.Role: a site's user, its administrator, a reseller's administrator.
	/// </summary>
	public class UserRole
	{
		public const int User = 0;
		public const int Admin = 1;
		public const int ResAdmin = 2;
	}
}
