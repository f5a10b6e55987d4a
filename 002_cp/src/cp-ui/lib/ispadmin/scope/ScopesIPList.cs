/*
 * Defines the IP-address grid of a scope: status filters, a checkbox column keyed by address, and
 * address, status and description columns sorted by address. The page reads the checked addresses
 * through SelectedResourceIDs.
 */
using System;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using System.Web.UI.WebControls;
using LanmeFen.DataBase;

namespace Minonex.CP.ispadmin.ip_manager
{
	/// <summary>
	/// Summary description for ScopesIPList.
	/// </summary>
	internal class ScopesIPList:Fliplist
	{
		protected MultiSelectColumn delCol;

		protected override void OnInit(EventArgs e)
		{
			// The first filter has no comparisons. The others match the "U", "A" and "R" codes
			// that IPListDataSource writes.
			Filters.Values = new Filter[] { new Filter(_("MSGID_276"),new Comparison[]{}),
											new Filter(_("MSGID_227"),new Comparison("status","U")),
											new Filter(_("MSGID_404"),new Comparison("status","A")),
                                            new Filter(_("MSGID_756"),new Comparison("status","R"))};
			ID = "scopesiplist";			
		
			// The checkbox values come from the ipaddress column, so the selection consists of
			// address strings.
			delCol = new MultiSelectColumn("selectScope","ipaddress","Select", false);
			AddColumn(delCol);

			AddColumn("ipaddress",_("MSGID_669"),true,true,false);
			AddColumn("status",_("MSGID_699"),true,false,false);
			AddColumn("description",_("MSGID_319"),true,true,false);

            SortField = "ipaddress";
		}
		/// <summary>
		/// delCol is created only in OnInit, so this can be read only after initialization.
		/// </summary>
		public string[] SelectedResourceIDs
		{
			get
			{
				return delCol.SelectedValue;
			}
		}
    }
}
