using System;

namespace LanmeFen.DataBase
{
	/// <summary>
	/// The type of a column described by MetadataData. The callers (061
	/// PowerTools) only name it in a using alias; no member is used yet.
	/// </summary>
	[Serializable]
	public enum DataType
	{
	}
}
