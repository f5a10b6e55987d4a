/*
 * Keys a PlanDef row by PlanDefID or by plan name. With ID 0 and a name set, Key.WhereClause
 * matches the Name column, and Equals compares the names case-insensitively.
 */
using System;

namespace Minonex.WVH
{
	[Serializable]
	public class PlanDefKey : Key
	{
		public const string PRIMARY_KEY = "PlanDefID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.PlanDef";

		public PlanDefKey()
		{
		}

		public PlanDefKey(int id) : base(id)
		{
		}

		public PlanDefKey(string name) : base(name)
		{
		}

		public PlanDefKey(Key key) : base(key)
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
