using System;
using System.Collections;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.TreeWizard;
using LanmeFen.UI.Wizard;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.CP.Lib;
using System.Web;

namespace Minonex.CP.common.widgets.plans {
    /// <summary>
    /// Service Wizard abstract class implementing common plan wizard interface
    /// </summary>
    public abstract class ServiceWizard : TreeWizard {
        public ServiceWizard(FormTableMode mode) : base() {
            RootNode = Root();

            // set mode
            RootNode.PageProperties.Add("mode", mode);
            _mode = mode;

        }

        private FormTableMode _mode;

        /// <summary>
        /// Gets current mode
        /// </summary>
        public FormTableMode Mode {
            get {
                return _mode;
            }
        }


        /// <summary>
        /// Gets the service root node
        /// </summary>
        /// <returns></returns>
        protected abstract TreeNode Root();

        /// <summary>
        /// Find a service by its id
        /// </summary>
        /// <param name="serviceID">Service id to look for</param>
        /// <returns>Service bundle corresponding to the given service id. Can be null.</returns>
        public ComponentBundle FindService(int serviceID) {
            foreach (ComponentBundle sp in Services) {
                if (sp.ServiceID.ID == serviceID) {
                    return sp;
                }
            }
            return null;
        }
        /// <summary>
        /// Array of seleted service bundles.
        /// </summary>
        public ComponentBundle[] SelectedServices {
            get {
                if (_selectedServices == null) {
                    // Extract the selected services directly from the Wizard.Data
                    ArrayList selectedServices = new ArrayList();
                    IDictionary wizardData = this.WizardData;

                    foreach (ComponentBundle sp in Services) {
                        string serviceID = String.Format("root.services.serviceID_{0}", sp.ServiceID.ID);
                        if (wizardData.Contains(serviceID)) {
                            selectedServices.Add(sp);
                        }
                    }


                    _selectedServices =

                        (ComponentBundle[])selectedServices.ToArray(ServiceType);

                }
                return _selectedServices;
            }
        }
        protected abstract Type ServiceType { get; }
        public abstract ComponentBundle[] Services { get; }
        private ComponentBundle[] _selectedServices;
    }
}
