/*
 * Feeds the reseller fliplist. GetData asks the current provisioning engine for the resellers that
 * match the search and keeps the engine's total count. It then flattens each reseller into a row
 * of a DataTable whose column names the list binds to. Each row gets icons for the services whose
 * frontend plugin the service manager can resolve. GetSingleItemViewURL reads the name from the
 * table's first row to link to that reseller's overview page.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

using Minonex.CP.Lib;
using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using LanmeFen.UI.Fliplist;
using Minonex.WVH;
using Minonex.CP.services;

namespace Minonex.CP.ispadmin.reseller
{
    public class ResellersDataList : DBDataSource
    {
        protected override DataView GetData(SearchObject search)
        {

            IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
            
            DataTable table = new DataTable("Fliplist Data Table");

            table.Columns.Add(new DataColumn("uid", typeof(int)));
            table.Columns.Add(new DataColumn("status", typeof(bool)));
            table.Columns.Add(new DataColumn("servicesstatus", typeof(bool)));
            table.Columns.Add(new DataColumn("displayname", typeof(string)));
            table.Columns.Add(new DataColumn("name", typeof(string)));
            table.Columns.Add(new DataColumn("shortname", typeof(string)));
            table.Columns.Add(new DataColumn("serviceicons", typeof(string)));
            table.Columns.Add(new DataColumn("roleid", typeof(int)));
                       
            ResellerInfoList rilist = conn.GetResellerInfoList(search);
            ResellerInfo[] resellerInfos = rilist.resellers;
            // The total comes from the engine's totalCount and is not counted from the rows added
            // below.
            itemCount = rilist.totalCount;
            
            for (int i = 0; i < resellerInfos.Length; i++)
            {
                ResellerData rdata = resellerInfos[i].Reseller;
                DataRow dr = table.NewRow();
                // uid is the row's position in this result, for example 0 for the first reseller,
                // not a stored key, so it is unique only within one GetData call.
                dr["uid"] = i;
                dr["status"] = rdata.AdministrativeAccess;
                // This holds the inverse of suspension, so a suspended reseller shows false here.
                dr["servicesstatus"] = !rdata.IsSuspended;
                dr["displayname"] = rdata.DisplayName;
                dr["name"] = rdata.Name;
                dr["shortname"] = rdata.ShortName;

                // Create a list of services and their icons
                MinonexIconsList serviceicons = new MinonexIconsList();
                foreach (ResellerServiceInfo servInfo in resellerInfos[i].Services)
                {
                    Minonex.WVH.ServiceFrontendPlugin.IVirtualService vs =
                            ServiceManager.GetVirtualService(servInfo);
                    // A service whose virtual service cannot be resolved is skipped, so that
                    // reseller simply shows fewer icons.
                    if (vs != null)
                    {
                        // The icon text is the translated service display name, a space, then the
                        // version.
                        serviceicons += new MinonexIcon(vs.IconURL,
                                String.Format("{0} {1}",
                                    _(servInfo.Service.ServiceDisplayName),
                                    servInfo.Service.ServiceVersion));
                    }
                }
                dr["serviceicons"] = serviceicons;
                dr["roleid"] = rdata.RoleID;

                table.Rows.Add(dr);
            }

            return table.DefaultView;

        }

        public override string GetSingleItemViewURL()
        {
            if (DataView == null || DataView.Table == null ||
                DataView.Table.Rows[0] == null)
            {
                return null;
            }

            // Builds the link from the first row's name, so a reseller named acme gives
            // overview.aspx?resellerName=acme.
            string url = String.Format("overview.aspx?resellerName={0}", (string)DataView.Table.Rows[0]["name"]);
            return url;
        }
    }
}
