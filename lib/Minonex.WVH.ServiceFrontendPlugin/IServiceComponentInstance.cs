using System;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// The front end of a service component on one server, as the ISP administrator
	/// manages it.
	/// </summary>
	public interface IServiceComponentInstance : IPageNavigation, IProvisionForm
	{
	}
}
