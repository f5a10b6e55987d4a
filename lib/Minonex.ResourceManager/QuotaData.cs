using System;

namespace Minonex.ResourceManager
{
	/// <summary>
	/// One quota: a quota type of a quota group (both GUID strings) on a resource,
	/// pool or capacity. isFinite false means unlimited, whatever limit holds; limit
	/// is what the owner may use, real_limit what the resource really has, usage
	/// what is used, allocated what is handed out to sites and subAllocated what is
	/// sold on to resellers. Amounts not known are null.
	/// </summary>
	[Serializable]
	public class QuotaData
	{
		/// <summary>
		/// A limit that stands for "unlimited", as the pages write it (-1).
		/// </summary>
		public const double QUOTA_INFINITY_LIMIT = -1;

		public int? id;
		public string quotaGroupId;
		public string quotaTypeId;
		public QuotaTypeData quotaTypeData = new QuotaTypeData();
		public bool isFinite;
		public double? limit;
		public double? real_limit;
		public double? usage;
		public double? allocated;
		public double? subAllocated;
	}
}
