using System;

namespace LanmeFen.Backend
{
	/// <summary>
	/// Level of an action log entry. The numbers are the ones stored in the action
	/// log and read back by its screens (0 failure, 1 success/info, 2 warning,
	/// 3 verbose, 4 debug).
	/// </summary>
	[Serializable]
	public enum LogLevel
	{
		Error = 0,
		Info = 1,
		Warning = 2,
		Verbose = 3,
		Debug = 4
	}
}
