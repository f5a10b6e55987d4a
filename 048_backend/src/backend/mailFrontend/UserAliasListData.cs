/*
 * Reads user aliases from a mailVSCUBackend rather than the organisation backend and writes each
 * UserAliasName into a "UserAlias" row on every GetData call. Empty names are kept.
 */
using System;
using System.Data;
	
using LanmeFen;

namespace Minonex.Services.mail
{
	public class UserAliasListData : DataSource
	{
		private mailVSCUBackend _backend;
		
		public UserAliasListData(mailVSCUBackend backend)
		{
			_backend = backend;
		}	
		
		protected override DataView GetData()
		{
			UserAlias[] list = _backend.GetUserAliasList();		
			DataTable fliplistData = new DataTable("Fliplist Data Table");
			fliplistData.Columns.Add(new DataColumn("UserAlias", typeof(String)));
			
			for (int i = 0; i < list.Length; i++)
			{
				DataRow row = fliplistData.NewRow();
				row["UserAlias"] = list[i].UserAliasName;
				fliplistData.Rows.Add(row);
			}

			return fliplistData.DefaultView;
		}
	}
}
