/*
 * A user's row: its key, organization, two password fields, contact and address fields, and role
 * and state flags; getPrimaryKey and getTableName return the same names as UserKey.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// A user or administrator of an organization.
	/// </summary>
	[Serializable]
	public class UserData : Data
	{
		public const string PRIMARY_KEY = "UserID";
		/// <summary>
		/// User is in brackets because it is a reserved word in SQL Server, so the table name would
		/// not parse without them.
		/// </summary>
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.[User]";

		public UserKey UserID;
		public OUKey OUID;
		public string OUName;
		public string UserName;
		public string Password;
		public string EPassword;
		public string FullName;
		public string FirstName;
		public string MiddleName;
		public string LastName;
		public string Email;
		public string Phone;
		public string Company;
		public string Department;
		public string Office;
		public string Street;
		public string City;
		public string State;
		public string Zip;
		public string POBox;
		public string Country;
		public string Description;
		public string UserDetails;
		public string sAMAccountName;
		/// <summary>
		/// Role takes the UserRole constants: 0 for a site's user, 1 for its administrator, 2 for a
		/// reseller's administrator.
		/// </summary>
		public int Role;
		public bool Enabled;
		public bool IsAdmin;
		public bool IsPersistent;

		public UserData()
		{
		}

		public UserData(IDictionary dict) : base(dict)
		{
		}

		public UserData(IDataReader rdr) : base(rdr)
		{
		}

		public UserData(EXMLNode root) : base(root)
		{
		}

		public override string getPrimaryKey()
		{
			return PRIMARY_KEY;
		}

		public override string getTableName()
		{
			return TABLE_NAME;
		}
	}
}
