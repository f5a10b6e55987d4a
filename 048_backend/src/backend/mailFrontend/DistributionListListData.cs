/*
 * Builds the grid data for distribution lists. Each GetData call fetches the array from the
 * backend again and copies each name into a one-column table whose column name matches
 * DistributionListList's binding.
 */
using System;
using System.Data;
	
using LanmeFen;

namespace Minonex.Services.mail
{
	public class DistributionListListData : DataSource
	{
		private mailVSCBackend _backend;
		
		public DistributionListListData(mailVSCBackend backend)
		{
			_backend = backend;
		}	
		
		protected override DataView GetData()
		{
			DistributionList[] list = _backend.GetDistributionListList();		
			DataTable fliplistData = new DataTable("Fliplist Data Table");
			fliplistData.Columns.Add(new DataColumn("DistributionList", typeof(String)));
			
			for (int i = 0; i < list.Length; i++)
			{
				DataRow row = fliplistData.NewRow();
				// Entries with an empty name are skipped, and the row created just before is never
				// added, so the names ["sales", ""] give one row.
				if(list[i].DistributionListName != "")
				{
					row["DistributionList"] = list[i].DistributionListName;
					fliplistData.Rows.Add(row);
				}
			}

			return fliplistData.DefaultView;
		}
	}
}
