/*
 * Lets an administrator configure one service for an organization inside a multi-step wizard,
 * including pool and resource placement when pools are enabled. Each service's state lives in
 * Wizard.Data["servicesSettings"][ServiceID.ID] as a dictionary holding "config" (the service's
 * VirtualServiceInfo), "resourceSelectionType" and "resourceID". LoadPageData creates that entry,
 * or converts a plan's config into a VirtualServiceInfo, and pushes it into the controls through
 * WriteServiceConfigInfo. SavePageData records the resource choice and then pulls the controls
 * back into the VirtualServiceInfo through ReadServiceConfigInfo. The resource dropdown is filled
 * from a list kept in the wizard cache, refreshed on demand by querying the provisioning engine.
 */
using System;
using System.Collections;
using System.Web.UI;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Wizard;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.CP.common;
using Minonex.CP.common.widgets.plans;
using Minonex.CP.services;
using Minonex.CP.Lib;
using System.Web.UI.WebControls;
using Minonex.ResourceManager;
using LanmeFen.WVH;
using LanmeFen;
using System.Collections.Specialized;

namespace Minonex.CP.ispadmin.sites
{
	public class ServiceConfigWizardPage : OLDBaseServiceOptionsConfigPage
	{
		/// <summary>
		/// Created only by CreatePoolSelectionForm, so these three stay null when Globals.HasPools
		/// is false; every use below sits behind a HasPools check.
		/// </summary>
		FormTable _poolForm;
		RadioButtonsRow	rbrow;
		DropDownListRowWithRefresh resourcerow;
		
		public ServiceConfigWizardPage(OrgWizard wizard) : base(wizard)
		{
			Title = _("MSGID_833");

            if (Globals.HasServices)
				Description = _("MSGID_126");
		}

		/// <summary>
		/// Walks servicesSettings, then the per-service entry, then "config", so the per-service
		/// entry must already exist (LoadPageData ensures it). Yields null while "config" still
		/// holds something other than a VirtualServiceInfo.
		/// </summary>
		public VirtualServiceInfo VirtualServiceInfo
		{
			get
            {
				Hashtable _data = Wizard.Data["servicesSettings"] as Hashtable;
				IDictionary _data2 = _data[ServiceID.ID] as IDictionary;
                return _data2["config"] as VirtualServiceInfo;
			}
		}

		ResourceDetails[] _resource_list;
		/// <summary>
		/// Looks first in the field, then in the wizard cache under "ResourcesCacheKey_" plus the
		/// service ID, and returns an empty array if neither has it. The null-config check runs
		/// before the field check, so a missing config always gives an empty list.
		/// </summary>
		public ResourceDetails[] ResourceList
		{
			get 
			{
				VirtualServiceInfo _vsinfo = VirtualServiceInfo;
				if(_vsinfo == null)
					return new ResourceDetails[0];				

				string _cachekey = "ResourcesCacheKey_" + _vsinfo.ServiceID.ToString();

				if(_resource_list != null)
					return _resource_list;

				object _data = Wizard.GetFromCache(_cachekey);

				if( _data != null )
				{
					_resource_list = (ResourceDetails[])_data;
					return _resource_list;
				}
				else
					return new ResourceDetails[0];

			}
			// Writes both the field and the wizard cache under the same key the getter reads;
			// VirtualServiceInfo must not be null here.
			set
			{				
				string _cachekey = "ResourcesCacheKey_" + VirtualServiceInfo.ServiceID.ToString();
				_resource_list = value;
				Wizard.AddToCache(_cachekey,_resource_list);
			}
		}

		#region Wizard Page Properties
		// override properties
		public override Type NextPage
		{
			get { return Wizard.NextServicePage();	}
		}

		/// <summary>
		/// Hides the base Wizard with a cast, so this page throws InvalidCastException if hosted by
		/// a wizard that is not an OrgWizard.
		/// </summary>
		public new OrgWizard Wizard
        {
			get { return (OrgWizard)base.Wizard; }
		}
		#endregion

		#region Displays
		/// <summary>
		/// The pool form is added before the base options controls so it renders above them, and it
		/// is filled only after base.CreateChildControls has built the options table.
		/// </summary>
		protected override void CreateChildControls()
		{
			// Add server selection ui
			if (Globals.HasPools)
			{
				_poolForm = CreatePoolSelectionForm();
				Controls.Add(_poolForm);
				Controls.Add(HtmlUtil.Br());
			}
			// Display new or existing service options data, if provision
			base.CreateChildControls();

			// Fill out the pool selection and options form with data
			if (Globals.HasPools && PageData != null)
            {
				_poolForm.GetFormProperties();
				FillServerData();
			}
		}

