using System;
using Minonex.WVH;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// The front end of a service component on a site, and of the component in
	/// site plans.
	/// </summary>
	public interface IVirtualServiceComponent : IPageNavigation, IProvisionForm, IOrganizationPlan, IParentActions
	{
		/// <summary>The site's component the plug-in works on (its Config follows it).</summary>
		VirtualServiceComponentData VirtualServiceComponentData { get; set; }

		/// <summary>The catalogue's component the plug-in's forms are for.</summary>
		ServiceComponentKey ServiceComponentID { get; set; }
	}
}
