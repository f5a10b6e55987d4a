using System;

namespace Minonex.WVH
{
	/// <summary>
	/// Which monitor entries to read: each server's last status, or the logs.
	/// </summary>
	[Serializable]
	public enum MonitorDataType
	{
		LAST_STATUS,
		LOGS
	}
}
