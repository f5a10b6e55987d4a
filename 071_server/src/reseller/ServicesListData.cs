/*
 * Turns the service list of one reseller into a table for a Fliplist. The constructor captures the
 * reseller and its services array. Each GetData call then builds a new table from that captured
 * array.
 */
namespace Minonex.CP.usage.reseller{
	using System.Data;
	using LanmeFen;
	using Minonex.CP;
	using Minonex.CP.Lib;
	using Minonex.WVH;
	
	public class ServicesListData : DBDataSource
	{
	
		private ResellerServiceInfo[] m_serviceList;
		ResellerInfo reselleriafno;
		
		public ServicesListData( ResellerInfo resellerinfo)
		{
			reselleriafno = resellerinfo;
			// The array is captured once, so GetData reflects the services as they were when this
			// object was created.
			m_serviceList = resellerinfo.Services;
		}
		
		protected override DataView GetData(LanmeFen.DataBase.SearchObject searchObject) 
		{			
			DataTable newTable = new DataTable("Fliplist Data Table");

			newTable.Columns.Add(new DataColumn("uid", typeof(int)));
			newTable.Columns.Add(new DataColumn("ServiceName", typeof(string)));
			newTable.Columns.Add(new DataColumn("ServiceID", typeof(int)));
			newTable.Columns.Add(new DataColumn("servicecomp", typeof(string)));
			
			// A null services array produces an empty table with the columns defined.
			if(m_serviceList !=null)
			{
				for (int i=0; i < m_serviceList.Length;i++)
				{
									
					ResellerServiceInfo reslSrvInfo = m_serviceList[i];
					DataRow mainRow = newTable.NewRow();
	
					mainRow["uid"] = i;
					// The service's ID is cast to int to fit the column's declared type.
					mainRow["ServiceID"] = (int)reslSrvInfo.Service.ServiceID.ID;
					
					newTable.Rows.Add(mainRow);
					
				}
			}
			return newTable.DefaultView;
		}
	}
}
