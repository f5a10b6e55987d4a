using System;

namespace Minonex.CP.siteadmin
{
	/// <summary>
	/// The site admin page base under the name the siteadmin pages use
	/// (Minonex.CP.siteadmin.SiteAdminPage); it is Minonex.CP.Lib.SiteAdminPage.
	/// </summary>
	public class SiteAdminPage : Minonex.CP.Lib.SiteAdminPage
	{
	}
}
