using System;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// Base of a service's front end for the ISP administrator (ispadmin area): the
	/// pages and shortcuts of the service across resellers and sites.
	/// </summary>
	public abstract class Service : FrontendPlugin, IService
	{
		internal override string Area
		{
			get { return "ispadmin"; }
		}
	}
}
