using System;

namespace Minonex.CP.ispadmin
{
	/// <summary>
	/// The ISP admin page base under the name the ispadmin pages use
	/// (Minonex.CP.ispadmin.ISPAdminPage); it is Minonex.CP.Lib.ISPAdminPage.
	/// </summary>
	public class ISPAdminPage : Minonex.CP.Lib.ISPAdminPage
	{
	}
}
