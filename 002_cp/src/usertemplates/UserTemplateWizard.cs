/*
 * Drives the user template wizard for one site, either creating a template or editing an existing
 * one. The tree root runs three steps in order: general data, the services subtree and the
 * summary. SiteInfo and the plan's service configurations are each fetched once and kept in the
 * wizard cache under fixed keys. Services combines both: it lists the site's user-provisionable
 * services that are enabled, and in Edit mode also those the stored plan already uses.
 */
using System;
using System.Collections;
using System.Resources;
using System.Web;
using System.Web.UI;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Portal;
using LanmeFen.UI.TreeWizard;
using Minonex.Resource;
using Minonex.WVH;
using Minonex.CP;
using Minonex.CP.common.widgets.plans;
using Minonex.CP.Lib;
using Minonex.CP.services;
using Control=System.Web.UI.Control;
using WebControl=System.Web.UI.WebControls.WebControl;

namespace Minonex.CP.siteadmin.usertemplates
{
	public class UserTemplateWizard : PlanWizard
	{
        /// <summary>
        /// The two shorter constructors below choose New with plan id -1, or Edit with a given plan
        /// id.
        /// </summary>
        public UserTemplateWizard(string siteName, FormTableMode mode, int planID)
            : base (mode, planID)
        {
            Title = _("MSGID_914"); // "User Template Sign-up Wizard"
            _siteName = siteName;
        }
        
        public UserTemplateWizard(string siteName)
            : this(siteName, FormTableMode.New, -1)
        {
        }

        public UserTemplateWizard(string siteName, int planID)
            : this(siteName, FormTableMode.Edit, planID)
        {
        }
        #region TreeWizard Abstract Members


        /// <summary>
        /// The tree root is created with no parent and no data.
        /// </summary>
        protected override LanmeFen.UI.TreeWizard.TreeNode Root()
		{
			return new WizardTreeRoot("root", null, null);
		}

        internal class WizardTreeRoot : TreeNode
        {
            public WizardTreeRoot(string id, TreeNode t, Hashtable data)
                :base (id, t, data)
            {
            }

            protected override void InitializeBaseSteps()
            {
                // The summary page reads this step's data under root.generalData.
                AddStep("generalData", typeof(UserTemplateInfoPage));
                AddStep("services", typeof(ServicesRootNode));
                AddStep("summary", typeof(SummaryWizardPage));
            }
        }
        #endregion TreeWizard Abstract Members

        #region PlanWizard Abstract Members

        /// <summary>
        /// ServiceType and PlanInfoType tell the base wizard which concrete service and plan types
        /// this wizard works with.
        /// </summary>
        protected override Type ServiceType
        {
            get
            { 
                return typeof(VirtualServiceInfo); 
            }
        }

        protected override Type PlanInfoType
        {
            get 
            { 
                return typeof(UserPlanInfo); 
            }
        }


        /// <summary>
        /// Reads the stored template through the provisioning engine by plan key.
        /// </summary>
        protected override PlanDefInfo LoadPlanInfo(IProvEngineConn pe, int planID)
        {
            return pe.GetUserTemplateInfo(new PlanDefKey(PlanID));
        }
        #endregion PlanWizard Abstract Members

        public string SiteName
        { 
            get { return _siteName; } 
        }

        /// <summary>
        /// Cache first; on a miss the site is read by name from the current provisioning engine and
        /// then cached. A missing engine connection or an unknown site raises
        /// InternalErrorException instead of returning null.
        /// </summary>
        public SiteInfo SiteInfo
		{
			get
			{
				object obj = GetFromCache("siteInfoCacheKey");
				if (obj != null)
				{
					return (SiteInfo)obj;
				}

				IProvEngineConn pe = ConnectionManager.CurrentProvEngine();
				if (pe == null)
				{
					throw new InternalErrorException(_("MSGID_194")); // "Internal error: no provisioning engine connection has been established."
				}

				SiteInfo siteInfo = pe.GetSiteInfo(new OUKey(SiteName));
				if (siteInfo == null)
				{
					throw new InternalErrorException(_("MSGID_266")); // "Internal error: site data cannot be read."
				}
				AddToCache("siteInfoCacheKey", siteInfo);
				return siteInfo;
			}
		}

        /// <summary>
        /// Service configurations of the plan as first loaded, cached under their own key after the
        /// first read.
        /// </summary>
        private ServicePlanConfigInfo[] UserPlans
        {
            get
            {
                object obj = GetFromCache("userSvcPlansCacheKey");
                if (obj != null)
                {
                    return (ServicePlanConfigInfo[])obj;
                }
            
                ServicePlanConfigInfo[] userPlans = OrginalPlanInfo.ServicePlanConfigs;
                AddToCache("userSvcPlansCacheKey", userPlans);
            
                return userPlans;
            }
        }
        
        public override ComponentBundle[] Services
        {
            get
            {
                // Example: the plan uses service 5, now disabled, and the site offers
                // provisionable services 5 (disabled), 7 (enabled) and 9 (disabled); Edit mode
                // returns 5 and 7, New mode only 7.
                if (Mode == FormTableMode.Edit)
                {
                    ServicePlanConfigInfo[] planConfigs = UserPlans;
                
                    VirtualServiceInfo[] provisionableServices = 
                        PluginManager.Instance.GetUserProvisionableServices(SiteInfo.Services);

                    // this arrayList will hold every service that is present in provisionableServices
                    // AND EITHER has been used in the plan OR is enabled in the site
                    ArrayList retList = new ArrayList();

                    // build a list of the ids of the services that have been used in planInfo
                    ArrayList planIds = new ArrayList(); 
                    foreach (ServicePlanConfigInfo config in planConfigs)
                    {
                        planIds.Add(config.ServiceID.ID);
                    }
                    
                    // loop through all provisionable services and find which
                    // ones have either been used in the plan or are currently enabled
                    foreach (VirtualServiceInfo vsi in provisionableServices)
                    {
                        // A service is listed once even if several plan configurations share its
                        // id.
                        if (planIds.Contains(vsi.ServiceID.ID)
                            || vsi.VirtualService.CurrentStatus)
                        {
                            retList.Add(vsi);
                        }
                    }
                    // Both branches return an empty VirtualServiceInfo array rather than null when
                    // nothing qualifies.
                    if (retList.Count == 0)
                    {
                        return new VirtualServiceInfo[0];
                    }
                    return (VirtualServiceInfo[])retList.ToArray(typeof(VirtualServiceInfo));
                }
                else
                {
                    ArrayList retList = new ArrayList();
                    VirtualServiceInfo[] services =
                        PluginManager.Instance.GetUserProvisionableServices(SiteInfo.Services);

                    foreach (VirtualServiceInfo svcinfo in services)
                    {
                        if (svcinfo.VirtualService.CurrentStatus)
                        {
                            retList.Add(svcinfo);
                        }
                    }
                    if (retList.Count == 0)
                    {
                        return new VirtualServiceInfo[0];
                    }
                    return (VirtualServiceInfo[])retList.ToArray(typeof(VirtualServiceInfo));
                }
            }
        }

		string _siteName;
	}
}
