using System;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// A user's virtual service plug-in object, as the user's components receive it.
	/// </summary>
	public interface IVirtualServiceUser
	{
	}
}
