using System;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// The IP manager's call taking an address back.
	/// </summary>
	public delegate void IPAddressRelease(string ip);
}
