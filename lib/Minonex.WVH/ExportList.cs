using System;

namespace Minonex.WVH
{
	/// <summary>
	/// One page of ExportImportData, and how many there are in all.
	/// </summary>
	[Serializable]
	public class ExportList
	{
		public ExportImportData[] entries;
		public int totalCount;
	}
}
