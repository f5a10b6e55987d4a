using System;

namespace Minonex.ResourceManager
{
	/// <summary>
	/// A kind of role: whether roles of this kind may register servers, allocate
	/// resources, and must have a parent role. Fields not known are null.
	/// </summary>
	[Serializable]
	public class RoleTypeData
	{
		public int? id;
		public string name;
		public string description;
		public bool? canRegisterServers;
		public bool? canAllocateResources;
		public bool? hasParent;
	}
}
