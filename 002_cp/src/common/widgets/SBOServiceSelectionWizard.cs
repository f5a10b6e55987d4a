using System;
using System.Collections;
using System.Web.Caching;
using LanmeFen.UI.Wizard;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.CP.Lib;


namespace Minonex.CP.common.widgets.plans {
    /// <summary>
    /// Service selection Wizard class, It is inherited from Wizard.
    /// </summary>
    public abstract class ServiceSelectionWizard : Wizard, IServiceSelectionWizard {
        public ServiceSelectionWizard(WizardMode mode)
            : base(mode) {
        }


        private Type _SummaryWizardPage;
        private Type _ServiceConfigWizardPage;


        /// <summary>
        /// The Summary Page must be present.
        /// </summary>
        /// <param name='value'>Type of wizard page</param>
        public Type SummaryWizardPage {
            get {
                return _SummaryWizardPage;
            }
            set {
                _SummaryWizardPage = value;
            }
        }


        /// <summary>
        /// Gets a Service Configuration Wizard Page Type
        /// </summary>
        public Type ServiceConfigWizardPage {
            get {
                return _ServiceConfigWizardPage;
            }
            set {
                _ServiceConfigWizardPage = value;
            }
        }


        protected override void DoSetDefaults(IDictionary defaultValues) {
            InitializeServiceSelectionInfo(defaultValues);
        }


        /// <summary>
        /// Initializes ServiceSelectionInfo.
        /// </summary>
        /// <param name="defaultValues">IDictionary</param>
        protected virtual void InitializeServiceSelectionInfo(IDictionary defaultValues) {
            defaultValues["servicesPages"] = new ArrayList();
            defaultValues["servicesPagesCount"] = 0;
            defaultValues["servicesData"] = new Hashtable();
            defaultValues["servicesSettings"] = new Hashtable();
            defaultValues["pagesOnStackBeforeServices"] = 0;
        }


        /// <summary>
        /// Returns the next wizard page type for its derived sub-class
        /// </summary>
        /// <returns>Wizard page Type</returns>
        public Type NextServicePage() {
            if (CurrentServicePage >= (int)Data["servicesPagesCount"]) {
                return SummaryWizardPage;
            }
            else {
                return ServiceConfigWizardPage;
            }
        }


        /// <summary>
        /// The index of the current service page
        /// </summary>
        protected int CurrentServicePage {
            get {
                return
                    CurrentPageNumber -
                    (int)Data["pagesOnStackBeforeServices"];
            }
        }


        /// <summary>
        /// The current service.
        /// </summary>
        public ComponentBundle CurrentService {
            get {
                ArrayList servicesPages =

                    Data["servicesPages"] as ArrayList;
                int serviceIndex =

                    (int)(servicesPages[CurrentServicePage-1]);
                return Services[serviceIndex];
            }
        }


        /// <summary>
        /// Returns the array of selected services
        /// </summary>
        public ComponentBundle[] SelectedServices {
            get {
                ArrayList servicesPages = Data["servicesPages"] as ArrayList;
                ArrayList srvc = new ArrayList();
                foreach (int i in servicesPages) {
                    srvc.Add(Services[i]);
                }
                return (ComponentBundle[])srvc.ToArray(ServiceType);
            }
        }
        /// <summary>
        /// Rebuild the service pages list.
        /// </summary>
        public void ResetServicePages() {
            IDictionary servicesData = Data["servicesData"] as IDictionary;
            IDictionary servicesSettings = Data["servicesSettings"] as IDictionary;
            ArrayList servicesPages = new ArrayList();
            int index = 0;

            foreach (ComponentBundle service in Services) {
                string serviceName = String.Format("serviceID{0}", service.ServiceID.ID);
                bool serviceNameVal = (bool)servicesData[serviceName];
                if (serviceNameVal) {
                    servicesPages.Add(index);
                }
                else {
                    if (servicesSettings != null) {
                        servicesSettings[service.ServiceID.ID] = null;
                    }
                }
                index++;
            }
            Data["servicesPages"] = servicesPages;
            Data["servicesPagesCount"] = servicesPages.Count;
            Data["pagesOnStackBeforeServices"] = CurrentPageNumber;
        }
        // return null if no data cached
        public object GetFromCache(string key) {
            // Check if the plan info is in the cache
            Cache cache = Page.Cache;
            string cachekey = Data[key] as string;
            if (cachekey != null) {
                object cachedObj = cache.Get(cachekey);
                if (cachedObj != null) {
                    return cachedObj;
                }
            }
            return null;
        }
        public void AddToCache(string key, object obj) {
            // Save the plan info in the cache 
            // We don't need to worry about the changes made to _planInfo
            // because specific set operations are called in the sub wizard pages
            Cache cache = Page.Cache;

            string mykey = Data[key] as string;

            if (mykey == null) {
                mykey = Guid.NewGuid().ToString();
                Data[key] = mykey;
            }

            cache.Insert(mykey,
                            obj,
                            null,
                            // keep in the cache for half an hour
                            DateTime.Now.AddMinutes(30),
                            TimeSpan.Zero);
        }

        /// <summary>
        /// Gets the type of the Service Wizard Page
        /// </summary>
        protected abstract Type ServiceType { get; }


        /// <summary>
        /// Gets the array of Service ComponentBundle objects
        /// </summary>
        public abstract ComponentBundle[] Services { get; }


        /// <summary>
        /// Wizard mode should be known
        /// </summary>
        WizardMode IServiceSelectionWizard.Mode {
            get {
                return Mode;
            }
        }
    }
}
