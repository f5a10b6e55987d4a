/*
 * Identifies an export record row by its number, and names the same column and table as
 * ExportImportData.
 */
using System;

namespace Minonex.WVH
{
	[Serializable]
	public class ExportImportKey : Key
	{
		public const string PRIMARY_KEY = "ExportImportID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.ExportImport";

		public ExportImportKey()
		{
		}

		public ExportImportKey(int id) : base(id)
		{
		}

		/// <summary>
		/// Built from another key of any type.
		/// </summary>
		public ExportImportKey(Key key) : base(key)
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
