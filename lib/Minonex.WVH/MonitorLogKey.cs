/*
 * Keys a MonitorLog row by its MonitorLogID number. There is no name constructor, so a key built
 * here selects by number unless a copied Key brings in a Name.
 */
using System;

namespace Minonex.WVH
{
	[Serializable]
	public class MonitorLogKey : Key
	{
		public const string PRIMARY_KEY = "MonitorLogID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.MonitorLog";

		public MonitorLogKey()
		{
		}

		public MonitorLogKey(int id) : base(id)
		{
		}

		public MonitorLogKey(Key key) : base(key)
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
