using System;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// The engine's maker of a service's component plug-in objects, handed to the
	/// Service. The engine derives it; no service plug-in calls it.
	/// </summary>
	public abstract class SCInstantiator
	{
	}
}
