/*
 * Key of a user's service component row; its constants match VirtualServiceComponentUserData, and
 * unlike UserKey it is built only from an id or another key, not from a name.
 */
using System;

namespace Minonex.WVH
{
	[Serializable]
	public class VirtualServiceComponentUserKey : Key
	{
		public const string PRIMARY_KEY = "VirtualServiceComponentUserID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.VirtualServiceComponentUser";

		public VirtualServiceComponentUserKey()
		{
		}

		public VirtualServiceComponentUserKey(int id) : base(id)
		{
		}

		public VirtualServiceComponentUserKey(Key key) : base(key)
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
