using System;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// The engine's maker of a virtual service user's component plug-in objects
	/// (one VirtualServiceComponentUser per component the user has), handed to the
	/// VirtualServiceUser. The engine derives it.
	/// </summary>
	public abstract class VSCUInstantiator
	{
		public abstract IComponent[] GetComponents(IVirtualServiceUser user);
	}
}
