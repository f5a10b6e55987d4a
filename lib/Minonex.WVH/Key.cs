using System;

namespace Minonex.WVH
{
	/// <summary>
	/// Identifies one row of an engine table: by its numeric primary key, or by
	/// its name where callers only know that (an organization's short name, a
	/// user's login name). The engine resolves a name to the row it names.
	/// </summary>
	[Serializable]
	public abstract class Key
	{
		public int ID;
		public string Name;

		public Key()
		{
		}

		public Key(int id)
		{
			ID = id;
		}

		public Key(string name)
		{
			Name = name;
		}

		public Key(Key key)
		{
			if (key != null)
			{
				ID = key.ID;
				Name = key.Name;
			}
		}

		public abstract string getPrimaryKey();

		public abstract string getTableName();

		/// <summary>
		/// The T-SQL condition that selects the keyed row.
		/// </summary>
		public string WhereClause
		{
			get
			{
				if (ID == 0 && Name != null)
					return "Name = '" + Name.Replace("'", "''") + "'";
				return getPrimaryKey() + " = " + ID;
			}
		}

		public override bool Equals(object obj)
		{
			Key other = obj as Key;
			if (other == null || other.GetType() != GetType())
				return false;
			if (ID != 0 || other.ID != 0)
				return ID == other.ID;
			return String.Compare(Name, other.Name, true) == 0;
		}

		public override int GetHashCode()
		{
			if (ID != 0 || Name == null)
				return ID;
			return Name.ToLower().GetHashCode();
		}

		public override string ToString()
		{
			return ID != 0 || Name == null ? ID.ToString() : Name;
		}
	}
}
