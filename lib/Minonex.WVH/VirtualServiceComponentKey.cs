/*
 * Key of a site's service component; it shares its column and table names with
 * VirtualServiceComponentData and is the type of that class's id and of
 * VirtualServiceComponentUserData's link back to it.
 */
using System;

namespace Minonex.WVH
{
	[Serializable]
	public class VirtualServiceComponentKey : Key
	{
		public const string PRIMARY_KEY = "VirtualServiceComponentID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.VirtualServiceComponent";

		public VirtualServiceComponentKey()
		{
		}

		public VirtualServiceComponentKey(int id) : base(id)
		{
		}

		public VirtualServiceComponentKey(Key key) : base(key)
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
