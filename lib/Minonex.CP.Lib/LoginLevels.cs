using System;
using Minonex.WVH;

namespace Minonex.CP.Lib
{
	/// <summary>
	/// The levels of administration a page may ask for; each has the value of the
	/// secondary role that grants it, so that it can be given to SecRoleAccess.
	/// </summary>
	public enum LoginLevels
	{
		Admin = (int) SecondaryLoginRole.Admin
	}
}
