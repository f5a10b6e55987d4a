/*
 * Keys a Scope row by ScopeID alone. There is no name constructor, and the constants match
 * ScopeData's, so both name the same column and table.
 */
using System;

namespace Minonex.WVH
{
	[Serializable]
	public class ScopeKey : Key
	{
		public const string PRIMARY_KEY = "ScopeID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.Scope";

		public ScopeKey()
		{
		}

		public ScopeKey(int id) : base(id)
		{
		}

		public ScopeKey(Key key) : base(key)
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
