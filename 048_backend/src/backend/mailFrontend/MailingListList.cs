/*
 * Defines the mailing-list grid. It has one "MailingList" column plus two actions: Edit, a link to
 * ListMailingListMembers.aspx with a {0} slot for the list, and Remove, handled by
 * ListMailingLists. The "selectedMailingList" parameter matches what ListMailingListMembers reads.
 */
using System;
using System.Web;
using System.Web.UI;

using LanmeFen;
using LanmeFen.UI; 
using LanmeFen.UI.Fliplist;

namespace Minonex.Services.mail
{
	public class MailingListList : LanmeFen.UI.Fliplist.Fliplist
	{
		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);

			this.ID = "mailinglist";
			Title = _("Mailing Lists");
			ShowAlwaysAllItems = true;

			AddColumn("MailingList", _("Mailing list"), true, false, false);
			
			ActionsColumn actions = new ActionsColumn("MailingList");
			actions.Actions.Add(new ActionLink(ActionType.Edit,"ListMailingListMembers.aspx?selectedMailingList={0}"));
			actions.Actions.Add(new LanmeFen.UI.Fliplist.Action(ActionType.Remove));
			actions.Command += new System.Web.UI.WebControls.CommandEventHandler(ParentCommandHandler); 
			AddColumn(actions);
		}
	}
}
