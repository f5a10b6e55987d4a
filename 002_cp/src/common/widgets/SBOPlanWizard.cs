using System;
using System.Collections;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.Caching;

using LanmeFen.UI.TreeWizard;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using LanmeFen.WVH;
using Minonex.CP.Lib;




namespace Minonex.CP.common.widgets.plans
{
    /// <summary>
    /// Plans Wizard class, a plan is seen as a special service bundle
    /// </summary>
    public abstract class PlanWizard : ServiceWizard {

        private int _planID;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name='mode'>FormTableMode</param>
        /// <param name='planID'>Plan ID</param>
        public PlanWizard(FormTableMode mode, int planID) : base(mode) {
            _planID = planID;
        }


        /// <summary>
        /// Gets PlanDefInfo loaded from the database (without any change).
        /// Once it has been loaded can it be retrieved from the cache.
        /// </summary>
        public PlanDefInfo OrginalPlanInfo {
            get {
                // Check if the plan info is in the cache
                object item = GetFromCache("planInfoCacheKey");

                if (item != null)
                    return (PlanDefInfo)item;
                
                // Obtain an connection
                IProvEngineConn pe = ConnectionManager.CurrentProvEngine();
                if (pe == null) {
                    throw new InternalErrorException(_("MSGID_194"));
                }

                PlanDefInfo planInfo = LoadPlanInfo(pe, PlanID);
                if (planInfo == null) {
                    throw new InternalErrorException(_("MSGID_1032"));
                }

                // Save the plan info in the cache 
                // We don't need to worry about the changes made to _planInfo
                // because specific set operations are called in the sub wizard pages
                AddToCache("planInfoCacheKey", planInfo);
                return planInfo;
            }
        }


        /// <summary>
        /// Get a PlanDefInfo object containing the new infos.
        /// </summary>
        public PlanDefInfo PlanInfo {
            get {
                PlanDefInfo planInfo;
                if (PlanID == -1) {
                    planInfo = Activator.CreateInstance(PlanInfoType) as PlanDefInfo;
                }
                else {
                    planInfo = OrginalPlanInfo;
                }
                ReadPlanInfo(planInfo);
                return planInfo;
            }
        }

        /// <summary>
        /// Write back plan info data.
        /// </summary>
        /// <param name="planInfo">Plan Info Object</param>
        protected virtual void ReadPlanInfo(PlanDefInfo planInfo) {
            PlanDefData plan = planInfo.Plan;

            // For General Data page
            IDictionary generalPageData = WizardData["root.generalData"] as IDictionary;
            plan.Name = generalPageData["name"] as string;
            plan.Description = generalPageData["description"] as string;
            if (Mode == FormTableMode.Add) {
                plan.Enabled = true;
            }


            // For Services
            IDictionary pagesData = WizardData;
            ComponentBundle[] services = SelectedServices;

            planInfo.ServicePlanConfigs = new ServicePlanConfigInfo[services.Length];

            int i = 0;
            foreach (ComponentBundle service in services) {
                string serviceID = String.Format("root.services.serviceID_{0}", service.ServiceID.ID);
                IDictionary pageData = pagesData[serviceID] as IDictionary;
                ServicePlanConfigInfo spcinfo = (ServicePlanConfigInfo)pageData["config"];

                planInfo.ServiceList[i++] = spcinfo;
            }
        }


        /// <summary>
        /// Ths plan ID for the Wizard, -1 if this is a new plan.
        /// </summary>
        public int PlanID {
            get { return _planID; }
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
                Data[key]= mykey;
            }

            cache.Insert(mykey,
                            obj,
                            null,
                            // keep in the cache for half an hour
                            DateTime.Now.AddMinutes(30),
                            TimeSpan.Zero);
        }

        protected abstract Type PlanInfoType { get; }

        /// <summary>
        /// Load the Plan Info.
        /// </summary>
        /// <param name="pe">IProvEngineConn</param>
        /// <param name="planID">Plan ID</param>
        /// <returns>PlanDefInfo bundle</returns>
        protected abstract PlanDefInfo LoadPlanInfo(IProvEngineConn pe, int planID);

    }
}
