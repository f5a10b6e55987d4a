using System;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// A service plug-in object (the Service level), as its components receive it.
	/// </summary>
	public interface IService
	{
	}
}
