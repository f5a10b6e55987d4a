/*
 * A catalogue component given to a site's service: the row links the component to its
 * VirtualService, its organization and the catalogue service, holds names, versions and server and
 * site names, and keeps status and capability flags; the overrides give the
 * VirtualServiceComponent column and table.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// A service component given to a site.
	/// </summary>
	[Serializable]
	public class VirtualServiceComponentData : ComponentData
	{
		public const string PRIMARY_KEY = "VirtualServiceComponentID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.VirtualServiceComponent";

		/// <summary>
		/// This key and the next two tie the row to the site's service (VirtualServiceData), to the
		/// organization and to the catalogue service (the Service table).
		/// </summary>
		public VirtualServiceComponentKey VirtualServiceComponentID;
		public VirtualServiceKey VirtualServiceID;
		public OUKey OUID;
		public string ADPath;
		public ServiceKey ServiceID;
		public string Name;
		public string Version;
		public string DisplayVersion;
		public string ServerName;
		public string SiteName;
		public int ResourceID;
		public bool Status;
		public bool ServiceStatus;
		public bool CurrentStatus;
		public bool CurrentServiceStatus;
		public bool IsStartable;
		public bool IsConfigurable;
		public bool IsMandatory;
		public bool IsRemotelyManagable;

		public VirtualServiceComponentData()
		{
		}

		public VirtualServiceComponentData(IDictionary dict) : base(dict)
		{
		}

		public VirtualServiceComponentData(IDataReader rdr) : base(rdr)
		{
		}

		public VirtualServiceComponentData(EXMLNode root) : base(root)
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
