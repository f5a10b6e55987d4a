using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A monitored server's status.
	/// </summary>
	[Serializable]
	public enum MonitorStatus
	{
		ON,
		OFF
	}
}
