/*
 * Copies each mailing list name from the backend into a "MailingList" column for MailingListList
 * on every GetData call. Empty names are kept, and an empty array gives an empty view.
 */
using System;
using System.Data;
	
using LanmeFen;

namespace Minonex.Services.mail
{
	public class MailingListListData : DataSource
	{
		private mailVSCBackend _backend;
		
		public MailingListListData(mailVSCBackend backend)
		{
			_backend = backend;
		}	
		
		protected override DataView GetData()
		{
			MailingList[] list = _backend.GetMailingListList();		
			DataTable fliplistData = new DataTable("Fliplist Data Table");
			fliplistData.Columns.Add(new DataColumn("MailingList", typeof(String)));
			
			for (int i = 0; i < list.Length; i++)
			{
				DataRow row = fliplistData.NewRow();
				row["MailingList"] = list[i].MailingListName;
				fliplistData.Rows.Add(row);
			}

			return fliplistData.DefaultView;
		}
	}
}
