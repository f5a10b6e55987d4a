/*
 * Defines the grid of distribution lists. It has one visible column bound to the
 * "DistributionList" field and an actions column with Edit and Remove. The column name must match
 * the one DistributionListListData fills, and ListDistributionLists attaches the data and handles
 * Remove.
 */
using System;
using System.Web;
using System.Web.UI;

using LanmeFen;
using LanmeFen.UI; 
using LanmeFen.UI.Fliplist;

namespace Minonex.Services.mail
{
	public class DistributionListList : LanmeFen.UI.Fliplist.Fliplist
	{
		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);

			this.ID = "distrubutionlist";
			Title = _("Distribution Lists");
			ShowAlwaysAllItems = true;
			
			AddColumn("DistributionList", _("Distribution list"), true, false, false);
			
			ActionsColumn actions = new ActionsColumn("DistributionList");
			actions.Actions.Add(new ActionLink(ActionType.Edit, "ListDistributionListMembers.aspx?selectedDistributionList={0}"));
			actions.Actions.Add(new LanmeFen.UI.Fliplist.Action(ActionType.Remove));
			actions.Command += new System.Web.UI.WebControls.CommandEventHandler(ParentCommandHandler); 
			AddColumn(actions);
		}
	}
}
