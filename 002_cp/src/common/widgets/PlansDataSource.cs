using System;
using System.Data;
using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.UI.Fliplist;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.CP.services;
using Minonex.WVH;

namespace Minonex.CP.common.widgets.plans {
    /// <summary>
    /// Fliplist Datasource for plan class, it is inherited from DBDataSource
    /// </summary>
    public abstract class PlansDataSource : DBDataSource {

        /// <summary>
        /// Load all the plan definitions info.
        /// </summary>
        /// <param name="search">SearchObject</param>
        /// <returns>Plan Info List</returns>
        protected abstract PlanInfoList LoadPlanList(SearchObject search);

        /// <summary>
        /// Get a DataView for the GridView. 
        /// </summary>
        /// <param name="search">The search object</param>
        /// <returns>DataView for GridView</returns>
        protected override DataView GetData(SearchObject search) {
            DataTable Data = new DataTable("Fliplist Data Table");

            // First, Add Columns
            Data.Columns.Add(new DataColumn("Enabled", typeof(Boolean)));
            Data.Columns.Add(new DataColumn("Name", typeof(string)));
            Data.Columns.Add(new DataColumn("Description", typeof(string)));
            Data.Columns.Add(new DataColumn("Services", typeof(string)));
            Data.Columns.Add(new DataColumn("PlanDefID", typeof(string)));

            //Take care of data
            PlanInfoList planList = LoadPlanList(search);

            itemCount = planList.totalCount;

            ServiceBundle[] pList = planList.plans;
            PlanDefData plan;
            DataRow row;
            foreach (ServiceBundle planBundle in pList) {
                plan = planBundle.Data as PlanDefData;
                row = Data.NewRow();
                row["Enabled"] = plan.Enabled;
                row["Name"] = plan.Name;
                row["Description"] = plan.Description;

                if (Minonex.CP.Lib.Globals.HasServices) {
                    row["Services"] = generateServiceIcons((ServicePlanConfigInfo[])planBundle.ServiceList);
                }
                row["PlanDefID"] = plan.PlanDefID.ID.ToString();

                Data.Rows.Add(row);

            }

            return Data.DefaultView;
        }

        /// <summary>
        /// Get an icon list containing the services that are included within a plan.
        /// </summary>
        /// <param name="services">array of services for a plan</param>
        /// <returns>MinonexIconsList containing the icons of all plan services</returns>
        protected virtual MinonexIconsList generateServiceIcons(ServicePlanConfigInfo[] services) {
            MinonexIconsList serviceIconsList = new MinonexIconsList();

            
            foreach (ServicePlanConfigInfo service in services) {

                ServiceComponentID serviceID = new ServiceComponentID(service.ServicePlanConfig.Name, service.ServicePlanConfig.Version);
                IPageNavigation plugin = getServicePlugin(serviceID);
                if (plugin != null)  {
                    MinonexIcon iconInfo = new MinonexIcon(plugin.IconURL,
                        String.Format("{0}-{1}", @_(service.ServicePlanConfig.DisplayName), service.ServicePlanConfig.Version));
                    
                    serviceIconsList = serviceIconsList + iconInfo;
                }
            }

            return serviceIconsList;
        }

        /// <summary>
        /// Returns the Service Plugin instance for the given service component Id
        /// </summary>
        /// <param name="pluginID"></param>
        /// <returns>IPageNavigation plugin instance</returns>
        protected virtual IPageNavigation getServicePlugin(ServiceComponentID pluginID) {
            return ServiceManager.GetVirtualService(pluginID);
        }
    }
}
