using System;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// The front end of a server that a site's services run on.
	/// </summary>
	public interface IVirtualServer
	{
	}
}
