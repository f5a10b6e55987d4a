/*
 * A site's service component given to one user: the row links a site component, the catalogue
 * service and the user, holds the user, component, server, site and service names, and carries
 * Status and Enabled flags.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// A site's service component given to one of its users.
	/// </summary>
	[Serializable]
	public class VirtualServiceComponentUserData : ComponentData
	{
		public const string PRIMARY_KEY = "VirtualServiceComponentUserID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.VirtualServiceComponentUser";

		public VirtualServiceComponentUserKey VirtualServiceComponentUserID;
		/// <summary>
		/// Points at the site-level component row, the level above this per-user row.
		/// </summary>
		public VirtualServiceComponentKey VirtualServiceComponentID;
		public ServiceKey ServiceID;
		public UserKey UserID;
		public string UserName;
		public string Name;
		public string Version;
		public string ServerName;
		public string SiteName;
		public string ServiceDisplayName;
		public bool Status;
		public bool Enabled;

		public VirtualServiceComponentUserData()
		{
		}

		public VirtualServiceComponentUserData(IDictionary dict) : base(dict)
		{
		}

		public VirtualServiceComponentUserData(IDataReader rdr) : base(rdr)
		{
		}

		public VirtualServiceComponentUserData(EXMLNode root) : base(root)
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
