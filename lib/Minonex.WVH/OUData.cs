/*
 * Holds one row of the OU table, the record for every organization level, as a Data subclass whose
 * constructors hand a dictionary, data reader or EXMLNode to the Data base. The row's own id and
 * ParentOUID are both OUKey values. getPrimaryKey and getTableName report the same column and
 * table as OUKey, so a row's key and the row itself point at one place.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// An organization: the ISP, a reseller or a site.
	/// </summary>
	[Serializable]
	public class OUData : Data
	{
		public const string PRIMARY_KEY = "OUID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.OU";

		public OUKey OUID;
		public OUKey ParentOUID;
		public int RoleID;
		public string Name;
		public string ShortName;
		public string DisplayName;
		public string AdminUserName;
		public string ContactName;
		public string ContactEmail;
		public string ContactPhone;
		public bool EnableServices;
		public bool AdministrativeAccess;
		public bool IsSuspended;
		public string CustomField1;
		public string CustomField2;

		/// <summary>
		/// Returns the very OUKey object held in OUID, not a copy, so a change made to its ID or
		/// Name through PKID also shows in OUID.
		/// </summary>
		public OUKey PKID
		{
			get { return OUID; }
		}

		public OUData()
		{
		}

		public OUData(IDictionary dict) : base(dict)
		{
		}

		public OUData(IDataReader rdr) : base(rdr)
		{
		}

		public OUData(EXMLNode root) : base(root)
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