		/// <summary>
		/// Both pool-row variants use the key "poolname", so WriteServiceConfigInfo and
		/// ReadServiceConfigInfo reach the pool value the same way whether it is editable or not.
		/// </summary>
		private FormTable CreatePoolSelectionForm()
		{
			FormTable poolform = new FormTable();
			poolform.Mode = FormTableMode.Edit;
			poolform.Help = new ContextHelp("selling_services_to_an_organization2", ConnectionManager.CurrentProvEngine().Login.IsResAdmin);
			poolform.HasButtons = false;
			poolform.Title	= _("MSGID_308");

			// A pool may be picked only when creating, or when editing a service not yet on the
			// site; an existing service shows its pool read-only.
			if (IsPoolSelectable)
            {
				//Fill the list with pools; but none selected
				PoolData[] poolslist = Wizard.Pools;
				DropDownListRow poolrow = new DropDownListRow("poolname", _("MSGID_617"), FormTableFlags.CompareRequired);
                foreach (PoolData pd in poolslist)
                {
					poolrow.AddItem(pd.name, pd.name);
				}
                poolrow.EmbeddedHelpMsg = _("MSGID_3429C4CB");                
				poolform.Rows.Add(poolrow);
			}
            else
            {
                TextBoxRow poolRow = new TextBoxRow("poolname", _("MSGID_617"));
                poolRow.AddStyle = FormTableRowStyle.Disabled;
                poolRow.AddStyle = FormTableRowStyle.Disabled;
                poolRow.EmbeddedHelpMsg = _("MSGID_3429C4CB");                     
				poolform.Rows.Add(poolRow);
			}

			// The item values "automatic" and "manual" are the strings SavePageData compares
			// against.
			rbrow =	new RadioButtonsRow ("resourceselectiontype", _("MSGID_745"));
			rbrow.AddItem ("automatic", _("MSGID_594"));
			rbrow.AddItem ("manual", _("MSGID_1057"));
			poolform.Rows.Add(rbrow);

			// The refresh button on this row calls Resource_Refresh_Handler to requery allocatable
			// resources.
			resourcerow = new DropDownListRowWithRefresh("resource", _("MSGID_428"), _("MSGID_529"), new CommandEventHandler(Resource_Refresh_Handler));
			poolform.Rows.Add(resourcerow);

			return poolform;
		}

        #endregion
        /// <summary>
        /// Reads the current form into the config first, so the resource query uses the pool and
        /// components now on screen. If the service has no components, nothing is queried and the
        /// previous list stays. The result goes through the ResourceList setter and so into the
        /// wizard cache.
        /// </summary>
        public void UpdateResourceList()
        {
            VirtualServiceInfo vsinfo = VirtualServiceInfo;
            if (vsinfo == null)
                return;

            ReadServiceConfigInfo(vsinfo);

            PoolData pd = new PoolData();
            pd.id = vsinfo.VirtualService.PoolID;

            if (vsinfo.VirtualServiceComponents == null || vsinfo.VirtualServiceComponents.Length == 0)
                return;

            IProvEngineConn ipc = ConnectionManager.CurrentProvEngine();

            ResourceList = ipc.ListAllocatableResources(null, pd, vsinfo);
        }

		/// <summary>
		/// Rebuilds the resource dropdown from ResourceList, showing each resource name with its
		/// numeric ID as the item value; null entries are skipped.
		/// </summary>
		private void FillServerData()
        {
			ListControl serverControl = resourcerow.MainControl;
			if (serverControl == null)
				return;
			serverControl.Items.Clear();

			ResourceDetails[] tagrets = ResourceList;

            foreach (ResourceDetails target in tagrets)
            {
                if (target != null)
                {
                    serverControl.Items.Add(new ListItem(target.Resource.name, target.Resource.id.ToString()));
                }
            }
		}

