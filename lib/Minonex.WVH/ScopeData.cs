using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// A range of IP addresses.
	/// </summary>
	[Serializable]
	public class ScopeData : Data
	{
		public const string PRIMARY_KEY = "ScopeID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.Scope";

		public int ID;
		public string Name;
		public string StartIPAddress;
		public string EndIPAddress;
		public string SubnetMaskIPAddress;
		public int TotalIPs;
		public int Assigned;
		public int Reserved;

		public ScopeData()
		{
		}

		public ScopeData(IDictionary dict) : base(dict)
		{
		}

		public ScopeData(IDataReader rdr) : base(rdr)
		{
		}

		public ScopeData(EXMLNode root) : base(root)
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
