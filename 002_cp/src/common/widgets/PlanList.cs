/*
 * Sets up a list of service plans. It has optional enabled and disabled status filters with a
 * status column, a name linked to the overview page, a description column, a services icon column
 * when services exist, and detail and edit actions. OnInit reads the public fields
 * ShowStatusColumn, OverviewUrl and EditUrl, so they must be set before initialization.
 * PlanInfoList pairs a total count with an array of ServiceBundle plans.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.CP.Lib;


using LanmeFen.UI.FormTable ;

using Microsoft.Web.UI.WebControls;
namespace Minonex.CP.common.widgets.plans
{
	public class PlanList : Fliplist
	{
		public bool ShowStatusColumn = true ;
		public string OverviewUrl = null;
		public string EditUrl = null;

		protected override void OnInit( EventArgs e )
		{
			if (ShowStatusColumn == true)
			{
				string statusUpImgSrc = Globals.ImagePath  + "/status_up.gif";
				string statusDownImgSrc = Globals.ImagePath + "/status_down.gif";

				// The two filters compare Enabled to 1 or 0, and each shows an up or down status
				// icon.
				Search.Filters.Add(
					new Filter( _("MSGID_992") , statusUpImgSrc, new Comparison[] { new Comparison( "Enabled", 1) } ) );
				Search.Filters.Add(
					new Filter( _("MSGID_283"), statusDownImgSrc, new Comparison[] { new Comparison( "Enabled", 0) } ) );

				AddColumn( new StatusColumn( "Enabled", _("MSGID_261") ) );
			}

			HLinkColumn nameCol = new HLinkColumn( "Name", _( "MSGID_1035" ) ) ; 
			nameCol.DataNavigateUrlField = "PlanDefID";
			// If OverviewUrl is null, the link format becomes only "?planDefID={0}", because
			// concatenating null in C# gives an empty string.
			nameCol.DataNavigateUrlFormatString = OverviewUrl + "?planDefID={0}";
			AddColumn( nameCol,true,true,false);
			AddColumn( "Description", _( "MSGID_535" ) ,false,false,false ) ;
			if( Globals.HasServices )
			{
				IconsColumn servicesCol = new IconsColumn( "Services", _( "MSGID_23" ) );
				AddColumn( servicesCol,false,false,false );
			}

			ActionsColumn actions = new ActionsColumn( "PlanDefID", _( "MSGID_892" ) ) ;
			// Each action is added only when its URL is set, so with neither set the column holds
			// no links.
			if( OverviewUrl != null )
			{
				actions.Actions += new ActionLink( ActionType.Detail, OverviewUrl + "?planDefID={0}" ) ;
			}
			if( EditUrl != null )
			{
				actions.Actions += new ActionLink( ActionType.Edit, EditUrl + "?planDefID={0}" ) ;
			}

			// The column is narrower than in the global search list, since it holds at most two
			// actions.
			actions.ItemStyle.Width = new Unit( 90, UnitType.Pixel ) ;
			AddColumn( actions ) ; 
		}
	}

	public class PlanInfoList
	{
		public int totalCount ;
		public ServiceBundle [] plans ;			
	}
}