		/// <summary>
		/// Does nothing when page validation fails. On an exception the localized message is shown
		/// through the page when it is a BaseWebForm, and otherwise the exception is dropped.
		/// </summary>
		private void Resource_Refresh_Handler(Object sender, CommandEventArgs e)
        {
			if (!IsValid) return;

			try 
			{
				UpdateResourceList();
                FillServerData();
			}
			catch(Exception _ex) 
			{
				BaseWebForm _form = Page as BaseWebForm;
				if(_form != null)
					_form.SetErrorMessage(String.Format(_("MSGID_788"), _(_ex.Message)), _ex);
			}
		}

		#region Options data gather
		protected ServiceInfo ServiceInfo
        {
			get { return (ServiceInfo)Wizard.CurrentService; }
		}

		/// <summary>
		/// The options table calls back into GetServiceOptionsForm and
		/// GetServiceComponentOptionsForm to obtain the plugin form for the service and for each
		/// component.
		/// </summary>
		protected override IServiceOptionsTable CreateOptionsTable()
		{
			IServiceOptionsTable options_table = new ServiceInfoOptionsTable(ServiceInfo, true);
			options_table.ServiceFormCreator = new ServiceOptionsFormCreator(GetServiceOptionsForm);
			options_table.ServiceComponentFormCreator = new ServiceComponentOptionsFormCreator(GetServiceComponentOptionsForm);
			return options_table;
		}

		/// <summary>
		/// Resolves the service plugin and picks its create or edit form from the wizard mode; a
		/// missing plugin raises PluginMissingException naming the service.
		/// </summary>
		ServiceComponentForm GetServiceOptionsForm(ComponentBundle service)
		{
			ServiceInfo serviceinfo = service as ServiceInfo;
			IVirtualService svc = ServiceManager.GetVirtualService(serviceinfo);
            if (svc == null)
                throw new PluginMissingException(_(serviceinfo.Service.DisplayName));

			return Wizard.Mode == WizardMode.Creating ? svc.CreateForm() : svc.EditForm();
		}

		/// <summary>
		/// Plugins are looked up by component name and version; the plugin is given the component's
		/// ServiceComponentID before its form is returned.
		/// </summary>
		ServiceComponentForm GetServiceComponentOptionsForm(ComponentData svccomp)
		{
            ServiceComponentData data = svccomp as ServiceComponentData;
            ServiceComponentID id = new ServiceComponentID(svccomp.ComponentName, svccomp.ComponentVersion);
			IVirtualServiceComponent svc = ServiceManager.GetVirtualServiceComponent(id);
			if (svc == null)
				throw new PluginMissingException(svccomp.ComponentName	+" "+	svccomp.ComponentVersion);
            svc.ServiceComponentID = data.ServiceComponentID;   
			return Wizard.Mode == WizardMode.Creating ? svc.CreateForm() : svc.EditForm();
		}

		/// <summary>
		/// Searches the site as it was before the wizard started; null means this service is not
		/// yet on the site.
		/// </summary>
		protected VirtualServiceInfo CurrentVirtualService
        {
			get
			{
				SiteInfo siteinfo = Wizard.OrginalSiteInfo;
				foreach (VirtualServiceInfo vsinfo in siteinfo.Services)
					if (((ComponentBundle)vsinfo).ServiceID.ID == ServiceID.ID)
						return vsinfo;
				return null;
			}
		}

		protected bool IsPoolSelectable
        {
			get
			{
                if (Wizard.Mode == WizardMode.Creating)
                {
                    return true;
                }

                VirtualServiceInfo vsinfo = CurrentVirtualService;
                return vsinfo == null ? true : false;
			}
		}

		/// <summary>
		/// A fresh config carries only the service ID and the wizard's default pool; components are
		/// filled in later by ReadServiceConfigInfo.
		/// </summary>
		protected virtual void SetDefaultPageData(IDictionary data)
		{
			VirtualServiceInfo vsinfo = new VirtualServiceInfo();
			vsinfo.VirtualService.ServiceID = ServiceID;
			vsinfo.ServiceID = ServiceID;
			vsinfo.VirtualService.PoolID = Wizard.DefaultPoolID;
			data["config"] = vsinfo;
		}

