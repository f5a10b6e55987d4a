/*
 * Builds member rows for one mailing list, whose name is fixed at construction, by asking the
 * backend for its members on each GetData call. Each member contributes its name and e-mail to one
 * row.
 */
using System;
using System.Data;
	
using LanmeFen;

namespace Minonex.Services.mail
{
	public class MailingListMemberListData : DataSource
	{
		private mailVSCBackend _backend;
		private string _mailingList;

		public MailingListMemberListData(mailVSCBackend backend, string mailingList)
		{
			_backend = backend;
			_mailingList = mailingList;
		}

		protected override DataView GetData()
		{
			MailingListMember[] list = _backend.GetMailingListMemberList(_mailingList);

			DataTable fliplistData = new DataTable("Fliplist Data Table");

			// These column names must equal the ones MailingListMemberList binds. The grid shows
			// e-mail first, although the table adds name first.
			fliplistData.Columns.Add(new DataColumn("MailingListMemberName", typeof(String)));
			fliplistData.Columns.Add(new DataColumn("MailingListMemberEmail", typeof(String)));
			
			for (int i = 0; i < list.Length; i++)
			{
				DataRow row = fliplistData.NewRow();
				row["MailingListMemberName"] = list[i].MailingListMemberName;
				row["MailingListMemberEmail"] = list[i].MailingListMemberEmail;

				fliplistData.Rows.Add(row);
			}

			return fliplistData.DefaultView;
		}
	}
}
