using System;
using LanmeFen.WVH;
using Minonex.WVH;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// The config manager's call for a service component's config.
	/// </summary>
	public delegate EDictionary ConfigGetServiceComponentConfig(ServiceComponentKey serviceComponent);
}
