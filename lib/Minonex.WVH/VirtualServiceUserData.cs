/*
 * A site's service given to one user: the row links the site's VirtualService, the catalogue
 * service and the user, holds the user name with Enabled and Status flags, and names the
 * VirtualServiceUser column and table.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// A site's service given to one of its users.
	/// </summary>
	[Serializable]
	public class VirtualServiceUserData : GenericServiceData
	{
		public const string PRIMARY_KEY = "VirtualServiceUserID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.VirtualServiceUser";

		public VirtualServiceUserKey VirtualServiceUserID;
		/// <summary>
		/// Points at the site-level service row; per-user components point at site-level components
		/// in the same way.
		/// </summary>
		public VirtualServiceKey VirtualServiceID;
		public ServiceKey ServiceID;
		public UserKey UserID;
		public string UserName;
		public bool Enabled;
		public bool Status;

		public VirtualServiceUserData()
		{
		}

		public VirtualServiceUserData(IDictionary dict) : base(dict)
		{
		}

		public VirtualServiceUserData(IDataReader rdr) : base(rdr)
		{
		}

		public VirtualServiceUserData(EXMLNode root) : base(root)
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
