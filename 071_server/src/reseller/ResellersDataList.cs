/*
 * Supplies reseller rows to a Fliplist. GetData asks the current provisioning engine for the
 * resellers that match the search object and copies selected fields of each into a fresh
 * DataTable. It returns the table's default view. The engine's total count is kept separately from
 * the rows returned.
 */
namespace Minonex.CP.usage.reseller{
	using System.Data;
	using LanmeFen;
	using LanmeFen.DataBase;

	using Minonex.CP;
	using Minonex.CP.Lib;
	using Minonex.WVH;
	public class ResellersDataList : DBDataSource
	{
		protected override DataView GetData(SearchObject searchObject) 
		{	
			IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine();
			
			DataTable newTable = new DataTable("Fliplist Data Table");

			// Column names must match the data fields the list binds to, such as "displayname" and
			// "name".
			newTable.Columns.Add(new DataColumn("uid",			typeof(int)));
			newTable.Columns.Add(new DataColumn("status",		typeof(bool)));
			newTable.Columns.Add(new DataColumn("servicesstatus",	typeof(bool)));
			newTable.Columns.Add(new DataColumn("displayname",typeof(string)));
			newTable.Columns.Add(new DataColumn("name",	typeof(string)));
			newTable.Columns.Add(new DataColumn("serviceicons",	typeof(string)));
			newTable.Columns.Add(new DataColumn("roleid",	typeof(int)));
			
			// The search object is passed straight to the engine, so filtering and paging happen
			// there, not in this table.
			ResellerInfoList resInfoList = 	provEngine.GetResellerInfoList(searchObject);
			
			ResellerInfo[] reslrs = resInfoList.resellers;
						
			// itemCount takes the engine's total rather than the row count, so the list can report
			// or page across more resellers than this call returned.
			this.itemCount = resInfoList.totalCount;
			
			for (int i=0; i < reslrs.Length;i++)
			{
				ResellerData reslr = reslrs[i].Reseller;
				DataRow mainRow = newTable.NewRow();

				// uid is the row's position in this result, starting at 0, not an identifier of
				// the reseller.
				mainRow["uid"] = i;
				mainRow["status"] = reslr.AdministrativeAccess;
				// The flag is inverted: a suspended reseller gets false, an active one true.
				mainRow["servicesstatus"] = !(reslr.IsSuspended);
				mainRow["displayname"] = reslr.DisplayName;
				mainRow["name"] = reslr.Name;
				mainRow["roleid"] = reslr.RoleID;
				newTable.Rows.Add(mainRow);
			}

			return newTable.DefaultView;
		}
	}
}
