/*
 * A catalogue service given to a site: the row adds to GenericServiceData its own key, the
 * catalogue ServiceID and the site's OUID, the site's names and suspended flag, two status flags
 * and a pool id; the overrides give the VirtualService column and table.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// A service given to a site.
	/// </summary>
	[Serializable]
	public class VirtualServiceData : GenericServiceData
	{
		public const string PRIMARY_KEY = "VirtualServiceID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.VirtualService";

		public VirtualServiceKey VirtualServiceID;
		public ServiceKey ServiceID;
		public OUKey OUID;
		public string SiteName;
		public string SiteShortName;
		public bool SiteSuspended;
		public bool EnableServices;
		public bool CurrentStatus;
		public int PoolID;

		public VirtualServiceData()
		{
		}

		public VirtualServiceData(IDictionary dict) : base(dict)
		{
		}

		public VirtualServiceData(IDataReader rdr) : base(rdr)
		{
		}

		public VirtualServiceData(EXMLNode root) : base(root)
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
