/*
 * Builds the services branch of the plan wizard tree. When services are enabled globally, the
 * branch starts with a single selection step, and config steps are added or removed per service as
 * the selection page's checkboxes change. Otherwise a config step is added for every service up
 * front.
 */
using System;
using System.Data;
using System.Collections;
using LanmeFen.UI.TreeWizard;
using Minonex.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.common.widgets.plans {
    /// <summary>
    /// Services Root Node class.
    /// </summary>
    public abstract class BaseServicesRootNode : TreeNode {
        public BaseServicesRootNode(string id, TreeNode t, Hashtable data) : base(id, t, data) {
        }
        protected override void InitializeBaseSteps() {
            if (Globals.HasServices) {
                AddStep("selection", SelectServicesPageType());
            }
            else {
                // Each step id is serviceID_<id>, and its init data carries the int id that
                // BaseServiceConfigPage.Initialize reads.
                foreach (ComponentBundle service in Wizard.Services) {
                    string serviceStep = String.Format("serviceID_{0}", service.ServiceID.ID);
                    Hashtable steInitData = new Hashtable();
                    steInitData["serviceID"] = service.ServiceID.ID;
                    AddStep(serviceStep, ServiceConfigPageType(), steInitData);
                }
            }
        }

        public override void UpdateSteps() {
            Step step = GetCurrentStep();
            string stepId = step.GetRelativeId();
            // Only the selection step changes the tree; other steps leave it as it is.
            if (stepId == "selection") {
                Hashtable data = step.GetData();
                IDictionaryEnumerator it = data.GetEnumerator();
                while (it.MoveNext()) {
                    String key = it.Key as String;
                    // Keys are split on underscore: serviceID_12 gives the parts serviceID and 12,
                    // and 12 is parsed as the new step's service id; keys with any other prefix
                    // are ignored.
                    String[] keyPart = key.Split(new char[] { '_' });
                    if (keyPart[0] == "serviceID") {
                        // A ticked box adds a step and an unticked one deletes it, with the
                        // checkbox key as the step id.
                        if ((bool)it.Value) {
                            
                            Hashtable initData = new Hashtable();
                            initData["serviceID"] = Int32.Parse(keyPart[1]);
                            AddStep(key, ServiceConfigPageType(), initData);
                        }
                        else {
                            DeleteStep(key);
                        }
                    }
                }
            }
        }

        protected abstract Type SelectServicesPageType();

        protected abstract Type ServiceConfigPageType();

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
