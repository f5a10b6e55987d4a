/*
 * Holds one row of the ServiceComponent table as a ComponentData subclass: the component's name,
 * version, quota types, the server and site it is placed on, and its capability flags. The
 * constructors hand their source to the ComponentData base. The key constants match
 * ServiceComponentKey's, so that key's WhereClause selects rows of this same table.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;
using Minonex.ResourceManager;

namespace Minonex.WVH
{
	/// <summary>
	/// A component of a service of the catalogue.
	/// </summary>
	[Serializable]
	public class ServiceComponentData : ComponentData
	{
		public const string PRIMARY_KEY = "ServiceComponentID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.ServiceComponent";

		public string Name;
		public string Version;
		public string QuotaGroupID;
		public QuotaTypeData[] QuotaTypes;
		public string ServerName;
		public string SiteName;
		public int ResourceID;
		public bool IsMandatory;
		public bool IsStartable;
		public bool IsConfigurable;
		public bool IsRemotelyManagable;

		public ServiceComponentData()
		{
		}

		public ServiceComponentData(IDictionary dict) : base(dict)
		{
		}

		public ServiceComponentData(IDataReader rdr) : base(rdr)
		{
		}

		public ServiceComponentData(EXMLNode root) : base(root)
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
