using System;
using Minonex.WVH;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// A site's virtual service component plug-in object.
	/// </summary>
	public interface IVirtualServiceComponent : IComponent
	{
		VirtualServiceComponentData Data
		{
			get;
		}
	}
}
