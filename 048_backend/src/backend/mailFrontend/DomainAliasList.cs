/*
 * Defines the domain-alias grid with one "DomainAlias" column and an actions column that offers
 * only Remove, with no Edit link. ListDomainAliases supplies DomainAliasListData and handles
 * Remove by deleting the alias.
 */
using System;
using System.Web;
using System.Web.UI;

using LanmeFen;
using LanmeFen.UI; 
using LanmeFen.UI.Fliplist;

namespace Minonex.Services.mail
{
	public class DomainAliasList : LanmeFen.UI.Fliplist.Fliplist
	{
		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);

			this.ID = "domainalias";
			Title = _("Domain Aliases");
			ShowAlwaysAllItems = true;
			
			AddColumn("DomainAlias", _("Domain alias"), true, false, false);
			
			ActionsColumn actions = new ActionsColumn("DomainAlias");
			actions.Actions.Add(new LanmeFen.UI.Fliplist.Action(ActionType.Remove));
			actions.Command += new System.Web.UI.WebControls.CommandEventHandler(ParentCommandHandler); 
			AddColumn(actions);
		}
	}
}
