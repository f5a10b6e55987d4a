using System;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// WebHosting's event: the site's bandwidth cap is lifted.
	/// </summary>
	public delegate void UncapBandwidthEvent();
}
