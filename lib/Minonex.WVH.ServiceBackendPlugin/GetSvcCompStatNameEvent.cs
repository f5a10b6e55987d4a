using System;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// WebHosting's event asking each component for its bandwidth statistic ("name,display name").
	/// </summary>
	public delegate string GetSvcCompStatNameEvent();
}
