/*
 * Fetches server monitor logs from the provisioning engine and turns them into a DataView for list
 * display. The type given at construction selects either current server status or the status log
 * history. Each entry's status is reduced to an on/off flag.
 */
namespace Minonex.CP.ispadmin.servers
{
	using System;
	using System.Data;

	using Minonex.CP.ispadmin.databases;
	using Minonex.WVH;
	using Minonex.CP;
	using LanmeFen;
	using LanmeFen.DataBase;
	/// <summary>
	/// Summary description for MonitorLogDataSource.
	/// </summary>
	public class MonitorLogDataSource : DBDataSource
	{
		public MonitorLogDataSource(MonitorDataType type)
		{
			this.type = type;
		}

		protected override DataView GetData(SearchObject search)
		{
			IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
			MonitorLogDataList mlist;

			if(type == MonitorDataType.LAST_STATUS)
				mlist = conn.GetCurrentServerStatus(search);
			else
				mlist = conn.GetServerStatusLogs(search);
			
			DataTable dt = new DataTable("Fliplist Data Table");
			// These column names are the fields that the monitor list columns bind to and sort on.
			dt.Columns.Add(new DataColumn("servername", typeof(String)));
			dt.Columns.Add(new DataColumn("displayname", typeof(String)));
			dt.Columns.Add(new DataColumn("status", typeof(Boolean)));
			dt.Columns.Add(new DataColumn("logtime", typeof(DateTime)));
			dt.Columns.Add(new DataColumn("monitorlogID", typeof(int)));
			
			MonitorLogData[] res = mlist.monitorlogs;
			// itemCount takes the engine's total count rather than the number of rows built here.
			itemCount = mlist.totalCount;
			foreach (MonitorLogData info in res) 
			{
				DataRow dr = dt.NewRow();
				dr["monitorlogID"] = info.MonitorLogID.ID;
				dr["servername"] = info.ServerName;
				dr["displayname"] = info.DisplayName;
				// Only OFF maps to false. Every other status value shows as on.
				if(info.LogStatus == MonitorStatus.OFF)
					dr["status"] = false;
				else
					dr["status"] = true;
				dr["logtime"] = info.LogTime;
				dt.Rows.Add(dr);
			}
			
			return dt.DefaultView;
		}
		private MonitorDataType	type;
	}
}
