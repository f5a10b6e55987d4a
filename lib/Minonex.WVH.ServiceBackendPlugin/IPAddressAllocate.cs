using System;
using Minonex.WVH;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// The IP manager's call handing out a free address of a subnet.
	/// </summary>
	public delegate IPAddressData IPAddressAllocate(string subnetMask, string subnet, string description);
}
