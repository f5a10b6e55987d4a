using System;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// WebHosting's event: the site's maximum number of users changed.
	/// </summary>
	public delegate void ChangeMaxUserCountEvent();
}