		/// <summary>
		/// On first visit a default entry is created and stored; if the entry holds a plan config,
		/// it is replaced by a VirtualServiceInfo built from the plan. Either way "config" is a
		/// VirtualServiceInfo before it is written to the controls.
		/// </summary>
		protected override void LoadPageData(IDictionary data)
        {
			IDictionary servicesSettings = data["servicesSettings"] as IDictionary;
			IDictionary servicedata = servicesSettings[ServiceID.ID] as IDictionary;

			if (servicedata == null)
            {
				servicedata = new ListDictionary();
				SetDefaultPageData(servicedata);
				servicesSettings[ServiceID.ID] = servicedata;
			}
            else
            {
                ServicePlanConfigInfo plan = servicedata["config"] as ServicePlanConfigInfo;
                if (plan != null)
                {
                    servicedata["config"] = ConstructServiceConfigInfoUsingPlanInfo(plan);
                }
            }

            WriteServiceConfigInfo(servicedata["config"] as VirtualServiceInfo);
        }

		/// <summary>
		/// Returns null when the wizard has no servicesSettings yet, instead of throwing.
		/// </summary>
		protected virtual IDictionary PageData
        {
			get
            {
                IDictionary servicesSettings = Wizard.Data["servicesSettings"] as IDictionary;
                return servicesSettings == null ? null : servicesSettings[ServiceID.ID] as IDictionary;
			} 
		}

		/// <summary>
		/// Manual selection is kept only when the radio says "manual" and a resource is actually
		/// chosen; anything else falls back to automatic with ID 0. The choice is stored before
		/// ReadServiceConfigInfo runs because that method reads it from PageData.
		/// </summary>
		protected override void SavePageData(IDictionary data)
        {
			Hashtable servicesSettings = data["servicesSettings"] as Hashtable;
			IDictionary servicedata = servicesSettings[ServiceID.ID] as IDictionary;

			if ( Globals.HasPools )
            {
				string manualres = (string)rbrow.DataItem;
				object resid = resourcerow.DataItem;

				if ( manualres == "manual" && resid != null )
                {
					servicedata["resourceSelectionType"] = "manual";
					servicedata["resourceID"] = resourcerow.DataItem;
				}
                else
                {
					servicedata["resourceSelectionType"] = "automatic";
					servicedata["resourceID"] = 0; // flag (can't have 0 as a resourceID)
				}
			}
            else
            {
				servicedata["resourceSelectionType"] = "automatic";
				servicedata["resourceID"] = 0; // flag (can't have 0 as a resourceID)
			}

            ReadServiceConfigInfo(servicedata["config"] as VirtualServiceInfo);

        }
        #region Read/Write to individual form controls
        /// <summary>
        /// EnsureChildControls guarantees OptionsTable and _poolForm exist before values are set.
        /// </summary>
        protected void WriteServiceConfigInfo(VirtualServiceInfo vsinfo)
        {
            EnsureChildControls();
            OptionsTable.SetServiceConfig(vsinfo.Data.config);
            if (Globals.HasPools)
            {
                //write the data to form
                IDictionary poolformdata = new System.Collections.Hashtable();

                string poolname = Wizard.GetPoolName(vsinfo.VirtualService.PoolID);

                // A pool ID the wizard cannot name leaves the pool field unset rather than writing
                // null.
                if (poolname != null)
                {
                    poolformdata["poolname"] = poolname;
                }
                poolformdata["resourceselectiontype"] = PageData["resourceSelectionType"] as string;
                // The as string cast gives null for the int 0 that SavePageData stores in the
                // automatic case.
                poolformdata["resource"] = PageData["resourceID"] as string;
                _poolForm.SetFormProperties(poolformdata);
            }

            // for each service component get the data related to it and write to form
            foreach (VirtualServiceComponentData vsc in vsinfo.VirtualServiceComponents)
            {
                OptionsTable.SetServiceComponentConfig(vsc);
            }
        }

