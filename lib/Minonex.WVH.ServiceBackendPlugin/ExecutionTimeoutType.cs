using System;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// How long the engine lets a plug-in call run, in milliseconds (other values
	/// are cast from a number of milliseconds); UnlimitedTimeout never times out.
	/// </summary>
	public enum ExecutionTimeoutType
	{
		UnlimitedTimeout = -1,
		OneMinute = 60000,
		SixtySeconds = OneMinute,
		DEFAULT_TIMEOUT = OneMinute,
		FiveMinutes = 300000,
		Web = FiveMinutes,
		Modify = FiveMinutes,
		Remove = FiveMinutes,
		Destroy = FiveMinutes,
		PROVISION_DESTROY_TIMEOUT = FiveMinutes,
		Long = 600000,
		IMPEXPORT_TIMEOUT = Long,
		VERY_LONG_TIMEOUT = 1800000
	}
}
