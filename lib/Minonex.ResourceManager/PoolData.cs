using System;

namespace Minonex.ResourceManager
{
	/// <summary>
	/// A resource pool as the engine hands it out (a Pool_View row): its id, name,
	/// description, whether it is its role's default pool, the percentage of use at
	/// which the admin is warned, and the role that owns it. Fields not yet read from
	/// the database are null; roleData is always there, filled as far as known.
	/// </summary>
	[Serializable]
	public class PoolData
	{
		public int? id;
		public string name;
		public string description;
		public bool isDefault;
		public double? warningLevel;
		public int? roleId;
		public RoleData roleData = new RoleData();

		public PoolData()
		{
		}

		/// <summary>
		/// A pool known only by its id, to look it up.
		/// </summary>
		public PoolData(int id)
		{
			this.id = id;
		}
	}
}
