using System;
using Minonex.WVH;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// The front end of a service component given to a site's user.
	/// </summary>
	public interface IVirtualServiceComponentUser : IPageNavigation, IProvisionForm, IParentActions
	{
		/// <summary>The site's component the user's one belongs to (the plug-in's VSCConfig follows it).</summary>
		VirtualServiceComponentData VirtualServiceComponentData { get; set; }

		/// <summary>The user's component the plug-in works on (its Config follows it).</summary>
		VirtualServiceComponentUserData VirtualServiceComponentUserData { get; set; }

		/// <summary>What the user is told about their component on their account summary; null for nothing.</summary>
		EndUserInformation[] EndUserInformation { get; }
	}
}
