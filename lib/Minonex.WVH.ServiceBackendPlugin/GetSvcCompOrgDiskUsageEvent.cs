using System;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// WebHosting's event asking each component for the disk space it uses for a site.
	/// </summary>
	public delegate double GetSvcCompOrgDiskUsageEvent(string siteName);
}
