/*
 * A list with a fixed ID showing a distribution list's members, with one column for the member and
 * an action column whose remove action raises a command a page can handle.
 */
using System;
using System.Web;
using System.Web.UI;

using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;

namespace Minonex.Services.mail
{
	/// <summary>
	/// The members of a distribution list (DistributionListMemberListData's rows), each with its remove action.
	/// </summary>
	public class DistributionListMemberList : LanmeFen.UI.Fliplist.Fliplist
	{
		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);

			this.ID = "distributionlistmembers";
			Title = _("MSGID_MAIL_DISTRIBUTION_LIST_MEMBERS");
			ShowAlwaysAllItems = true;

			AddColumn("DistributionListMember", _("MSGID_MAIL_14366DA0"), true, false, false);

			ActionsColumn actions = new ActionsColumn("DistributionListMember");
			actions.Actions.Add(new LanmeFen.UI.Fliplist.Action(ActionType.Remove));
			// The remove action's command goes through ParentCommandHandler;
			// ListDistributionListMembers reads its argument as the member's address.
			actions.Command += new System.Web.UI.WebControls.CommandEventHandler(ParentCommandHandler);
			AddColumn(actions);
		}
	}
}
