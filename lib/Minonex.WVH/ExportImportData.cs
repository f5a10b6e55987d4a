/*
 * An export record row, filled and stored through Data's reflection over its public fields.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// An export of a site or user, kept for import.
	/// </summary>
	[Serializable]
	public class ExportImportData : Data
	{
		public const string PRIMARY_KEY = "ExportImportID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.ExportImport";

		/// <summary>
		/// A value such as 7 or "7" becomes new ExportImportKey(7).
		/// </summary>
		public ExportImportKey ID;
		public string OUName;
		public string Type;
		public string Description;
		public string Location;
		/// <summary>
		/// Text from an XML node becomes a DateTime through Convert.ChangeType, which parses it
		/// with the current culture.
		/// </summary>
		public DateTime DateTimeOfExport;

		public ExportImportData()
		{
		}

		public ExportImportData(IDictionary dict) : base(dict)
		{
		}

		public ExportImportData(IDataReader rdr) : base(rdr)
		{
		}

		public ExportImportData(EXMLNode root) : base(root)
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
