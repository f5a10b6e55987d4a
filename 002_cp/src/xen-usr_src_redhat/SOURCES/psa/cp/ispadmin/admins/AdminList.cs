/*
 * Supplies the admin fliplist with data. GetData asks the provisioning engine for admins matching
 * the search and records the total in itemCount. It then copies each user into a DataTable whose
 * column names the AdminsList columns and filters bind to.
 */
using System;
using System.Data;
using System.Web.UI;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.DataBase;
using Minonex.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin.admins
{
	public class AdminList : DBDataSource
	{
		protected override DataView GetData(SearchObject search)
		{
			UserInfoList admin_list = null;
			IProvEngineConn provcon;

			try
			{
                provcon = ConnectionManager.CurrentProvEngine();
                admin_list = provcon.GetAdminUserList(search, false);
				itemCount = admin_list.totalcount;
			}
			catch ( Exception e ) 
			{
				SetErrorMessage(_("MSGID_823"), e);
				// On failure an empty list with a total of 0 is used, so the table is still built,
				// just with no rows.
				admin_list = new UserInfoList();
				admin_list.users = new UserInfo[0];
				admin_list.totalcount = 0;
			}

			// Create a new fliplist Data table to populate.
			DataTable flip_table = new DataTable("Fliplist Data Table");

			flip_table.Columns.Add(
				new DataColumn("uid", typeof(int))
				);
			flip_table.Columns.Add(
				new DataColumn("enabled", typeof(bool))
				);
			flip_table.Columns.Add(
				new DataColumn("FullName", typeof(string))
				);
			flip_table.Columns.Add(
				new DataColumn("UserName", typeof(string))
				);
			flip_table.Columns.Add(
				new DataColumn("AdminRole", typeof(string))
				);
			flip_table.Columns.Add(
				new DataColumn("Role", typeof(int))
				);

			foreach (UserInfo info in admin_list.users)
			{
				UserData data = info.User;
				DataRow dr = flip_table.NewRow();
				dr["uid"] = data.UserID.ID;
				dr["enabled"] = data.Enabled;
				dr["FullName"] = data.FullName == null ? "" : data.FullName;
				dr["UserName"] = data.UserName;
				// The text label is derived from the number: 0 gives Systems, 1 gives Operations,
				// and any other value, such as 2, gives Marketing. Role keeps the number for the
				// role filters.
				dr["AdminRole"] = data.Role == 0 ? "Systems" : data.Role == 1 ? "Operations" : "Marketing";
				dr["Role"] = data.Role;
				flip_table.Rows.Add(dr);
			}
			return flip_table.DefaultView;
		}
	}
}
