/*
 * Key of a managed server; its constants equal those of SystemServerData, so a key and its data
 * both name the SystemServerID column of the same table.
 */
using System;

namespace Minonex.WVH
{
	[Serializable]
	public class SystemServerKey : Key
	{
		public const string PRIMARY_KEY = "SystemServerID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.SystemServer";

		public SystemServerKey()
		{
		}

		public SystemServerKey(int id) : base(id)
		{
		}

		public SystemServerKey(Key key) : base(key)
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
