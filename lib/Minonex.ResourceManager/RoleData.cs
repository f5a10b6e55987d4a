using System;

namespace Minonex.ResourceManager
{
	/// <summary>
	/// A role (the ISP, a reseller or a site as an owner of pools and resources): its
	/// id, name, type-specific data (roleData), its role type and the role above it.
	/// Fields not known are null; roleTypeData is always there.
	/// </summary>
	[Serializable]
	public class RoleData
	{
		public int? id;
		public string name;
		public string roleData;
		public int? roleTypeId;
		public RoleTypeData roleTypeData = new RoleTypeData();
		public int? parentRoleId;

		public RoleData()
		{
		}

		/// <summary>
		/// A role known only by its id, to look it up.
		/// </summary>
		public RoleData(int id)
		{
			this.id = id;
		}
	}
}
