/*
 * Provides base wizard pages that configure one service of a plan. Each page gets its service id
 * from its init data and looks up the service's bundle lazily through the owning wizard.
 * Plan-aware subclasses seed the page data with the stored plan's config for that service, or with
 * a fresh default. The options variant hosts an options table control: on load it copies the
 * config into the table, and on save it copies the table back out, rebuilding the component config
 * list from what the table returns.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using LanmeFen.UI.FormTable;
using LanmeFen.UI.TreeWizard;
using Minonex.WVH;
using LanmeFen.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.common.widgets.plans {
    public abstract class BaseServiceConfigPage : WizardPage {

        public BaseServiceConfigPage(string id, TreeNode t, Hashtable data)
            : base(id, t, data) {
        }

        /// <summary>
        /// BaseServicesRootNode puts the int service id under serviceID in the init data of each
        /// config step it adds.
        /// </summary>
        protected int ServiceID;

        public override void Initialize(Hashtable initData) {
            base.Initialize(initData);
            // The unboxing cast needs an int stored under serviceID in the init data.
            ServiceID = (int)initData["serviceID"];
        }

        protected ComponentBundle Service {
            get {
                // The result is cached after the first successful lookup; when FindService finds
                // no match it returns null, so the search runs again on the next access.
                if (_service == null) {
                    _service = Wizard.FindService(ServiceID);
                }
                return _service;
            }
        }
        private ComponentBundle _service;

        /// <summary>
        /// Returns service wizard that owns current page.
        /// </summary>
        public ServiceWizard Wizard {
            get {
                return (ServiceWizard)base.Wizard;
            }
        }


    }

    public abstract class BaseTemplateServiceConfigPage : BaseServiceConfigPage {
        public BaseTemplateServiceConfigPage(string id, TreeNode t, Hashtable data) : base(id, t, data) {
        }

        /// <summary>
        /// For an existing plan, the stored plan's bundle for this service id becomes the page
        /// config; the first match wins.
        /// </summary>
        public override void SetDefaultPageData(IDictionary data) {
            if (Wizard.PlanID != -1) {
                PlanDefInfo orginalPlan = Wizard.OrginalPlanInfo;

                foreach (ComponentBundle service in orginalPlan.ServiceList) {
                    if (service.ServiceID.ID == ServiceID) {
                        data["config"] = service;
                        break;
                    }
                }
            }

            // can't found config => set default

            if (data["config"] == null) {
                // This branch runs for new plans and for services the stored plan lacks; the
                // default config carries only the service key and the default pool name.
                ServicePlanConfigInfo config = new ServicePlanConfigInfo();
                config.ServicePlanConfig.ServiceID = new ServiceKey(ServiceID);
                config.ServicePlanConfig.DefaultPoolName = DefaultPoolName;
                data["config"] = config;
            }
        }

        /// <summary>
        /// Null unless a subclass overrides it, so the default config then has no pool name.
        /// </summary>
        protected virtual string DefaultPoolName { get { return null; } }

        /// <summary>
        /// Returns service plan wizard that owns current page.
        /// </summary>
        public PlanWizard Wizard {
            get {
                return (PlanWizard)base.Wizard;
            }
        }


    }


    /// <summary>
    /// Base class for all pages that allow configure service options
    /// </summary>
    public abstract class BaseServiceOptionsConfigPage : BaseServiceConfigPage {

        public BaseServiceOptionsConfigPage(string id, TreeNode t, Hashtable data)
            : base(id, t, data) {
        }

        private IServiceOptionsTable _optionsTable;
        protected IServiceOptionsTable OptionsTable {
            get {
                // The table is created once, on first access, through the subclass factory, and
                // HasButtons is turned off before it is returned.
                if (_optionsTable == null) {
                    _optionsTable = CreateOptionsTable();
                    _optionsTable.HasButtons = false;
                }
                return _optionsTable;
            }
        }
        protected abstract IServiceOptionsTable CreateOptionsTable();
        protected override void CreateChildControls() {
            // The cast needs the object returned by CreateOptionsTable to be a Control.
            Controls.Add((Control)OptionsTable);
        }

    }
    public abstract class BasePlanServiceOptionsConfigPage : BaseServiceOptionsConfigPage {

        public BasePlanServiceOptionsConfigPage(string id, TreeNode t, Hashtable data)
            : base(id, t, data) {
        }

        /// <summary>
        /// The config is seeded the same way as in BaseTemplateServiceConfigPage: the stored bundle
        /// for an existing plan, otherwise a default.
        /// </summary>
        public override void SetDefaultPageData(IDictionary data) {
            if (Wizard.PlanID != -1) {
                PlanDefInfo orginalPlan = Wizard.OrginalPlanInfo;

                foreach (ComponentBundle service in orginalPlan.ServiceList) {
                    if (service.ServiceID.ID == ServiceID) {
                        data["config"] = service;
                        break;
                    }
                }
            }

            // can't found config => set default
            if (data["config"] == null) {
                ServicePlanConfigInfo config = new ServicePlanConfigInfo();
                config.ServicePlanConfig.ServiceID = new ServiceKey(ServiceID);
                config.ServicePlanConfig.DefaultPoolName = DefaultPoolName;
                data["config"] = config;
            }
        }

        protected virtual string DefaultPoolName { get { return null; } }

        /// <summary>
        /// Returns service plan wizard that owns current page.
        /// </summary>
        public PlanWizard Wizard {
            get {
                return (PlanWizard)base.Wizard;
            }
        }

        /// <summary>
        /// Load pushes the config into the table and save pulls edits back into the same object, so
        /// both need SetDefaultPageData to have stored a ServicePlanConfigInfo under config.
        /// </summary>
        protected override void LoadPageData(IDictionary data) {
            WriteServicePlanConfigInfo(data["config"] as ServicePlanConfigInfo);
        }

        protected override void SavePageData(IDictionary data) {
            ReadServicePlanConfigInfo(data["config"] as ServicePlanConfigInfo);
        }

        /// <summary>
        /// Writes Service Plan Config Info into page controls
        /// </summary>
        /// <param name="spcinfo">Service config info</param>
        protected virtual void WriteServicePlanConfigInfo(ServicePlanConfigInfo spcinfo) {
            // This makes sure the options table exists and is in the control tree before values
            // are written into it.
            EnsureChildControls();
            OptionsTable.SetServiceConfig(spcinfo.ServicePlanConfig.config);
            // Service-level settings are set first, then each stored component config in turn.
            foreach (ServiceComponentPlanConfigData scpcdata in spcinfo.ServiceComponentPlanConfigs) {
                OptionsTable.SetServiceComponentConfig(scpcdata);
            }
        }

        protected virtual void ReadServicePlanConfigInfo(ServicePlanConfigInfo spcinfo) {
            EnsureChildControls();
            spcinfo.ServicePlanConfig.config = OptionsTable.GetServiceConfig();
            IDictionary newServConfigs =
                OptionsTable.GetServiceComponentConfigs();
            // Existing component configs are indexed by component id, so an entry that is kept
            // reuses its old object and only its config is replaced.
            ListDictionary serviceComponentCache = new ListDictionary();
            foreach (ServiceComponentPlanConfigData data in
                spcinfo.ServiceComponentPlanConfigs) {
                serviceComponentCache[data.ServiceComponentID.ID] = data;
            }
            {
                ArrayList configsList = new ArrayList();
                // The loop walks the service's components in their own order and keeps only those
                // the table returned settings for, so any other component drops out of the plan.
                // Example: components 3, 5 and 8 with table settings for 3 and 8 give a two-entry
                // array, where 3 reuses its old entry if one existed and 8 gets a new one.
                foreach (ComponentData component in Service.ComponentList) {
                    int compId = component.ComponentID.ID;
                    if (newServConfigs.Contains(compId)) {
                        ServiceComponentPlanConfigData compData =
                            serviceComponentCache[compId] as
ServiceComponentPlanConfigData;
                        // A component with no prior entry gets one built from its id, name and
                        // version.
                        if (compData == null) {
                            compData = new ServiceComponentPlanConfigData();
                            compData.ServiceComponentID = component.ComponentID;
                            compData.Name = component.ComponentName;
                            compData.Version = component.ComponentVersion;
                        }
                        compData.config =
                            newServConfigs[compId] as EDictionary;
                        configsList.Add(compData);
                    }
                }
                spcinfo.ServiceComponentPlanConfigs = (ServiceComponentPlanConfigData[])configsList.ToArray(typeof(ServiceComponentPlanConfigData));
            }
        }
    }
}
