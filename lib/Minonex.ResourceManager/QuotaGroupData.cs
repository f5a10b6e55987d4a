using System;

namespace Minonex.ResourceManager
{
	/// <summary>
	/// A quota group (the quotas of one service), identified by a GUID string: its
	/// name, description, and whether its capacity may be sold beyond what the pool has.
	/// </summary>
	[Serializable]
	public class QuotaGroupData
	{
		public string id;
		public string name;
		public string description;
		public bool allowOversell;
	}
}
