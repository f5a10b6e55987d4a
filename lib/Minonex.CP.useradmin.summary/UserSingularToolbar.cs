using System;
using LanmeFen.UI;

namespace Minonex.CP.useradmin.summary
{
	/// <summary>
	/// The toolbar of a user's own account pages: view it, edit it, change its password.
	/// </summary>
	public class UserSingularToolbar : IEToolbar
	{
		public UserSingularToolbar()
		{
			MenuPosition = Position.RIGHT;
			NeedSeparator = true;
		}

		protected override void OnInit(EventArgs e)
		{
			AddItem(_("MSGID_19") /* "Overview" */, "overview.aspx", "overview");
			AddItem(_("MSGID_31") /* "Edit" */, "edit.aspx", "edit");
			AddItem(_("MSGID_359") /* "Password" */, "change_password.aspx", "change_password");
		}
	}
}
