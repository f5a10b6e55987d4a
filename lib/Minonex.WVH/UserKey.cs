/*
 * Key of a user; like StatisticInstanceKey, it can be built from a name as well as from an id or
 * another key, and its table name keeps the brackets UserData uses.
 */
using System;

namespace Minonex.WVH
{
	[Serializable]
	public class UserKey : Key
	{
		public const string PRIMARY_KEY = "UserID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.[User]";

		public UserKey()
		{
		}

		public UserKey(string name) : base(name)
		{
		}

		public UserKey(int id) : base(id)
		{
		}

		public UserKey(Key key) : base(key)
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
