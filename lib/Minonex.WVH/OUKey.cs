/*
 * Keys an OU row by OUID or, through the string constructor, by name. When ID is 0 and Name is
 * set, Key.WhereClause selects on the Name column instead of OUID.
 */
using System;

namespace Minonex.WVH
{
	[Serializable]
	public class OUKey : Key
	{
		public const string PRIMARY_KEY = "OUID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.OU";

		public OUKey()
		{
		}

		public OUKey(string name) : base(name)
		{
		}

		public OUKey(int id) : base(id)
		{
		}

		public OUKey(Key key) : base(key)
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
