/*
 * Builds the wizard page where services are picked for a plan: one checkbox row per service the
 * owning PlanWizard offers, and, when an existing plan is edited, those boxes are pre-ticked for
 * the services the stored plan already holds. Row ids take the form serviceID_<id>, which
 * BaseServicesRootNode later splits to add or remove one config step per ticked service.
 */
using System;
using System.Data;
using System.Collections;
using System.Reflection;   
using LanmeFen.UI.FormTable;
using LanmeFen.UI.TreeWizard;
using Minonex.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.common.widgets.plans {

    public abstract class BaseSelectServicesPage : SingleFormTableWizardPage {
        public BaseSelectServicesPage(string id, TreeNode t, Hashtable data)
            : base(id, t, data) {
        }
        protected override void PrepareForm(FormTable Form) {
            ComponentBundle[] services = Wizard.Services;
            Form.Title = _("MSGID_939");
            // No services available
            if (services.Length == 0) {
                Form.Rows.Add(new TitleRow(_("MSGID_499")));
            }

            foreach (ComponentBundle service in services) {
                string label = String.Format(_("MSGID_696"), ServiceDisplayName(service), ServiceVersion(service));
                string id = String.Format("serviceID_{0}", service.ServiceID.ID);
                CheckBoxRow row =
                    new CheckBoxRow(id, label);
                Form.Rows.Add(row);
            }
        }
        protected virtual string ServiceDisplayName(ComponentBundle serviceInfo) {
            ConfigData data = serviceInfo.Data;
            // The field must exist as a public field on the runtime type of the bundle's Data,
            // since GetField returns null for a missing field; ServiceVersion reads its value the
            // same way.
            FieldInfo fieldInfo = data.GetType().GetField("ServiceDisplayName");
            string display_name = fieldInfo.GetValue(data) as string;
            return _(display_name);
        }
        protected virtual string ServiceVersion(ComponentBundle serviceInfo) {
            ConfigData data = serviceInfo.Data;
            FieldInfo fieldInfo = data.GetType().GetField("ServiceVersion");
            return fieldInfo.GetValue(data) as string;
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
    public abstract class BaseTemplateSelectServicesPage : BaseSelectServicesPage {


        public BaseTemplateSelectServicesPage(string id, TreeNode t, System.Collections.Hashtable data) : base(id, t, data) { }

        public override void SetDefaultPageData(System.Collections.IDictionary data) {
            // -1 marks a new plan, which has no stored services, so every checkbox keeps its
            // default.
            if (Wizard.PlanID != -1) {
                PlanDefInfo orginalPlan = Wizard.OrginalPlanInfo;
                SetDefaultTemplatePageData(data, orginalPlan);
            }
        }
            
        protected virtual void SetDefaultTemplatePageData(System.Collections.IDictionary data,
            PlanDefInfo pinfo) {
            // Each key matches a checkbox row id from PrepareForm, so setting it true ticks that
            // service's box; services absent from the stored plan get no key.
            foreach (ComponentBundle serviceInfo in pinfo.ServiceList) {
                string key = String.Format("serviceID_{0}", serviceInfo.ServiceID.ID);
                data[key] = true;
            }
        }
    }
}
