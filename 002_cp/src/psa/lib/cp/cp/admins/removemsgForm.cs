/*
 * Yes/no confirmation table whose button command names, yes and no, are the ones
 * removemsg.Form_Action_Handler switches on.
 */
using System;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin.admins
{
	public class removemsgForm : FormTable
	{
		protected override void OnInit(EventArgs e)
		{
			Title = _("MSGID_431");
			Rows.Add(new SubtitleRow(_("MSGID_653")));
			AddButton("yes", _("MSGID_650"), true);
			AddButton("no", _("MSGID_284"), false);
		}
	}
}
