/*
 * Turns the backend's domain aliases into a one-column "DomainAlias" table for DomainAliasList,
 * fetched again on each GetData call.
 */
using System;
using System.Data;
	
using LanmeFen;

namespace Minonex.Services.mail
{
	public class DomainAliasListData : DataSource
	{
		private mailVSCBackend _backend;
		
		public DomainAliasListData(mailVSCBackend backend)
		{
			_backend = backend;
		}	
		
		protected override DataView GetData()
		{
			DomainAlias[] list = _backend.GetDomainAliasList();		
			DataTable fliplistData = new DataTable("Fliplist Data Table");
			fliplistData.Columns.Add(new DataColumn("DomainAlias", typeof(String)));
			
			// Every entry becomes a row, empty names included, unlike DistributionListListData. An
			// empty backend array gives an empty view.
			for (int i = 0; i < list.Length; i++)
			{
				DataRow row = fliplistData.NewRow();
				row["DomainAlias"] = list[i].DomainAliasName;
				fliplistData.Rows.Add(row);
			}

			return fliplistData.DefaultView;
		}
	}
}
