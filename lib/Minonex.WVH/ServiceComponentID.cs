using System;

namespace Minonex.WVH
{
	/// <summary>
	/// Names a kind of service component, as a plug-in declares it: the component's
	/// name and version. ID is the engine's id for that kind once it is registered.
	/// </summary>
	[Serializable]
	public class ServiceComponentID
	{
		public int ID;
		public string Name;
		public string Version;

		public ServiceComponentID()
		{
		}

		public ServiceComponentID(int id)
		{
			ID = id;
		}

		public ServiceComponentID(string name, string version)
		{
			Name = name;
			Version = version;
		}

		public override bool Equals(object obj)
		{
			// Any other type, and null, compares unequal.
			ServiceComponentID other = obj as ServiceComponentID;
			if (other == null)
				return false;
			// Without a name on both sides only the engine ids can match, so an id-only instance
			// equals a named one of the same ID.
			if (Name == null || other.Name == null)
				return ID == other.ID;
			// Name and version are compared without case; two null versions match.
			return String.Compare(Name, other.Name, true) == 0
				&& String.Compare(Version, other.Version, true) == 0;
		}

		public override int GetHashCode()
		{
			// Equals matches either on ID or on name and version, so no one field may feed the hash.
			return 0;
		}

		/// <summary>
		/// The catalogue key of the component this names: callers hand a component record's
		/// ComponentID to a ServiceComponentKey field or property as one and the same id.
		/// </summary>
		public static implicit operator ServiceComponentKey(ServiceComponentID id)
		{
			// A null id gives a null key, not a key with ID 0.
			if (id == null)
				return null;
			ServiceComponentKey key = new ServiceComponentKey(id.ID);
			key.Name = id.Name;
			// The key carries the component's name twice: as its own Name and as ComponentName.
			key.ComponentName = id.Name;
			key.ComponentVersion = id.Version;
			return key;
		}

		public override string ToString()
		{
			// For example "FTP 1.0"; an id-only instance gives a single space.
			return Name + " " + Version;
		}
	}
}
