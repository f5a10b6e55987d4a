/*
 * Besides the Key fields it carries four name parts, which only the copy constructor and Equals
 * read. Key.WhereClause still sees only ID and Name.
 */
using System;

namespace Minonex.WVH
{
	/// <summary>
	/// Identifies a service component by its id, or by the component's and its
	/// service's name and version.
	/// </summary>
	[Serializable]
	public class ServiceComponentKey : Key
	{
		public const string PRIMARY_KEY = "ServiceComponentID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.ServiceComponent";

		public string ComponentName;
		public string ComponentVersion;
		public string ServiceName;
		public string ServiceVersion;

		public ServiceComponentKey()
		{
		}

		public ServiceComponentKey(int id) : base(id)
		{
		}

		public ServiceComponentKey(Key key) : base(key)
		{
			// The base copies ID and Name from any Key. The four name parts are copied only when
			// the source is itself a ServiceComponentKey.
			ServiceComponentKey other = key as ServiceComponentKey;
			if (other != null)
			{
				ComponentName = other.ComponentName;
				ComponentVersion = other.ComponentVersion;
				ServiceName = other.ServiceName;
				ServiceVersion = other.ServiceVersion;
			}
		}

		public ServiceComponentKey(string componentName, string componentVersion,
			string serviceName, string serviceVersion)
		{
			ComponentName = componentName;
			ComponentVersion = componentVersion;
			ServiceName = serviceName;
			ServiceVersion = serviceVersion;
			// Name is set so that, with ID 0, WhereClause selects on the Name column using the
			// component name alone.
			Name = componentName;
		}

		public override string getPrimaryKey()
		{
			return PRIMARY_KEY;
		}

		public override string getTableName()
		{
			return TABLE_NAME;
		}

		public override bool Equals(object obj)
		{
			ServiceComponentKey other = obj as ServiceComponentKey;
			if (other == null)
				return false;
			if (ID != 0 || other.ID != 0)
				return ID == other.ID;
			// With both ids 0, the four parts compare case-insensitively. For example, ("Web",
			// "1.0", "Mail", "2") equals ("web", "1.0", "mail", "2").
			return String.Compare(ComponentName, other.ComponentName, true) == 0
				&& String.Compare(ComponentVersion, other.ComponentVersion, true) == 0
				&& String.Compare(ServiceName, other.ServiceName, true) == 0
				&& String.Compare(ServiceVersion, other.ServiceVersion, true) == 0;
		}

		public override int GetHashCode()
		{
			// Key.GetHashCode uses ID, or else the lower-cased Name. Keys that are equal by their
			// parts therefore hash alike only as long as their Names also agree, as the four-part
			// constructor ensures.
			return base.GetHashCode();
		}
	}
}
