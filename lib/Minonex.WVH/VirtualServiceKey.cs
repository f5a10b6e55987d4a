/*
 * Key of a site's service; VirtualServiceComponentData and VirtualServiceUserData each hold one to
 * point at the site service they depend on.
 */
using System;

namespace Minonex.WVH
{
	[Serializable]
	public class VirtualServiceKey : Key
	{
		public const string PRIMARY_KEY = "VirtualServiceID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.VirtualService";

		public VirtualServiceKey()
		{
		}

		public VirtualServiceKey(int id) : base(id)
		{
		}

		public VirtualServiceKey(Key key) : base(key)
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
