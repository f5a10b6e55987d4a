/*
 * Declares the component grid that service_component_list shows: status, component name, version
 * when Globals.HasServices is set, and an actions column. The actions column is keyed on
 * "servicecomp", so each command argument is the serialized service and component pair that
 * ActionHandler decodes; field names must match the columns built by
 * ServiceComponentsListData.GetPage.
 */
namespace Minonex.CP.ispadmin.sites
{
	using System;
	using LanmeFen;
	using LanmeFen.DataBase;
	using LanmeFen.UI;
	using LanmeFen.UI.Buttons;
	using LanmeFen.UI.Fliplist;
	using Minonex.CP;
	using Minonex.CP.Lib;
	using LanmeFen.WVH;
	using Minonex.WVH;
	using Action = LanmeFen.UI.Fliplist.Action;

	public class ServiceComponentsList : Fliplist
	{
		public ServiceComponentsList()
		{
      
		}
        
        
		protected override void OnInit(System.EventArgs e)
		{
			ID = "services";

			Title = _("MSGID_39"); // Service Components
			ShowAlwaysAllItems = true;
			StatusColumn statusCol = new StatusColumn("status", _("MSGID_261"));
			statusCol.StatusOnToolTip = _("MSGID_967");
			statusCol.StatusOffToolTip = _("MSGID_1177");
			AddColumn(statusCol);
			AddColumn("ServiceComponentName", _("MSGID_1108")); // Service Component Name
			if(Globals.HasServices)
			{
				AddColumn("Version", _("MSGID_537")); // Version No
			}
			ActionsColumn actions = new ActionsColumn("servicecomp",_("MSGID_892"));	
			// The toggle is enabled by "servicestatus" and shows "status"; for non-startable
			// components GetPage sets servicestatus to false.
			actions.Actions += new Action("servicestatus","status", ActionType.UserStatus, _("MSGID_552"), _("MSGID_EE6B"));
			// Remove shows per row from "removestatus", which is true only for stopped or
			// non-startable components.
			actions.Actions += new Action("removestatus",ActionType.RemoveItem);
			
			// handle action command
			actions.Command += new System.Web.UI.WebControls.CommandEventHandler(this.ParentCommandHandler);
			// Fixed 120-pixel width for the actions cell.
			actions.ItemStyle.Width = new System.Web.UI.WebControls.Unit(120, System.Web.UI.WebControls.UnitType.Pixel);
			AddColumn(actions);
		}
	}
}
