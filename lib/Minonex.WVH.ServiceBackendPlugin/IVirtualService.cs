using System;
using Minonex.WVH;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// A site's virtual service plug-in object, as its components and users receive it.
	/// </summary>
	public interface IVirtualService
	{
		VirtualServiceData Data
		{
			get;
		}

		VirtualServiceInfo Info
		{
			get;
		}
	}
}
