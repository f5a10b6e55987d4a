/*
 * Fills a one-column "SpamFilter" table with each entry's SpamFilterAddress, fetched from the
 * backend again on every GetData call. SpamFilterList binds that column, and its Remove action
 * passes the address on.
 */
using System;
using System.Data;
	
using LanmeFen;

namespace Minonex.Services.mail
{
	public class SpamFilterListData : DataSource
	{
		private mailVSCBackend _backend;
		
		public SpamFilterListData(mailVSCBackend backend)
		{
			_backend = backend;
		}	
		
		protected override DataView GetData()
		{
			SpamFilter[] list = _backend.GetSpamFilterList();		
			DataTable fliplistData = new DataTable("Fliplist Data Table");
			fliplistData.Columns.Add(new DataColumn("SpamFilter", typeof(String)));
			
			for (int i = 0; i < list.Length; i++)
			{
				DataRow row = fliplistData.NewRow();
				row["SpamFilter"] = list[i].SpamFilterAddress;
				fliplistData.Rows.Add(row);
			}

			return fliplistData.DefaultView;
		}
	}
}
