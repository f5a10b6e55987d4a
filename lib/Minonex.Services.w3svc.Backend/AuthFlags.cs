using System;

namespace Minonex.Services.w3svc.Backend
{
	/// <summary>
	/// The metabase's AuthFlags bits (MD_AUTH_*): which authentication a site's root accepts.
	/// </summary>
	public class AuthFlags
	{
		public const int MD_AUTH_ANONYMOUS = 0x00000001;
		public const int MD_AUTH_BASIC = 0x00000002;
		public const int MD_AUTH_NT = 0x00000004;
	}
}
