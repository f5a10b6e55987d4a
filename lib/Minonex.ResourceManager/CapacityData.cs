using System;

namespace Minonex.ResourceManager
{
	/// <summary>
	/// A capacity (quotas of one quota group sold from one pool to another) as the
	/// engine hands it out (a Capacity_View row): the pool that holds it (and that
	/// pool's role), the pool it is debited against, the resource it is provisioned
	/// on if any, and its quota group. Fields not known are null; poolData and
	/// quotaGroupData are always there.
	/// </summary>
	[Serializable]
	public class CapacityData
	{
		public int? id;
		public int? poolId;
		public PoolData poolData = new PoolData();
		public int? debitPoolId;
		public string debitPoolName;
		public int? resourceId;
		public string resourceName;
		public int? resourceRoleId;
		public QuotaGroupData quotaGroupData = new QuotaGroupData();

		public CapacityData()
		{
		}

		/// <summary>
		/// A capacity known only by its id, to look it up.
		/// </summary>
		public CapacityData(int id)
		{
			this.id = id;
		}
	}
}
