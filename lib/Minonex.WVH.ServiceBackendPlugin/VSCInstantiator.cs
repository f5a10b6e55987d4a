using System;
using System.Collections;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// The engine's maker of a virtual service's plug-in objects, handed to the
	/// VirtualService: its component plug-ins and the plug-ins of its users. The
	/// engine derives it, as it alone knows the plug-in classes and the records.
	/// </summary>
	public abstract class VSCInstantiator
	{
		/// <summary>
		/// The component plug-in objects of the virtual service: all of them, or
		/// only the enabled ones.
		/// </summary>
		public abstract IComponent[] GetComponents(IVirtualService vs, bool all);

		/// <summary>
		/// The virtual service's users: user name to its VirtualServiceUser object.
		/// </summary>
		public abstract IDictionary GetUsers(IVirtualService vs);
	}
}
