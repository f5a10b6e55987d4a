/*
 * Form listing a user template's name, description and enabled flag. OnInit adds the three rows,
 * and LoadForm copies the matching UserPlan fields into a table keyed by the row names.
 */
using System;
using System.Collections;
using System.Web.UI;
using Minonex.WVH;
using Minonex.CP.Lib;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;

namespace Minonex.CP.siteadmin.usertemplates
{
    public class UserOverviewForm : FormTable
    {
        protected override void OnInit(EventArgs e)
        {
            Title = _("MSGID_1101"); // "User Template Overview"
            Rows.Add(new TextBoxRow("name", _("MSGID_1035"))); // "Name"
            Rows.Add(new TextBoxRow("description", _("MSGID_535"))); // "Description"
            Rows.Add(new CheckBoxRow("enabled", _("MSGID_992"))); // "Enabled"
        }

        public void LoadForm(UserPlanInfo planInfo)
        {
            // A null planInfo leaves the form as it is.
            if (planInfo == null)
            {
                return;
            }

            // Keys must match the row names from OnInit for SetFormProperties to fill them.
            Hashtable properties = new Hashtable();
            properties["name"] = planInfo.UserPlan.Name;
            properties["description"] = planInfo.UserPlan.Description;
            properties["enabled"] = planInfo.UserPlan.Enabled;

            SetFormProperties(properties);
        }
    }
}
