/*
 * Serves the edit page for a server resource's general data and, when allowed, its service quotas.
 * RenderCanvas builds the general form, the quota table and a separate button table.
 * InitializePage loads the current resource into the form. A save goes through FormTable_Command
 * to EditResource, which sends the new data to the provisioning engine and returns to the overview
 * page. On failure it stores an error message in the session and redirects to resource_edit.aspx.
 */
using System;
using System.Data;

using System.Web;
using System.Web.SessionState;
using System.Web.UI;

using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Minonex.WVH;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;

using Minonex.CP.Lib;

using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.rm.server
{
    [ SecRoleAccess( SecondaryLoginRole.Operator ) ]
    public class resource_detail_general_edit : SingleServerPage
	{
		protected ResourceGeneralForm m_GeneralForm;
        protected LanmeFen.UI.FormTable.FormTable m_Buttons;
        protected EditResourceServiceQuotaTable m_QuotaTable;

        protected override void InitializePage()
        {
			m_GeneralForm.LoadForm( Resource );
            Globals.LoginLevelData[ "ServerName" ] = Resource.name;
        }

		protected override void RenderCanvas(ref Html html)
		{
            ResourceDataAccessor resAccessor = new ResourceDataAccessor( Resource );

            // Any state other than Free counts as a second owner, and the general form receives
            // this along with the pool id.
            bool IsSecondOwner = ( ( resAccessor.State == ResourceDataAccessor.ResourceState.Free ) ? false : true ); 

            m_GeneralForm = new ResourceGeneralForm( (int)Resource.poolId, IsSecondOwner );
			HelpId = "changing_server_information";
			m_GeneralForm.Mode = FormTableMode.Add;
			m_GeneralForm.HasButtons = false;
            m_GeneralForm.Title = _( "MSGID_270" );

            m_Buttons = new LanmeFen.UI.FormTable.FormTable();
            m_Buttons.HasButtons = true;
			m_Buttons.Mode = FormTableMode.Edit;
			m_Buttons.Command += new CommandEventHandler( FormTable_Command );

            m_QuotaTable = new EditResourceServiceQuotaTable();
            m_QuotaTable.Resource = ResourceDetails;

            html += m_GeneralForm;

            // Without ISP mode real limits are hidden. In ISP mode total limits are hidden unless
            // the user is the current owner. The table is rendered only for the current owner or
            // in ISP mode.
            if ( !Globals.IsISP )
            {
                m_QuotaTable.ShowRealLimits = false;
            }

            if ( Globals.IsISP && !IsCurrentOwner )
            {
                m_QuotaTable.ShowTotalLimits = false;
            }

            if ( IsCurrentOwner || Globals.IsISP )
            {
				html += m_QuotaTable;
			}
            html += m_Buttons;
		}

		private void FormTable_Command( object sender, CommandEventArgs e )
		{
			switch( e.CommandName )
			{
				case "save":
					if ( Page.IsValid )
					{
						EditResource();
					}
					break;
				case "cancel":
					// show the resource details page after cancel
					Response.Redirect( "resource_overview.aspx" );
					break;
			}
		}

		private void EditResource()
		{
			try
			{
				IProvEngineConn ipec = CP.ConnectionManager.CurrentProvEngine();
				ResourceData newData = m_GeneralForm.GetData( Resource );
                // Quotas are sent only under the same condition that rendered the quota table;
                // otherwise null is passed.
                if ( Globals.IsISP || IsCurrentOwner )
                {
				    ipec.UpdateResource( newData, m_QuotaTable.getQuota() );
                }
                else
                {
                    ipec.UpdateResource( newData, null );
                }
				Response.Redirect( "resource_overview.aspx", false );
			}
			catch ( System.Exception e )
			{
				SetSessionErrorMessage( _( "MSGID_139" ), e );
				Response.Redirect( "resource_edit.aspx" );
			}
		}
	}
}
