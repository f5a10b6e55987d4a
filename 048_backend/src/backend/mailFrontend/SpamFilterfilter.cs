/*
 * Defines the spam filter grid: a single column over the "SpamFilter" field, headed "URL", and a
 * Remove action keyed on the same field. ListSpamFilters therefore receives the address as the
 * command argument.
 */
using System;
using System.Web;
using System.Web.UI;

using LanmeFen;
using LanmeFen.UI; 
using LanmeFen.UI.Fliplist;

namespace Minonex.Services.mail
{
	public class SpamFilterList : LanmeFen.UI.Fliplist.Fliplist
	{
		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);

			this.ID = "spamfilterlist";
			Title = _("Spam Emails");
			ShowAlwaysAllItems = true;
			
			AddColumn("SpamFilter", _("URL"), true, false, false);
			
			ActionsColumn actions = new ActionsColumn("SpamFilter");
			actions.Actions.Add(new LanmeFen.UI.Fliplist.Action(ActionType.Remove));
			actions.Command += new System.Web.UI.WebControls.CommandEventHandler(ParentCommandHandler); 
			AddColumn(actions);
		}
	}
}
