/*
 * A managed server's row: its key, names, enabled flag and type; the overrides return the same
 * column and table names as SystemServerKey.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// A managed server.
	/// </summary>
	[Serializable]
	public class SystemServerData : Data
	{
		public const string PRIMARY_KEY = "SystemServerID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.SystemServer";

		public SystemServerKey SystemServerID;
		public string Name;
		public string ExternalName;
		public bool IsEnabled;
		/// <summary>
		/// Type is plain text; nothing in this class limits its values.
		/// </summary>
		public string Type;

		public SystemServerData()
		{
		}

		public SystemServerData(IDictionary dict) : base(dict)
		{
		}

		public SystemServerData(IDataReader rdr) : base(rdr)
		{
		}

		public SystemServerData(EXMLNode root) : base(root)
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
