/*
 * Turns the backend's site list for a search into a DataView for a paged list. GetData asks the
 * current provisioning engine for the sites matching the search, records the backend's total
 * count, and copies each returned site into one row.
 */
using System;
using System.Data;

using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.WVH;

using Minonex.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.usage.sites
{
	public class SitesListData : DBDataSource
	{
		protected override DataView GetData(SearchObject search)
		{
			// Create the data table
			DataTable dt = new DataTable("Fliplist Data Table");

			// Add in the columns
			dt.Columns.Add(new DataColumn("uid", typeof(Int32)));
			dt.Columns.Add(new DataColumn("displayname", typeof(string)));
			dt.Columns.Add(new DataColumn("name", typeof(string)));
			dt.Columns.Add(new DataColumn("roleid", typeof(Int32)));

			//Call Backend to get data.
			IProvEngine provEngine = ConnectionManager.CurrentProvEngine();
			SiteDataList sitesList;
			sitesList = provEngine.GetSiteDataList(search);
			// itemCount comes from the backend's totalCount rather than from the number of rows
			// added below.
			itemCount = sitesList.totalCount;

			foreach (SiteData site in sitesList.sites)
			{
				DataRow dr = dt.NewRow();
				// uid holds the numeric ID inside the site's OUID, not the OUID object itself.
				dr["uid"] = site.OUID.ID;
				dr["displayname"] = site.DisplayName;
				dr["name"] = site.Name;
				dr["roleid"] = site.RoleID;

				//Save this data
				dt.Rows.Add(dr);
			}
			return dt.DefaultView;
		}
	}
}
