using System;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// WebHosting's event: the site went over its bandwidth and is capped.
	/// </summary>
	public delegate void CapBandwidthEvent();
}
