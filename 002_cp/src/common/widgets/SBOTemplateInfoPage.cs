/*
 * Supplies the general-data page of the plan wizard and, when an existing plan is edited, seeds
 * its name and description from the stored plan.
 */
using System.Collections;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using LanmeFen.UI.TreeWizard;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using LanmeFen.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.common.widgets.plans
{
    /// <summary>
    /// PlanWizardPage define the Plan page for PlanWizard
    /// </summary>
    public abstract class BaseTemplateInfoPage : SingleFormTableWizardPage {
        public BaseTemplateInfoPage(string id, TreeNode t, Hashtable data) : base(id, t, data) {
        }
        public override void SetDefaultPageData(IDictionary data) {
            if (Wizard.PlanID != -1) {
                SetDefaultTemplatePageData(data, Wizard.OrginalPlanInfo);
            }
        }
        protected virtual void SetDefaultTemplatePageData(IDictionary data, PlanDefInfo pinfo) {
            PlanDefData pdata = pinfo.Plan;
            // PlanWizard.ReadPlanInfo reads these same keys back from root.generalData when it
            // builds the plan.
            data["name"] = pdata.Name;
            data["description"] = pdata.Description;
        }


        /// <summary>
        /// Returns service plan wizard that owns current page.
        /// </summary>
        public PlanWizard Wizard {
            get {
                return (PlanWizard)base.Wizard;
            }
        }

    }
}
