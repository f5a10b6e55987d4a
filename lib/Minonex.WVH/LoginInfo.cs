using System;

namespace Minonex.WVH
{
	/// <summary>
	/// Who is logged in to the engine: the login name, its level and its secondary roles.
	/// </summary>
	[Serializable]
	public class LoginInfo
	{
		public string user;
		public LoginRole role;
		public SecondaryLoginRole SecondaryRoles;

		public LoginInfo()
		{
		}

		public LoginInfo(string user, LoginRole role, SecondaryLoginRole secondaryRoles)
		{
			this.user = user;
			this.role = role;
			SecondaryRoles = secondaryRoles;
		}

		public bool HasRole(SecondaryLoginRole secondaryRole)
		{
			return (SecondaryRoles & secondaryRole) == secondaryRole;
		}

		/// <summary>A reseller's administrator.</summary>
		public bool IsResAdmin
		{
			get { return role == LoginRole.ResellerAdmin || role == LoginRole.Reseller; }
		}

		public bool IsSystems
		{
			get { return role == LoginRole.Systems || HasRole(SecondaryLoginRole.Systems); }
		}

		public bool IsOperations
		{
			get { return HasRole(SecondaryLoginRole.Operations); }
		}
	}
}
