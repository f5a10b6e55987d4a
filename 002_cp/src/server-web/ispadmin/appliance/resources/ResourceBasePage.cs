/*
 * Abstract base for the appliance resource pages. PoolData and ResourceDetails fetch the default
 * pool and the default server from the provisioning engine on first use and cache them for the
 * page instance. On failure they record an error and redirect to the resources overview.
 * RenderForm builds the page body by handing an Html buffer to the subclass's RenderCanvas.
 */
using System;
using System.Web.UI; 
using System.Web.UI.WebControls;
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using System.Runtime.InteropServices;
using System.Web.UI.HtmlControls; 
 
using LanmeFen.UI;
 
using Minonex.CP.ispadmin;
using Minonex.CP.ispadmin.admins; 
using Minonex.CP.Lib; 

using LanmeFen; 
using ProvisionEngine = Minonex.WVH;
using Minonex.WVH;
using Minonex.ResourceManager;
using EWS = Minonex.WVH.WebServices; 
using WVH = Minonex.WVH; 
using Minonex.CP.ispadmin.org; 
using LanmeFen.UI.FormTable; 
using LanmeFen.WVH; 
using Minonex.CP.ispadmin.org.usage; 
using LanmeFen.UI.Controls; 
using Minonex.CP.ispadmin.rm;
using Minonex.WVH.Components;

namespace Minonex.CP.ispadmin.appliance.resources
{
public abstract class ResourceBasePage : ISPAdminPage
{
    #region Data members 

    private PoolData _poolData; 
    private ResourceDetails _resource;
    #endregion Data members 
        
    protected PoolData PoolData
    {
        get
        {
            // Only a non-null cached value short-circuits, so a fetch that returned null is
            // retried on the next read.
            if (_poolData != null)
                return _poolData;

            try 
            {
                PoolData pool = new PoolData();
                pool.id = WWPGlobals.DefaultPoolID;
                IProvEngineConn provision = ConnectionManager.CurrentProvEngine();
                _poolData = provision.GetPool(pool);
            }
            catch (Exception ex )
            {
                SetErrorMessage(_("MSGID_441"), ex);
                // Response.Redirect without a false flag ends the response, so the null return
                // after a failure is normally not reached.
                Response.Redirect(Globals.ISPAdminPath + "/appliance/resources/overview.aspx");
            }
            return _poolData; 
        }
    }

    protected ResourceDetails ResourceDetails
    {
        get
        {
            if (_resource != null)
                return _resource;
            try 
            {
                ResourceData resource = new ResourceData();
                resource.id = WWPGlobals.DefaultServerID;
                IProvEngineConn provision = ConnectionManager.CurrentProvEngine();
                _resource = provision.GetResource(resource, true);
            }
            catch (Exception ex )
            {
                SetSessionErrorMessage(_("MSGID_207"), ex);
                Response.Redirect(Globals.ISPAdminPath + "/appliance/resources/overview.aspx");
            }
            return _resource; 
        }
        // Lets a page replace the cached details, which skips the fetch on later reads.
        set { _resource = value; }
    } 
 
    public override void RenderForm() 
    {
        Html html = new Html( );
        RenderCanvas(ref html); 
        SetHtml(html); 
    }
 
    /// <summary>
    /// Subclasses append their content to html, which is passed by ref so a subclass may also
    /// replace the buffer.
    /// </summary>
    protected abstract void RenderCanvas(ref Html html);
} 
} 
