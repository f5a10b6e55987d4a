using System;

namespace LanmeFen.DataBase
{
	/// <summary>
	/// Describes the columns of a data table. The callers (061 PowerTools) only
	/// name it in a using alias; no member is used yet.
	/// </summary>
	[Serializable]
	public class MetadataData
	{
	}
}