		/// <summary>
		/// Copies the options and pool back into vsinfo and then rebuilds its component list from
		/// the service's component definitions.
		/// </summary>
		protected void ReadServiceConfigInfo(VirtualServiceInfo vsinfo)
        {
			EnsureChildControls();

			vsinfo.Data.config = OptionsTable.GetServiceConfig();

			if ( Globals.HasPools )
            {
				IDictionary pooldata = _poolForm.GetFormProperties();
				string poolname = (string)pooldata["poolname"];

				//Assumption pool name is obtained from the sites resources and if the name is
				//not present in the site then it will be new pool

				int poolID = Wizard.GetPoolID(poolname);
                // -1 means the name is not a known pool, so the existing PoolID is kept.
                if (poolID != -1)
                {
                    vsinfo.VirtualService.PoolID = poolID;
                }
			}

			// Form configs are keyed by ComponentID.ID, while the existing records are indexed
			// below by ServiceComponentID.ID; the two IDs are distinct.
			IDictionary svccomps = OptionsTable.GetServiceComponentConfigs();

			ListDictionary svccomp_datas = new ListDictionary();
            foreach (VirtualServiceComponentData svccompdata in vsinfo.VirtualServiceComponents)
            {
                svccomp_datas[svccompdata.ServiceComponentID.ID] = svccompdata;
            }

            ArrayList datas = new ArrayList();			
			foreach (ServiceComponentData svccompinfo in ServiceInfo.ServiceComponents)
            {
                int id = (int)svccompinfo.ComponentID.ID;

                // if data for the component is present
                if (svccomps.Contains(id))
                {
                    VirtualServiceComponentData data = svccomp_datas[svccompinfo.ServiceComponentID.ID] as VirtualServiceComponentData;
                    if (data == null)
                    {
                        data = new VirtualServiceComponentData();
                        data.ServiceComponentID = svccompinfo.ServiceComponentID;
                        data.Name = svccompinfo.ComponentName;
                        data.Version = svccompinfo.ComponentVersion;
                    }

                    data.config = svccomps[id] as EDictionary;

                    // The selection type comes from saved PageData, not the radio on screen.
                    // Before any save it is null, so the else branch runs and
                    // Convert.ToInt32(null) gives 0, the automatic value.
                    if ((string)PageData["resourceSelectionType"] == "automatic")
                    {
                        data.ResourceID = 0;
                    }
                    else
                    {
                        data.ResourceID = Convert.ToInt32(PageData["resourceID"]);
                    }

                    datas.Add(data);
                }
            }

            vsinfo.VirtualServiceComponents = (VirtualServiceComponentData[])datas.ToArray(typeof(VirtualServiceComponentData));            
		}

        /// <summary>
        /// Builds a VirtualServiceInfo from a service plan: the pool comes from the plan's default
        /// pool name when pools exist, and the option and component configs are taken from the
        /// plan.
        /// </summary>
        protected VirtualServiceInfo ConstructServiceConfigInfoUsingPlanInfo(ServicePlanConfigInfo info)
        {
            EnsureChildControls();

            VirtualServiceInfo vsinfo = new VirtualServiceInfo();

            // copy service id
            vsinfo.VirtualService.ServiceID = ServiceID;
            vsinfo.ServiceID = ServiceID;

            // if provisioning is boundary is active get the pool name for the
            // plan and set it as pool, plan pool name maps to virtual service pool name
            if (Globals.HasPools)
            {
                string poolname = info.ServicePlanConfig.DefaultPoolName;
                int poolID = Wizard.GetPoolID(poolname);
                // An unknown pool name leaves PoolID at whatever a new VirtualServiceInfo holds.
                if ( poolID != -1)
                {
                    vsinfo.VirtualService.PoolID = poolID;
                }
            }
            else
            {
                vsinfo.VirtualService.PoolID = WWPGlobals.DefaultPoolID;
            }

            // copy the options config data
            vsinfo.Data.config = info.Data.config;

            // copy the service components 
            // as virtual service component data is a composite copy that comes from
            // virutal service component and serviec component
            ArrayList vsarray = new ArrayList();
            // Maps ComponentID.ID to the plan's config so that each service component can find its
            // own. Example: plan configs for IDs 3 and 9 and service components 3 and 4 give a
            // single component, for ID 3.
            ListDictionary ids2targetempldata = new ListDictionary();
            foreach (ComponentData temp in info.ComponentList)
                ids2targetempldata[temp.ComponentID.ID] = temp.config;

            foreach (ServiceComponentData svccomp in ServiceInfo.ServiceComponents)
            {
                EDictionary config = ids2targetempldata[svccomp.ComponentID.ID] as EDictionary;
                if (config != null)
                {
                    VirtualServiceComponentData vsc = new VirtualServiceComponentData();

                    vsc.ServiceComponentID = svccomp.ServiceComponentID;
                    vsc.Name = svccomp.ComponentName;
                    vsc.Version = svccomp.ComponentVersion;
                    vsc.config = config;

                    vsarray.Add(vsc);
                }
            }

            vsinfo.VirtualServiceComponents = (VirtualServiceComponentData[]) vsarray.ToArray(typeof(VirtualServiceComponentData));

            return vsinfo;
        }
	    #endregion 
	}
        #endregion 
}
