/*
 * An action log row, read and written by Data's reflection over its public fields.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// One action of the action log; a task's steps have its id as ParentID.
	/// </summary>
	[Serializable]
	public class ActionLogEntryData : Data
	{
		public const string PRIMARY_KEY = "ActionLogID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.ActionLog";

		public ActionLogEntryKey ID;
		/// <summary>
		/// A value of 42, as int, long or "42", becomes new ActionLogEntryKey(42); null or DBNull
		/// leaves the field null.
		/// </summary>
		public ActionLogEntryKey ParentID;
		public string TransactionID;
		public string UserName;
		public string Description;
		/// <summary>
		/// Text from an XML node becomes a DateTime through Convert.ChangeType, which parses it
		/// with the current culture.
		/// </summary>
		public DateTime StartTime;
		public DateTime EndTime;
		public int LogLevel;
		public string Input;
		public string Output;
		public string Exception;

		public ActionLogEntryData()
		{
		}

		public ActionLogEntryData(IDictionary dict) : base(dict)
		{
		}

		public ActionLogEntryData(IDataReader rdr) : base(rdr)
		{
		}

		public ActionLogEntryData(EXMLNode root) : base(root)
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
