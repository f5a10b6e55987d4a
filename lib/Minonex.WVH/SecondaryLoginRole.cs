/*
 * Each role is its own bit, so one login can hold several at once, combined with |.
 * LoginInfo.HasRole is true only when every bit asked for is set.
 */
using System;

namespace Minonex.WVH
{
	/// <summary>
	/// The secondary roles an administrator holds besides the login level.
	/// </summary>
	[Serializable, Flags]
	public enum SecondaryLoginRole
	{
		None = 0,
		Reseller = 1 << 0,
		Operations = 1 << 1,
		ResellerAdmin = 1 << 2,
		Operator = 1 << 3,
		Admin = 1 << 4,
		Administrator = 1 << 5,
		/// <summary>
		/// An alias with the same bit as Administrator, so both names test alike; Ispadmin is
		/// likewise the same bit as ISPAdmin.
		/// </summary>
		administrator = Administrator,
		superuser = 1 << 6,
		serviceadmin = 1 << 7,
		Salesman = 1 << 8,
		SalesAdmin = 1 << 9,
		ReadWrite = 1 << 10,
		RESELLER_ADMIN_SERVER_GROUP = 1 << 11,
		MultiResellerAdmin = 1 << 12,
		MasterResellerAdmin = 1 << 13,
		ISPAdmin = 1 << 14,
		Ispadmin = ISPAdmin,
		allorgs = 1 << 15,
		Systems = 1 << 16,
		SiteAdmin = 1 << 17,
		SDPMGR = 1 << 18,
		RES_ADMIN = 1 << 19,
		OperationsSupervisor = 1 << 20,
		BusinessAdmin = 1 << 21
	}
}
