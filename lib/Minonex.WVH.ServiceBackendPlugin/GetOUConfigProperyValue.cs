using System;
using LanmeFen.WVH;
using Minonex.WVH;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// The config manager's call for an organization's named settings (as IProvEngine.GetOUConfig, for a given OU).
	/// </summary>
	public delegate EDictionary GetOUConfigProperyValue(OUKey ouid, string name, string category);
}
