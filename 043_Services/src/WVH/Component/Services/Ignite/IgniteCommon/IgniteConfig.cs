/*
 * Declares two plugin configuration interfaces: one for the whole component, holding a partner
 * number with a default, and one for each virtual component, holding add and manage link lists and
 * tied to a quota group and the GUIDs.Instance quota.
 */
using System.Xml.Serialization;
using System.Security.Principal;
using Minonex.WVH;
using Minonex.WVH.ServicePlugin;

namespace Minonex.Services.Ignite
{
	/// <summary>
	/// Service component configuration
	/// </summary>
	public interface IgniteSCConfig : IPluginConfig
	{		
		/// <summary>
		/// Matches IgniteConstants.DefaultPartnerID.
		/// </summary>
		[DefaultAttribute(51300)]
		int PartnerID { get; set; }
	}

	/// <summary>
	/// Virtual Service component configuration
	/// </summary>
	[QuotaGroupAttribute(QuotaGroupID.WebHosting)]
	[InstanceQuotaAttribute(GUIDs.Instance)]
	public interface IgniteVSCConfig : IPluginConfig
	{		
		[ParentModifiableAttribute]
		string[]	AddLinks { get; set; }

		[ParentModifiableAttribute]
		string[]	ManageLinks { get; set; }

	}
}
