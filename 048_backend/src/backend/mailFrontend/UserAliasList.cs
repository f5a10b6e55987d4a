/*
 * Defines the user-alias grid with one "UserAlias" column and a Remove-only actions column keyed
 * on it. ListUserAliases binds UserAliasListData and deletes the alias named by the command
 * argument.
 */
using System;
using System.Web;
using System.Web.UI;

using LanmeFen;
using LanmeFen.UI; 
using LanmeFen.UI.Fliplist;

namespace Minonex.Services.mail
{
	public class UserAliasList : LanmeFen.UI.Fliplist.Fliplist
	{
		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);

			this.ID = "useralias";
			Title = _("User Aliases");
			ShowAlwaysAllItems = true;
			
			AddColumn("UserAlias", _("User alias"), true, false, false);
			
			ActionsColumn actions = new ActionsColumn("UserAlias");
			actions.Actions.Add(new LanmeFen.UI.Fliplist.Action(ActionType.Remove));
			actions.Command += new System.Web.UI.WebControls.CommandEventHandler(ParentCommandHandler); 
			AddColumn(actions);
		}
	}
}
