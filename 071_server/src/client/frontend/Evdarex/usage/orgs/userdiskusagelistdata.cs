/*
 * Serves a username-to-disk-usage table as a list data source. The constructor takes an
 * EDictionary that must be a Hashtable, and GetPage turns each key and value into one row.
 */
using System;
using System.Collections;
using System.Data; 
using LanmeFen;
using LanmeFen.WVH;

namespace Minonex.Services.WebHosting
{

	public class UserDiskUsageListData : DataSource
	{
		private Hashtable m_UserDiskUsageListData;
		public UserDiskUsageListData(EDictionary data)
		{
			// The cast throws if data is not a Hashtable; a null data leaves the field null.
			m_UserDiskUsageListData = (Hashtable) data;
		}

		/// <summary>
		/// Returns all entries in one view, in the Hashtable's enumeration order.
		/// </summary>
		public override DataView GetPage(int page)
		{
			// Create the data table
			DataTable dt = new DataTable("Fliplist Data Table");

			// Add in the columns
			dt.Columns.Add(new DataColumn("username", typeof(string)));
			dt.Columns.Add(new DataColumn("diskusage", typeof(string)));

			foreach (string key in m_UserDiskUsageListData.Keys) 
			{
				DataRow dr = dt.NewRow();
				dr["username"] = key;
				dr["diskusage"] = m_UserDiskUsageListData[key];
				dt.Rows.Add(dr);
			}
			return dt.DefaultView;
		}

		public override int ItemCount
		{
			get
			{
				try
				{
				// If the table is null, Count throws and the catch returns 0.
				return m_UserDiskUsageListData.Count;
				}
				catch(Exception)
				{
					return 0;
				}
			}
		}
	}
}
