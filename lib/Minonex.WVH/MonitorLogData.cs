/*
 * Holds one row of the MonitorLog table as a Data subclass: each constructor passes its
 * dictionary, data reader or EXMLNode straight to the Data base. getPrimaryKey and getTableName
 * return this class's constants, which have the same values as MonitorLogKey's, so the row and its
 * key name the same column and table.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// A server monitor's status entry.
	/// </summary>
	[Serializable]
	public class MonitorLogData : Data
	{
		public const string PRIMARY_KEY = "MonitorLogID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.MonitorLog";

		public MonitorLogKey MonitorLogID;
		public string ServerName;
		public string DisplayName;
		public MonitorStatus LogStatus;
		public DateTime LogTime;

		public MonitorLogData()
		{
		}

		public MonitorLogData(IDictionary dict) : base(dict)
		{
		}

		public MonitorLogData(IDataReader rdr) : base(rdr)
		{
		}

		public MonitorLogData(EXMLNode root) : base(root)
		{
		}

		public override string getPrimaryKey()
		{
			return PRIMARY_KEY;
		}

		public override string getTableName()
		{
			return TABLE_NAME;
		}
	}
}
