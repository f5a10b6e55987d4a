/*
 * Identifies an action log row by its number, and names the same column and table as
 * ActionLogEntryData.
 */
using System;

namespace Minonex.WVH
{
	[Serializable]
	public class ActionLogEntryKey : Key
	{
		public const string PRIMARY_KEY = "ActionLogID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.ActionLog";

		public ActionLogEntryKey()
		{
		}

		public ActionLogEntryKey(int id) : base(id)
		{
		}

		/// <summary>
		/// Built from another key of any type.
		/// </summary>
		public ActionLogEntryKey(Key key) : base(key)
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
