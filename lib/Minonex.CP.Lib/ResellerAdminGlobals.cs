using System;
using Minonex.WVH;

namespace Minonex.CP.Lib
{
	/// <summary>
	/// What the ISP and reseller pages need to know about the organization the
	/// current login works on and the reseller features.
	/// </summary>
	public class ResellerAdminGlobals
	{
		/// <summary>The ISP or reseller that the current login level works on.</summary>
		public static ResellerInfo WorkingOU()
		{
			return ConnectionManager.CurrentProvEngine().GetResellerInfo(null);
		}

		/// <summary>Whether the working ISP or reseller may have resellers of its own.</summary>
		public static bool SubResellersEnabled
		{
			get { return WorkingOU().Reseller.EnableSubResellers; }
		}

		/// <summary>
		/// Resellers nest to any depth: a reseller may be let to have resellers in
		/// turn, and the pages show and grant that right.
		/// </summary>
		public static bool HasNLevelResellers
		{
			get { return true; }
		}
	}
}
