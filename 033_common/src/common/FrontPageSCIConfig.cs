/*
 * Declares four boolean settings on an interface extending IPluginConfig, each tagged
 * ParentModifiable, and links the interface to the web-hosting quota group and the shared instance
 * GUID.
 */
using Minonex.WVH;
using Minonex.WVH.ServicePlugin;

namespace Minonex.Services.FrontPage
{
	[InstanceQuota(GUIDs.Instance)]
	[QuotaGroup(QuotaGroupID.WebHosting)]
	public interface FrontPageSCIConfig : IPluginConfig
	{
		//------------------------------
		// SCI only FrontPage attributes
		//------------------------------

		[ParentModifiable]
		bool NoIndexServer { get; set; }

		[ParentModifiable]
		bool RestrictWindowsAccountVisibility { get; set; }

		[ParentModifiable]
		bool ListSystemDSNs { get; set; }

		[ParentModifiable]
		bool NoExecutableCgiUpload { get; set; }
	}
}
