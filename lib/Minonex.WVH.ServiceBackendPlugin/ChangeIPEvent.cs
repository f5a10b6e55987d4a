using System;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// WebHosting's event: the site's IP address changed.
	/// </summary>
	public delegate void ChangeIPEvent(string oldIP, string newIP);
}
