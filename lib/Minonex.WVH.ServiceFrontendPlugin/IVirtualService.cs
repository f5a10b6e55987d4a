using System;
using Minonex.WVH;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// The front end of a service on a site, and of the service in site plans.
	/// </summary>
	public interface IVirtualService : IPageNavigation, IProvisionForm, IOrganizationPlan
	{
		/// <summary>The site's service the plug-in works on (its Config follows it).</summary>
		VirtualServiceData VirtualServiceData { get; set; }
	}
}
