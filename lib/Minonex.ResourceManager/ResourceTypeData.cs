using System;

namespace Minonex.ResourceManager
{
	/// <summary>
	/// A kind of resource: whether resources of this kind may be delegated to
	/// another role, and whether it is a system resource. Fields not known are null.
	/// </summary>
	[Serializable]
	public class ResourceTypeData
	{
		public int? id;
		public string name;
		public bool? isDelegatable;
		public bool? isSystem;
	}
}
