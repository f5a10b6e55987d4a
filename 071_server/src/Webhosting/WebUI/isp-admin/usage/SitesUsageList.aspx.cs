/*
 * Defines the site list on the bandwidth-by-organization page: two link columns and an action
 * column, all keyed on each row's name field.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using LanmeFen;
using Minonex.CP.Lib.Controls;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;

namespace Minonex.CP.ispadmin.usage.WebHosting
{
	public class SitesUsageList : Fliplist
	{
		protected override void OnInit(EventArgs e)
		{
			// ListID
			ID		  = "sitesusage";

			Title	  = _("MSGID_WVH_104733EE");	// SET string

			// Column - First Column
			HLinkColumn keyColumn = new HLinkColumn("displayname", _("MSGID_WVH_1B8C70B0"));	// SET string
			(keyColumn as DataGridColumn).HeaderStyle.Width	= new Unit(20.0, UnitType.Percentage);
			// The row's name value replaces {0}, so this column and the next one open the same
			// site overview page.
			keyColumn.DataNavigateUrlField					= "name";
			keyColumn.DataNavigateUrlFormatString			= "..\\..\\sites\\overview.aspx?siteName={0}";
									   
			AddColumn(keyColumn, true, true, false);

			// Comlumn - Second Column
			HLinkColumn nameColumn = new HLinkColumn("name", _("MSGID_WVH_27DD6ECA"));	// SET string
			(nameColumn as DataGridColumn).HeaderStyle.Width	= new Unit(60.0, UnitType.Percentage);
			nameColumn.DataNavigateUrlField						= "name";
			nameColumn.DataNavigateUrlFormatString				= "..\\..\\sites\\overview.aspx?siteName={0}";
									   
			AddColumn (nameColumn, true, true, false);

			ActionsColumn actionColumn	= new ActionsColumn("name", _("MSGID_WVH_58A677E"));	// SET string
			// This link also puts the row's name in place of {0}, leading to sitebandwidth.aspx
			// for that site.
			actionColumn.Actions += new ActionLink(
										  "Collect_Bandwith"
										  , _("MSGID_WVH_9D29229")
										  , "sitebandwidth.aspx?name={0}");	// SET string
			
			// Commands from the action column are passed on to the list's parent handler and are
			// not handled here.
			actionColumn.Command	+= new System.Web.UI.WebControls.CommandEventHandler(this.ParentCommandHandler);
			(actionColumn as DataGridColumn).ItemStyle.Width	= new Unit(120.0, UnitType.Pixel);

			AddColumn(actionColumn);

		}
	}
}
