using System;

namespace Minonex.ResourceManager
{
	/// <summary>
	/// A kind of quota (disk space, bandwidth, number of users...), identified by a
	/// GUID string: its name, description and units, the string id (msgid) the pages
	/// show for it when it has one, and the resource type it applies to.
	/// </summary>
	[Serializable]
	public class QuotaTypeData
	{
		public string id;
		public string name;
		public string description;
		public string units;
		public string msgid;
		public int? resourceTypeId;
	}
}
