/*
 * Supplies the rows for a distribution list's member grid. GetData asks the backend for the
 * members of the list name fixed at construction and copies each member address into a
 * "DistributionListMember" column. The name is stored once, so showing another list needs a new
 * instance.
 */
using LanmeFen;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI;
using System;
using System.Data;
using System.Web;

namespace Minonex.Services.mail
{
	internal class DistributionListMemberListData : DataSource
	{
		private mailVSCBackend _backend;
		private string _distributionList;

		public DistributionListMemberListData(mailVSCBackend backend, string distributionList)
		{
			_backend = backend;
			_distributionList = distributionList;
		}

		protected override DataView GetData()
		{
			DistributionListMember[] list = _backend.GetDistributionListMemberList(_distributionList);

			DataTable fliplistData = new DataTable("Fliplist Data Table");
			fliplistData.Columns.Add(new DataColumn("DistributionListMember", typeof(String)));
			
			for (int i = 0; i < list.Length; i++)
			{
				DataRow row = fliplistData.NewRow();
				row["DistributionListMember"] = list[i].DistributionListMemberAddress;
				fliplistData.Rows.Add(row);
			}

			return fliplistData.DefaultView;
		}
	}
}
