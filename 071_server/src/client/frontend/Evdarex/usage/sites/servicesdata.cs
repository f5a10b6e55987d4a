/*
 * Builds a DataView listing a site's virtual services, with one row per service. Each row holds
 * the service's position in the list, its display name joined to its version, its ID, two status
 * flags and an HTML string of component icons. The constructor keeps the site's Services array,
 * and GetData reads it each time it is called. Each component is resolved through ServiceManager.
 * A component gets an icon only when it resolves to an object with a non-null IconURL.
 */
using System;
using System.Data;

using LanmeFen;
using LanmeFen.DataBase;
using Minonex.WVH;
using ServiceFrontendPlugin = Minonex.WVH.ServiceFrontendPlugin;

using Minonex.CP.Lib;
using Minonex.CP.services;
using Minonex.CP.sites;

namespace Minonex.CP.usage.sites
{
        public class ServicesListData : DataSource
        {
            private VirtualServiceInfo[] m_serviceList;
            private SiteInfo siteinfo;
            /// <summary>
            /// Keeps siteinfo.Services as it is at construction, so later GetData calls read this
            /// same array.
            /// </summary>
            public ServicesListData(SiteInfo siteinfo)
            {
                this.siteinfo=siteinfo;
                m_serviceList = siteinfo.Services;
            }
            protected override DataView GetData()
            {
                DataTable source = new DataTable("Fliplist Data Table");
                source.Columns.Add(new DataColumn("uid", typeof(int)));
                source.Columns.Add(new DataColumn("ServiceName", typeof(string)));
                source.Columns.Add(new DataColumn("ServiceID", typeof(int)));
                source.Columns.Add(new DataColumn("services", typeof(string)));
                source.Columns.Add(new DataColumn("status", typeof(bool)));
                source.Columns.Add(new DataColumn("enablesvcs", typeof(bool)));
                for (int i = 0; i < m_serviceList.Length; i++)
                {
                    VirtualServiceInfo virtualServiceInfo = m_serviceList[i];
                    DataRow row = source.NewRow();
                    // uid is the array index (0, 1, 2, …), not the service's ID, which goes into
                    // ServiceID.
                    row["uid"] = i;
                    // For example, display name "Mail" and version "2" give "Mail-2".
                    row["ServiceName"] = virtualServiceInfo.VirtualService.ServiceDisplayName + "-" + virtualServiceInfo.VirtualService.ServiceVersion;
                    row["ServiceID"] = virtualServiceInfo.VirtualService.ServiceID.ID;
                    row["status"] = virtualServiceInfo.VirtualService.CurrentStatus;
                    row["enablesvcs"] = virtualServiceInfo.VirtualService.EnableServices;
                    // Icon markup accumulates here, so a service whose components all lack icons
                    // ends with an empty string.
                    string compLinks = "";
                    ServiceFrontendPlugin.IVirtualServiceComponent vscomp;
                    foreach(VirtualServiceComponentData vsc in virtualServiceInfo.VirtualServiceComponents)
                    {
                        vscomp = ServiceManager.GetVirtualServiceComponent(vsc);
                        // Components that don't resolve, or that have no icon URL, are skipped
                        // rather than failing the row.
                        if(vscomp!=null && vscomp.IconURL!=null)
                            compLinks += "<img border=0 src=\""+vscomp.IconURL+"\" alt=\""+vsc.DisplayName+"-"+vsc.Version+"\">&nbsp;&nbsp;";
                    }
                    row["services"]=compLinks;
                    source.Rows.Add(row);
                }
                return source.DefaultView;
            }
        }
}
