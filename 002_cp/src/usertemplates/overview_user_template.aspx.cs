/*
 * Read-only overview of one user template. RenderCanvas adds the toolbar, a view-mode form for
 * name, description and enabled, and one overview table per service configuration in the plan,
 * keeping each table in _options by service id. InitializePageData then fills the form from
 * PlanInfo and gives each table its configuration.
 */
using System.Collections;
using System.Web.UI.WebControls;
using System.Web.UI;
using Minonex.WVH;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.CP;
using Minonex.CP.common;
using Minonex.CP.common.widgets.plans;
using Minonex.CP.Lib;
using Minonex.CP.services;
using Button=System.Web.UI.WebControls.Button;
using WebControl=System.Web.UI.WebControls.WebControl;
using ServiceComponentForm=Minonex.WVH.ServiceFrontendPlugin.ServiceComponentForm;

namespace Minonex.CP.siteadmin.usertemplates
{
    public class overview_user_template : UserTemplatePage
    {
        private FormTable _form;
        private IDictionary _options;
        
        /// <summary>
        /// Reads _form and _options, so it depends on RenderCanvas having built them; run first,
        /// _form would be null.
        /// </summary>
        protected override void InitializePageData()
        {
            IDictionary args = new Hashtable();
            
            args["name"] = PlanInfo.UserPlan.Name;
            args["description"] = PlanInfo.UserPlan.Description;
            args["enabled"] = PlanInfo.UserPlan.Enabled;
            _form.SetFormProperties(args);

            foreach (ServicePlanConfigInfo info in PlanInfo.ServicePlanConfigs)
            {
                // Tables are found by the same service id used as the key in RenderCanvas; an
                // entry that is missing or of another type is skipped.
                VSU_ServicePlanConfigOverviewTable table = 
                        _options[info.ServiceID.ID] as VSU_ServicePlanConfigOverviewTable;
                if (table != null)
                {
                    table.SetConfig(info);
                }
            }
        }
        
        protected override void RenderCanvas()
        {
            WebControl ctrl = new UserTemplateSingularToolbar(PlanInfo);
            SetDiveInToolbar(ctrl);

            Html content = new Html();

            _form = new FormTable();
            HelpId="user_template_overview";
            _form.Title = _("MSGID_1101"); // "User Template Overview"
            _form.Mode = FormTableMode.View;
            _form.HasButtons = false;
            _form.Rows.Add(new TextBoxRow("name", _("MSGID_1035"))); // "Name"
            _form.Rows.Add(new TextBoxRow("description", _("MSGID_535"))); // "Description"
            _form.Rows.Add(new CheckBoxRow("enabled", _("MSGID_992"))); // "Enabled"
            content += _form;

            // With two configurations sharing a service id, the later table replaces the earlier
            // one here, and only it receives SetConfig.
            _options = new Hashtable();
            VSU_ServicePlanConfigOverviewTable table;
            foreach (ServicePlanConfigInfo info in PlanInfo.ServicePlanConfigs)
            {
                content += HtmlUtil.Br(1);
                // Each table also gets the site's service list alongside its configuration.
                table = new VSU_ServicePlanConfigOverviewTable(info, SiteInfo.Services);
                _options[info.ServiceID.ID] = table;
                content += table;
            }

            SetHtml(content);
        }
    }
}
