using System;

namespace Minonex.WVH
{
	/// <summary>
	/// The level a login works at. The login page puts the lower-cased name into the
	/// forms ticket, and the role router (default.aspx) sends "ispadmin", "reseller"
	/// ("reselleradmin"), "siteadmin" and "useradmin" to their areas. ROOT and SDPMGR are the
	/// older names of the provider's administrator and systems administrator (declared after
	/// them, so that a login's role keeps its name).
	/// </summary>
	[Serializable]
	public enum LoginRole
	{
		ISPAdmin,
		ResellerAdmin,
		SiteAdmin,
		UserAdmin,
		ProvAdmin,
		Administrator,
		Reseller,
		Domain,
		User,
		Systems,
		ROOT = ISPAdmin,
		SDPMGR = Systems
	}
}
