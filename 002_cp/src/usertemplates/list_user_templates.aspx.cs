/*
 * Renders the page listing user templates: a PlanList fed by UserTemplatesDataSource, with links
 * to the overview and edit pages and a toolbar action leading to add_user_template.aspx.
 */
using Minonex.CP.Lib;
using Minonex.CP.common.widgets.plans;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Microsoft.Web.UI.WebControls;

namespace Minonex.CP.siteadmin.usertemplates
{
    public class list_user_templates : SiteAdminPage
    {
        public override void RenderForm()
        {
            Html content = new Html();
            PlanList list = new PlanList();
            list.Title = _("MSGID_1126");
            list.OverviewUrl = "overview_user_template.aspx";
            list.EditUrl = "edit_user_template.aspx";
            list.ShowAlwaysAllItems = true;
        
            HelpId="list_user_templates";
            list.DataSource = new UserTemplatesDataSource();
            
            list.GlobalActions.Add(
                    new ToolbarLink(_("MSGID_595"), "add_user_template.aspx"));

            
            // The list is appended to an Html fragment, which is then handed to SetHtml as the
            // page content.
            content += list;
            SetHtml(content);
        }
    }
}
