/*
 * Key of a statistic instance in the StatisticInstance table of the statistics database; besides
 * an id or another key, it can be built from a name, which is passed to Key unchanged.
 */
using System;

namespace Minonex.WVH
{
	[Serializable]
	public class StatisticInstanceKey : Key
	{
		public const string PRIMARY_KEY = "StatisticInstanceID";
		public const string TABLE_NAME = "Minonex_Statistic.dbo.StatisticInstance";

		public StatisticInstanceKey()
		{
		}

		public StatisticInstanceKey(string name) : base(name)
		{
		}

		public StatisticInstanceKey(int id) : base(id)
		{
		}

		public StatisticInstanceKey(Key key) : base(key)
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
