/*
 * Builds the table of components for one service of a site, for display as a list. GetData fetches
 * the site's info, picks the component list of the service whose ID matches, and writes one row
 * per component. Each row holds a display name and version, flags for status and available pages,
 * and an overview URL. It also holds a serialized ComponentIdentifierBundle, so code handling that
 * row can recover the component's keys and page URLs.
 */
namespace Minonex.CP.siteadmin.services {
	using System;
	using System.Data;
	using Minonex.WVH;
	using LanmeFen.WVH;
    using Minonex.WVH.ServiceFrontendPlugin;

    public class ServiceComponentsListData : LanmeFen.DataSource
    {
        /// <summary>
        /// Name used to build the OUKey for the site lookup on each GetData call.
        /// </summary>
        private string _siteName;
        /// <summary>
        /// Only its ID is compared against each service's ID.
        /// </summary>
        private Minonex.WVH.ServiceKey _serviceID;

        public ServiceComponentsListData(string siteName, int serviceID)
        {
            _siteName = siteName;
            _serviceID = new ServiceKey(serviceID);
        }
		
		protected override DataView GetData() 
		{
            // Site info is fetched fresh from the provisioning engine on every call.
            Minonex.WVH.SiteInfo siteInfo = Minonex.CP.ConnectionManager.CurrentProvEngine().GetSiteInfo(new OUKey(_siteName));

            VirtualServiceComponentData[] vsclist = null;
            // The loop does not stop at a match, so if several services share the ID, the last
            // one's components are used.
            foreach (VirtualServiceInfo serviceInfo in siteInfo.Services)
            {
                if (_serviceID.ID == serviceInfo.VirtualService.ServiceID.ID)  
                {
                    vsclist = serviceInfo.VirtualServiceComponents;
                }
            }

            DataTable table = new DataTable( "Fliplist Data Table");
            table.Columns.Add( new DataColumn( "ServiceComponentName", typeof(string)));
            table.Columns.Add( new DataColumn( "ServiceComponentVersion", typeof(string)));
            table.Columns.Add( new DataColumn( "servicecomp", typeof(string)));
            table.Columns.Add( new DataColumn( "status", typeof(bool)));
            table.Columns.Add( new DataColumn( "defstatus", typeof(bool)));
            table.Columns.Add( new DataColumn( "isconfigurable", typeof(bool)));
            table.Columns.Add( new DataColumn( "hasoverview", typeof(bool)));
            table.Columns.Add( new DataColumn( "overviewurl", typeof(string)));

            // Column meanings: status and defstatus are on/off states, isconfigurable and
            // hasoverview gate the edit and overview actions, and servicecomp carries the
            // serialized identifiers.
            foreach (VirtualServiceComponentData vscdata in vsclist)
            {
                DataRow row = table.NewRow();

                row["ServiceComponentName"]    = _(vscdata.DisplayName);
                row["ServiceComponentVersion"] = vscdata.DisplayVersion;
                
                ServiceComponentID _tmp_scid = new ServiceComponentID(vscdata.Name,vscdata.Version);
                // A null result means no front-end component is registered for this data; the row
                // then offers neither overview nor configuration.
                IVirtualServiceComponent vsc = Minonex.CP.services.ServiceManager.GetVirtualServiceComponent(vscdata);

                
                if (vsc != null)
                {
                    if (vsc.OverviewPageURL != null)
                    {
                        // For example, overview page "ov.aspx" with component IDs 3, 7, 2 and 5
                        // gives "ov.aspx?scid=3&vscid=7&sid=2&vsid=5".
                        string url = string.Format("{0}?scid={1}&vscid={2}&sid={3}&vsid={4}",
                                            vsc.OverviewPageURL,
                                            vscdata.ServiceComponentID.ID,
                                            vscdata.VirtualServiceComponentID.ID,
                                            vscdata.ServiceID.ID,
                                            vscdata.VirtualServiceID.ID);
                        row["overviewurl"] = url;
                    }
                    else
                    {
                        row["overviewurl"] = "";
                    }

                    // Startable components need both the service and their own status on before
                    // their pages are offered; their status is their own state.
                    if (vscdata.IsStartable)
                    {
                        row["hasoverview"] = vsc.OverviewPageURL != null && vscdata.CurrentServiceStatus && vscdata.CurrentStatus;
                        row["isconfigurable"] = vscdata.IsConfigurable && vsc.EditPageURL != null && vscdata.CurrentServiceStatus && vscdata.CurrentStatus;
                        row["defstatus"] = vscdata.CurrentStatus;
                        row["status"] = vscdata.CurrentStatus;
                    }
                    else
                    {
                        // Non-startable components depend only on the service status, and their
                        // default status is always false.
                        row["hasoverview"] = vsc.OverviewPageURL != null && vscdata.CurrentServiceStatus;
                        row["isconfigurable"] = vscdata.IsConfigurable && vsc.EditPageURL != null && vscdata.CurrentServiceStatus;
                        row["defstatus"] = false;
                        row["status"] = vscdata.CurrentServiceStatus;
                    }
                }
                else { row["hasoverview"] = false; row["isconfigurable"] = false; row["defstatus"] = false; row["status"] = vscdata.CurrentStatus; }

                ComponentIdentifierBundle cid = new ComponentIdentifierBundle();
                cid.SCKey = vscdata.ServiceComponentID;
                cid.VSCKey = vscdata.VirtualServiceComponentID;
                cid.OverviewPageUrl = vsc != null ? vsc.OverviewPageURL : null;
                cid.EditPageUrl = vsc != null ? vsc.EditPageURL : null;

                // The service ID comes from the requested key, not from the component data.
                cid.serviceID = _serviceID.ID;
                cid.componentID = vscdata.ComponentID.ID;
                
                row["servicecomp"] = ComponentIdentifierBundle.Serialize(cid);

                table.Rows.Add(row);
            }
            return table.DefaultView;
        }
	}

    /// <summary>
    /// Carries one row's identifiers and page URLs; Serialize and Deserialize turn it into and back
    /// from the string kept in the servicecomp column.
    /// </summary>
    [Serializable]
    class ComponentIdentifierBundle
    {
        public ServiceComponentKey SCKey;
        public VirtualServiceComponentKey VSCKey;
        public string OverviewPageUrl;
        public string EditPageUrl;
        public int serviceID;
        public int componentID;

        public static string Serialize(ComponentIdentifierBundle bundle)
        {
            return LanmeFen.WVH.MinonexFormatter.Serialize(bundle);
        }

        public static ComponentIdentifierBundle Deserialize(string rawdata)
        {
            // The cast throws InvalidCastException if the string decodes to another type.
            return (ComponentIdentifierBundle) LanmeFen.WVH.MinonexFormatter.Deserialize(rawdata);
        }
    }
}
