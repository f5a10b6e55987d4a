/*
 * Lists the default pool's capacity per service as read-only quota tables. RenderForm installs a
 * toolbar that offers an edit link only when Globals.IsISP is true. RenderCanvas then adds one
 * table per service and skips empty ones; any error is shown on the page instead.
 */
using System;
using System.Web.UI; 
using System.Web.UI.WebControls;
using System.Security.Principal;
using System.Web; 
 
using LanmeFen.UI;
using Minonex.CP.Lib; 
using Minonex.CP.ispadmin;
using Minonex.CP.ispadmin.admins; 
using LanmeFen.UI.Controls; 
using Minonex.CP.ispadmin.rm;
using Minonex.WVH; 
using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.appliance.resources
{ 
public class overview : ResourceBasePage 
{
 
    public overview()
    {
    }

    #region Pages 
    // Item 28: Appliance Resources Overview page
    override public void RenderForm() { 
        ResourceEditSingularToolbar tollbar = new ResourceEditSingularToolbar(); 
        this.SetDiveInToolbar(tollbar); 

        HelpId = "appliance_about_resource_limits"; 
        Html html = new Html();
        RenderCanvas(ref html);
        SetHtml(html);
    }

    protected override void RenderCanvas(ref Html html) 
    {
        try 
        { 
            IProvEngine provision = ConnectionManager.CurrentProvEngine();
            // Reading PoolData triggers the cached lookup in the base page, which redirects to
            // overview.aspx if the pool cannot be loaded.
            ResellerServiceInfo[] subComponents = provision.GetPoolCapacity(this.PoolData); 

            foreach (ResellerServiceInfo data in subComponents)
            {
                ResellerServiceInfo_QuotaTable quotaTable = new ResellerServiceInfo_QuotaTable(data); 
                // Available amounts are hidden, and a line break follows each table that is shown.
                quotaTable.ShowAvailable = false;
                if (!quotaTable.IsEmpty) 
                { 
                    html += quotaTable;
                    html += HtmlUtil.Br( ); 
                }
            }
        }
        catch (Exception ex ) 
        {
            SetErrorMessage(_("MSGID_477"), ex ); 
        } 
    }

    #endregion Pages 
 
} internal class ResourceEditSingularToolbar : IEToolbar
{
    public ResourceEditSingularToolbar() 
    {
        MenuPosition = Position.Top;
        NeedSeparator = true; 
    }
 
    protected override void OnInit( EventArgs e ) 
    {
        if ( Minonex.CP.Lib.Globals.IsISP ) 
        {
            AddItem(_("MSGID_31"), "edit.aspx", "edit"); 
        }
    }
}
 
} 
