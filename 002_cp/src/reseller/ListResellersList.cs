/*
 * Sets up the paged reseller list with its ID, title, status filters, columns and row actions.
 * Every link and action passes the reseller's shortname as {0} to overview.aspx or edit.aspx.
 * Commands raised by the actions column go to the parent's command handler.
 */
namespace Minonex.CP.ispadmin.reseller {
	using System;
	using LanmeFen;
	using LanmeFen.UI.Fliplist;
	using Action = LanmeFen.UI.Fliplist.Action;
	using LanmeFen.DataBase;
	using Minonex.WVH;
	using Minonex.CP.Lib;
	using System.Web.UI.WebControls;

	public class ResellersList : Fliplist {
		protected override void OnInit(EventArgs e) {
			ID = "resellers_list";
			Title = _("MSGID_16");
			// The Active filter combines zero suspensions with administrative access.
			Comparison compActive = new Comparison ("SuspendCount", 0);
			Comparison compEnableWeb = new Comparison ("AdministrativeAccess", true);
			CompositeComparison comp1 = 
			new CompositeComparison (new Comparison ("SuspendCount",
			                                         CompareType.NotEqual,
			                                         0),
			                         new Comparison ("AdministrativeAccess",
			                                         false));
			
			// With disjunction set, either condition is enough, so a reseller is Inactive when it
			// has any suspension or no administrative access. This is the reverse of the two
			// Active conditions taken together.
			comp1.disjunction = true;
			CompositeComparison compInactive = comp1;
			// The first filter has no comparisons and so puts no condition on the rows.
			Filters.Values = new Filter [] {
			new Filter (_("MSGID_276"), new Comparison [] {}),
			new Filter (_("MSGID_992"), new Comparison [] {compActive, compEnableWeb}),
			new Filter (_("MSGID_283"), new Comparison [] {compInactive})
			};
			// A single status column, with one tooltip each for both, only the first, only the
			// second, or neither status being set.
			MultiStatusColumn serviceIcons = new MultiStatusColumn("servicesstatus","status", _("MSGID_261"));
			serviceIcons.StatusBothToolTip = _("MSGID_738");
			serviceIcons.StatusOneFirstToolTip = _("MSGID_1022");
			serviceIcons.StatusOneSecondToolTip = _("MSGID_314");
			serviceIcons.StatusNoneToolTip = _("MSGID_498");
			AddColumn(serviceIcons);
			HLinkColumn resellerName = new HLinkColumn ("displayname", _("MSGID_1035"));
			resellerName.DataNavigateUrlField = "shortname";
			resellerName.DataNavigateUrlFormatString = "overview.aspx?resellerName={0}";
			AddColumn (resellerName, true, true, false);

			HLinkColumn reseller_name;
			// This column shows the name when short names exist. Otherwise it shows shortname,
			// which the edit form fills from the name in that case.
			if (Globals.HasShortName) {
				reseller_name = new HLinkColumn ("name", _("MSGID_933"));
			} else {
				reseller_name = new HLinkColumn ("shortname", _("MSGID_933"));
			}
			reseller_name.DataNavigateUrlField = "shortname";
			reseller_name.DataNavigateUrlFormatString = "overview.aspx?resellerName={0}";
			AddColumn (reseller_name, true, true, false);

			if (Globals.HasShortName) {
				HLinkColumn shortNameColumn = new HLinkColumn ("shortname", _("MSGID_157AFE80"));
				shortNameColumn.DataNavigateUrlField = "shortname";
				shortNameColumn.DataNavigateUrlFormatString = "overview.aspx?resellerName={0}";
				AddColumn(shortNameColumn, true, true, false);
			}
			if (Globals.HasServices) {
				IconsColumn serviceNames = new IconsColumn ("serviceicons", _("MSGID_23"));
				AddColumn (serviceNames);
			}

			// Action URLs receive the row's shortname in place of {0}.
			ActionsColumn actions = new ActionsColumn ("shortname", _("MSGID_892"));
			actions.Actions += new ActionLink (ActionType.Details, "overview.aspx?resellerName={0}");
			// A command-style action that raises a command, not a navigation link.
			actions.Actions += new Action (ActionType.CommandLink);// diveIn
			
			// Only operations users get Edit, Remove and the dive-in message.
			if (Globals.IsOperations) {
				actions.Actions += new ActionLink (ActionType.Edit, 
	                                               "edit.aspx?resellerName={0}");
                actions.Actions += new Action (ActionType.Remove);
				actions.diveInMessage = _("MSGID_218");

			}
			// Remove and dive-in commands are handled by the parent control, not here.
			actions.Command +=this.ParentCommandHandler; //add actions 
			actions.ItemStyle.Width = new Unit (120); 
			AddColumn(actions);
		}

	}
}
