using System;

namespace Minonex.WVH
{
	/// <summary>
	/// The level a login works at. The login page puts the lower-cased name into the
	/// forms ticket, and the role router (default.aspx) sends "ispadmin", "reseller"
	/// ("reselleradmin"), "siteadmin" and "useradmin" to their areas.
	/// </summary>
	[Serializable]
	public enum LoginRole
	{
		ISPAdmin,
		ResellerAdmin,
		SiteAdmin,
		UserAdmin,
		ROOT,
		ProvAdmin,
		Administrator,
		Reseller,
		Domain,
		User,
		Systems,
		SDPMGR
	}
}
