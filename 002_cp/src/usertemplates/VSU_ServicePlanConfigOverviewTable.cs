/*
 * Builds an overview table for one service plan configuration, supplying display names and plugin
 * forms for the service and its components. The constructor registers the two form-creator
 * delegates with the base table and caches the matching virtual service and its display names by
 * component ID. SetConfig then passes the service config and each component config to the base
 * class. Forms come from plugins looked up through ServiceManager by name and version, and a
 * missing plugin raises PluginMissingException.
 */
using System;
using System.Collections;
using Minonex.WVH;
using Minonex.CP.common;
using Minonex.CP.services;
using Minonex.WVH.ServiceFrontendPlugin;


namespace Minonex.CP.siteadmin.usertemplates
{
    internal class VSU_ServicePlanConfigOverviewTable : GenericServiceOptionsTable
    {
        public VSU_ServicePlanConfigOverviewTable(ServicePlanConfigInfo spcinfo, VirtualServiceInfo[] services)
            : base (spcinfo)
        {
            ServiceFormCreator = new ServiceOptionsFormCreator(CreateServiceOptionsForm);
            ServiceComponentFormCreator = 
                new ServiceComponentOptionsFormCreator(CreateServiceComponentOptionsForm);

            _serviceDisplayName = "";
            _componentDisplayNames = new Hashtable();

            // If several services share the plan's service ID, the last match wins; if none match,
            // _vsinfo stays null and the service name stays empty.
            foreach (VirtualServiceInfo vsinfo in services)
            {
                if (vsinfo.ServiceID.ID == spcinfo.ServiceID.ID)
                {
                    _vsinfo = vsinfo;
                    _serviceDisplayName = _(vsinfo.VirtualService.ServiceDisplayName);
                    
                    foreach (VirtualServiceComponentData svccomp in vsinfo.VirtualServiceComponents)
                    {
                        // Keyed by component ID so GetServiceComponentName can find names for plan
                        // config components; a duplicate ID overwrites the earlier name.
                        _componentDisplayNames[svccomp.ComponentID.ID] = _(svccomp.DisplayName);
                    }
                }
            }
        }
        
        protected ServicePlanConfigInfo ServicePlanConfigInfo
        {
            get
            {
                // The base class holds the bundle passed to the constructor; this property exposes
                // it as the plan config type.
                return ComponentBundle as ServicePlanConfigInfo;
            }
        }

        public void SetConfig(ServicePlanConfigInfo config)
        {
            SetServiceConfig(config);
            
            foreach(ServiceComponentPlanConfigData svccomp in config.ServiceComponentPlanConfigs)
            {
                SetServiceComponentConfig(svccomp);
            }
        }

        protected override string GetServiceName()
        {
            return _serviceDisplayName;
        }
        
        protected override string GetServiceVersion()
        {
            return ServicePlanConfigInfo.ServicePlanConfig.Version;
        }
        
        protected override string GetServiceComponentName(ComponentData svccomp)
        {
            ServiceComponentPlanConfigData spcc = svccomp as ServiceComponentPlanConfigData;
            // An ID missing from the cache yields null, since Hashtable indexing returns null for
            // absent keys.
            return _componentDisplayNames[spcc.ComponentID.ID] as string;
        }

        #region interface methods

        ServiceComponentForm CreateServiceOptionsForm(ComponentBundle service)
        {
            // The plugin is found by the plan config's own name and version, not by the virtual
            // service's.
            ServiceComponentID id = new ServiceComponentID(ServicePlanConfigInfo.ServicePlanConfig.Name, ServicePlanConfigInfo.ServicePlanConfig.Version);
            IVirtualServiceUser plugin = ServiceManager.GetVirtualServiceUser(id);
            
            if (plugin == null)
            {
                throw new PluginMissingException(id.ToString());
            }
            
            return plugin.OverviewForm();
        }
        
        ServiceComponentForm CreateServiceComponentOptionsForm(ComponentData svccomp)
        {
            ServiceComponentID id = new ServiceComponentID(svccomp.ComponentName, svccomp.ComponentVersion);
            IVirtualServiceComponentUser plugin = ServiceManager.GetVirtualServiceComponentUser(id);
            
            if (plugin == null)
            {
                throw new PluginMissingException(id.ToString());
            }
            // The plugin gets the matching virtual service component, or null when no service
            // matched or no component ID matches.
            plugin.VirtualServiceComponentData = FindVSCData(svccomp);
            
            return plugin.OverviewForm();
        }
        #endregion
        
        private VirtualServiceComponentData FindVSCData(ComponentData svccomp)
        {
            if (_vsinfo == null)
            {
                return null;
            }
            foreach(VirtualServiceComponentData vsc in _vsinfo.VirtualServiceComponents)
            {
                if (svccomp.ComponentID.ID == vsc.ComponentID.ID)
                {
                    return vsc;
                }
            }
            return null;
        }

        string _serviceDisplayName;
        Hashtable _componentDisplayNames;
        VirtualServiceInfo _vsinfo;
    }
}
