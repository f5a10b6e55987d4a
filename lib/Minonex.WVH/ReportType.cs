using System;

namespace Minonex.WVH
{
	/// <summary>
	/// The reports that the CSV export gives.
	/// </summary>
	[Serializable]
	public enum ReportType
	{
		SITES,
		Reseller
	}
}
