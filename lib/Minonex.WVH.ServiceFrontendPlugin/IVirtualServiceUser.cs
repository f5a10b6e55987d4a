using System;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// The front end of a service given to a site's user.
	/// </summary>
	public interface IVirtualServiceUser : IPageNavigation, IProvisionForm
	{
	}
}
