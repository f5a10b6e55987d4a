using System;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// Base of a service component's front end for the ISP administrator (ispadmin
	/// area): the pages and shortcuts of the component across servers and sites.
	/// </summary>
	public abstract class ServiceComponent : FrontendPlugin
	{
		internal override string Area
		{
			get { return "ispadmin"; }
		}
	}
}
