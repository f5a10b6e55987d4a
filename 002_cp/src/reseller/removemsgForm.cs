/*
 * Builds the yes/no confirmation form for removing a reseller. Its "yes" and "no" commands are
 * handled by the removemsg page.
 */
namespace Minonex.CP.ispadmin.reseller {
	using System;
	using LanmeFen.UI.FormTable;
	using LanmeFen.UI;

	public class removemsgForm : FormTable 
	{
		protected override void OnInit(EventArgs e)
		{
			Title = _("MSGID_1145");
			Rows.Add (new SubtitleRow(_("MSGID_901")));
			Rows.Add(new SubtitleRow(_("MSGID_1034")));
			AddButton ("yes", _("MSGID_874"), true);
			AddButton ("no", _("MSGID_395"), false);
		}
	}
}
