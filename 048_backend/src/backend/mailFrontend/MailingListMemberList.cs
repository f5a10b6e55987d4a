/*
 * Defines the member grid with e-mail and name columns and a Remove action. The actions column is
 * keyed on "MailingListMemberEmail", so ListMailingListMembers receives the member's e-mail as the
 * remove argument, not the name.
 */
using System;
using System.Web;
using System.Web.UI;

using LanmeFen;
using LanmeFen.UI; 
using LanmeFen.UI.Fliplist;

namespace Minonex.Services.mail
{
	public class MailingListMemberList : LanmeFen.UI.Fliplist.Fliplist
	{
		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);

			this.ID = "mailinglistmembers";
			Title = _("Mailing List Members");
			ShowAlwaysAllItems = true;
			
			AddColumn("MailingListMemberEmail", _("E-mail"), true, false, false);
			AddColumn("MailingListMemberName", _("Name"), true, false, false);
			
			ActionsColumn actions = new ActionsColumn("MailingListMemberEmail");
			actions.Actions.Add(new LanmeFen.UI.Fliplist.Action(ActionType.Remove));
			actions.Command += new System.Web.UI.WebControls.CommandEventHandler(ParentCommandHandler); 
			AddColumn(actions);
		}
	}
}
