using System;
using LanmeFen.WVH;

namespace Minonex.ResourceManager
{
	/// <summary>
	/// A resource (a registered server, or a delegate of one handed to another role)
	/// as the engine hands it out (a ResourceNDelegate_View row): its own fields, the
	/// pool, quota group and resource type it belongs to, the resource it was
	/// delegated from (parent) and the original one (root), the delegate made of it
	/// (child*), and how many capacities are allocated on it. Fields not known are
	/// null; poolData, quotaGroupData and resourceTypeData are always there.
	/// </summary>
	[Serializable]
	public class ResourceData : ICloneable
	{
		public int? id;
		public string name;
		public EDictionary config;
		public double? warningLevel;

		public int? poolId;
		public PoolData poolData = new PoolData();
		public string quotaGroupId;
		public QuotaGroupData quotaGroupData = new QuotaGroupData();
		public int? resourceTypeId;
		public ResourceTypeData resourceTypeData = new ResourceTypeData();

		public int? parentId;
		public int? rootId;
		public int? parentPoolId;
		public string parentPoolName;

		public int? childId;
		public string childName;
		public int? childPoolId;
		public string childPoolName;
		public int? childRoleId;
		public string childRoleName;

		public int? numAllocations;

		public ResourceData()
		{
		}

		/// <summary>
		/// A resource known only by its id, to look it up.
		/// </summary>
		public ResourceData(int id)
		{
			this.id = id;
		}

		/// <summary>
		/// A shallow copy: the sub-data (pool, quota group, type, config) are shared.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone();
		}
	}
}
