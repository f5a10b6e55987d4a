using System;
using Minonex.WVH;

namespace Minonex.CP.Lib
{
	/// <summary>
	/// Marks a page that only logins holding one of the given secondary roles may
	/// open (roles joined with | are alternatives). The page base checks it when the
	/// page starts. A login's level counts as the role of the same name (a site
	/// admin holds SiteAdmin), and the full Administrator holds every role.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class SecRoleAccess : Attribute
	{
		private SecondaryLoginRole m_Roles;

		public SecRoleAccess(SecondaryLoginRole roles)
		{
			m_Roles = roles;
		}

		public SecondaryLoginRole Roles
		{
			get { return m_Roles; }
		}

		/// <summary>Whether the login holds one of the roles.</summary>
		public static bool IsGranted(LoginInfo login, SecondaryLoginRole roles)
		{
			if (roles == SecondaryLoginRole.None)
				return true;
			SecondaryLoginRole held = login.SecondaryRoles;
			string level = login.role.ToString();
			if (Enum.IsDefined(typeof(SecondaryLoginRole), level))
				held |= (SecondaryLoginRole) Enum.Parse(typeof(SecondaryLoginRole), level);
			if ((held & SecondaryLoginRole.Administrator) != 0)
				return true;
			return (held & roles) != 0;
		}

		/// <summary>Whether the login may open pages of this class.</summary>
		public static bool IsGranted(LoginInfo login, Type page)
		{
			foreach (SecRoleAccess access in page.GetCustomAttributes(typeof(SecRoleAccess), true))
			{
				if (!IsGranted(login, access.Roles))
					return false;
			}
			return true;
		}
	}
}
