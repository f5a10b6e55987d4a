/*
 * Builds the column layout of a resource search list when the control initializes. The columns are
 * a linked resource name, an optional linked pool name, state, a linked child role name, service
 * icons and actions. Each link column puts a field of the row into the query string of a relative
 * overview page. The actions column passes its commands to ParentCommandHandler.
 */
using System;
using System.Web.UI.WebControls;

using Minonex.CP.Lib;

using LanmeFen.UI.Fliplist;

namespace Minonex.CP.ispadmin.rm
{
	public class SearchResourceFliplist : Fliplist
    {
        /// <summary>
        /// Read only in OnInit, so it must be set before initialization to drop the pool column;
        /// changing it later does not alter the columns already added.
        /// </summary>
        public bool DisplayPool = true;

        protected override void OnInit(EventArgs e)
        {
            Title = _( "MSGID_50" );

			// add the resource specific columns
			HLinkColumn columnNameColumn = new HLinkColumn( "ResourceName", _( "MSGID_1035" ) );
			columnNameColumn.DataNavigateUrlField = "ResourceID";
			// {0} takes the row's ResourceID, so ResourceID 42 gives
			// ../server/resource_overview.aspx?ResourceID=42.
			columnNameColumn.DataNavigateUrlFormatString = "../server/resource_overview.aspx?ResourceID={0}";
			AddColumn( columnNameColumn, true, true, false );

            if ( DisplayPool )
            {
    			HLinkColumn poolNameColumn = new HLinkColumn ("PoolName", _("MSGID_617" ) );
	    		poolNameColumn.DataNavigateUrlField = "PoolID";
		    	poolNameColumn.DataNavigateUrlFormatString = "../pool/pool_overview.aspx?PoolID={0}";
			    AddColumn( poolNameColumn, true, true, false );
            }

			AddColumn( "ResourceState", _( "MSGID_699" ), false, false, false );

			HLinkColumn ChildRoleNameColumn = new HLinkColumn ("ChildRoleName", _( "MSGID_990" ) );
			ChildRoleNameColumn.DataNavigateUrlField = "ChildRoleName";
			ChildRoleNameColumn.DataNavigateUrlFormatString = "../../reseller/overview.aspx?ResellerName={0}";
			AddColumn( ChildRoleNameColumn, true, true, false );

			IconsColumn serviceColumn = new IconsColumn( "ResourceService", _( "MSGID_980" ) );
			AddColumn( serviceColumn, false, false, false );

			ActionsColumn accountIDColumn = new ActionsColumn( "ResourceID", _( "MSGID_892" ) );
			accountIDColumn.Actions += new LanmeFen.UI.Fliplist.Action( ActionType.Edit );
			// Edit is always offered, and Delete is added only when Globals.IsSystems is true.
			if ( Minonex.CP.Lib.Globals.IsSystems == true )
				accountIDColumn.Actions += new LanmeFen.UI.Fliplist.Action( ActionType.Delete );
            accountIDColumn.Command +=new CommandEventHandler( this.ParentCommandHandler );

			accountIDColumn.ItemStyle.Width = new Unit( 120 );

			AddColumn( accountIDColumn );
        }
    }
}
