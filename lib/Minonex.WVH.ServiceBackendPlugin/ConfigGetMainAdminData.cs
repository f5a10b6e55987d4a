using System;
using Minonex.WVH;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// The config manager's call for the main administrator of an organization.
	/// </summary>
	public delegate UserData ConfigGetMainAdminData(OUKey ouid);
}
