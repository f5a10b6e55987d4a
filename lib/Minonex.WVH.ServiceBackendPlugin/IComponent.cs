using System;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// A component plug-in object of a virtual service or of a virtual service user,
	/// as VirtualService.ComponentList hands them out.
	/// </summary>
	public interface IComponent
	{
	}
}
