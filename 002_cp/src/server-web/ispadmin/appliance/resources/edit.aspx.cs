/*
 * Edits resource quotas for the default server. RenderForm installs a toolbar linking back to the
 * overview. RenderCanvas then adds an EditResourceServiceQuotaTable bound to ResourceDetails, a
 * save button and a cancel link. Saving sends the server's resource record and the table's quota
 * to the provisioning engine and returns to the overview, or shows an error.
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
public class edit : ResourceBasePage 
{
 
    public edit()
    {
    }

    #region Pages 
    // Item 28: Appliance Resources Edit page
    override public void RenderForm() { 
        ResourceOverviewSingularToolbar tollbar = new ResourceOverviewSingularToolbar(); 
        this.SetDiveInToolbar(tollbar);

        Html html = new Html();
        RenderCanvas(ref html); 
        SetHtml(html);
    }

    /// <summary>
    /// Set in RenderCanvas and read by UpdateServerResources, so the save handler depends on the
    /// canvas having been built in the same request.
    /// </summary>
    protected EditResourceServiceQuotaTable _quotaTable;
 
    protected override void RenderCanvas(ref Html html) 
    {
        _quotaTable = new EditResourceServiceQuotaTable(); 
        _quotaTable.Resource = this.ResourceDetails;

        html += _quotaTable;
        html += HtmlUtil.Br();
 
        // Buttons
        Panel buttonPanel = new Panel(); 
        buttonPanel.HorizontalAlign = HorizontalAlign.Right; 
 
        // Save button
        Button button = new Button(); 
        button.Text = _("MSGID_920");
        button.Command += new CommandEventHandler(UpdateServerResources);
        buttonPanel.Controls.Add(button);
 
        // 3. Cancel button 
        buttonPanel.Controls.Add(HtmlUtil.nbsp());
        ButtonLink button2 = new ButtonLink(); 
        button2.ID = "cancel";
        button2.Text = _("MSGID_395");
        button2.NavigateUrl = "overview.aspx";
        // The cancel link skips validation, so leaving works even with invalid quota input.
        button2.CausesValidation = false;
        buttonPanel.Controls.Add(button2); 

        HelpId = "appliance_edit_resource_limits"; 
        html += buttonPanel;
    }  
 
    protected void UpdateServerResources(Object sender, CommandEventArgs e)
    {
        try
        {
            IProvEngineConn provision = ConnectionManager.CurrentProvEngine();
            ResourceData resource = ResourceDetails.Resource; 

            provision.UpdateResource(resource, _quotaTable.getQuota()); 
            // Passing false keeps the redirect from ending the response inside the try block.
            Response.Redirect("overview.aspx", false ); 
        }  
        catch (Exception ex)
        { 
            // Errors are wrapped in an ERROR-severity handler, and its message text is what the
            // page shows.
            SetErrorMessage( 
                new ErrorHandler(Severity.ERROR,
                                 _("MSGID_1090"),
                                 ex).getMessage());
        }
    } 
    #endregion Pages 
 
} internal class ResourceOverviewSingularToolbar : IEToolbar
{
    public ResourceOverviewSingularToolbar() 
    {
        MenuPosition = Position.Top;
        NeedSeparator = true; 
    }
 
    /// <summary>
    /// One item that returns to the resources overview.
    /// </summary>
    protected override void OnInit( EventArgs e ) 
    {
        AddItem(_("MSGID_19"), "overview.aspx", "overview"); 
    }
}
 
} 
