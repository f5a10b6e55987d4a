using System;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// WebHosting's event: each component sets its file permissions again.
	/// </summary>
	public delegate void ResetVSCPermissionsEvent();
}
