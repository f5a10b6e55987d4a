using System;
using LanmeFen.DataBase;
using Minonex.WVH;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// The config manager's call listing the users of a service component that match a search, over all organizations.
	/// </summary>
	public delegate VirtualServiceComponentUserData[] ConfigListGlobalVirtualServiceComponentUserData(SearchObject search, ServiceComponentKey serviceComponent);
}
