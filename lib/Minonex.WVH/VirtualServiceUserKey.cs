/*
 * Key of a user's service row, with the same column and table names as VirtualServiceUserData; it
 * is built only from an id or another key.
 */
using System;

namespace Minonex.WVH
{
	[Serializable]
	public class VirtualServiceUserKey : Key
	{
		public const string PRIMARY_KEY = "VirtualServiceUserID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.VirtualServiceUser";

		public VirtualServiceUserKey()
		{
		}

		public VirtualServiceUserKey(int id) : base(id)
		{
		}

		public VirtualServiceUserKey(Key key) : base(key)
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
