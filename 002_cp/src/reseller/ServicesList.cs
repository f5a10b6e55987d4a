/*
 * Lists services with name and component columns. Under an operations login it adds a Details
 * action keyed by ServiceID, and those action commands are raised again as this list's own
 * Command.
 */
namespace Minonex.CP.ispadmin.reseller {
	using System;
	using LanmeFen;
	using LanmeFen.DataBase;
	using LanmeFen.UI;
	using LanmeFen.UI.Fliplist;
	using Action = LanmeFen.UI.Fliplist.Action;
	using Minonex.CP.Lib;
	using System.Web.UI.WebControls;

	public class ServicesList : Fliplist {
		public ServicesList () {}

		// Hide default implementation FlipList's OnInit that renders all other stuff
		// that we don't need.
		protected override void OnInit(EventArgs e) {
			ID = "services";
			Title = _("MSGID_23");

			AddColumn ("ServiceName", _("MSGID_980"));
			AddColumn ("servicecomp", _("MSGID_39"));

			if (Globals.IsOperations) {
				ActionsColumn actions = new ActionsColumn ("ServiceID", _("MSGID_892"));
	     			actions.Actions += new Action (ActionType.Details);
				
				actions.Command += new CommandEventHandler (Action_Command);
				actions.ItemStyle.Width = new Unit (90);
				AddColumn (actions);
	     		}
		}

	     	/// <summary>
	     	/// Passes the action column's command on unchanged through OnCommand, so the list's
	     	/// owner receives it.
	     	/// </summary>
	     	protected void Action_Command (object sender, CommandEventArgs e) {
	     		OnCommand (e);
	     	}
	}
}
