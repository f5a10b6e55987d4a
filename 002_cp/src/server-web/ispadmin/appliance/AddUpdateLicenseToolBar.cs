/*
 * Toolbar with a single item linking to update_license.aspx, added in OnInit. The empty
 * constructor leaves menu position and separator at the base toolbar's settings.
 */
using System; 

using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable; 
 
using Minonex.CP.Lib;
using LanmeFen.Common; 
using Minonex.ResourceManager;
using Minonex.Management.LRM;
using Minonex.WVH; 


namespace Minonex.CP.ispadmin.appliance 
{
using LanmeFen.UI; 
using Minonex.CP.ispadmin.wwpCommon; 
using LanmeFen.UI.FormTable;
public class AddUpdateLicenseToolBar : IEToolbar 
{
    // Constructor

    public AddUpdateLicenseToolBar()
    {
    } 
 
    protected override void OnInit( EventArgs e )
    { 
        AddItem( _("MSGID_26221F8B"), "update_license.aspx", "add" );
    }
 } 
} 
