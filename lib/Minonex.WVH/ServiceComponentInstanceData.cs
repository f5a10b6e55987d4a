/*
 * Holds one row of the ServiceComponentInstance table, a component placed on a server, as a
 * ConfigData subclass whose constructors pass their source to the ConfigData base. It links to its
 * catalogue component through ServiceComponentID, a ServiceComponentKey that may carry a number or
 * the four name parts. Its quotas are carried as QuotaExtData entries, and ResourceDetails gathers
 * these instances per resource.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;
using Minonex.ResourceManager;

namespace Minonex.WVH
{
	/// <summary>
	/// A service component running on a server.
	/// </summary>
	[Serializable]
	public class ServiceComponentInstanceData : ConfigData
	{
		public const string PRIMARY_KEY = "ServiceComponentInstanceID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.ServiceComponentInstance";

		public ServiceComponentInstanceKey ServiceComponentInstanceID;
		public ServiceComponentKey ServiceComponentID;
		public string DisplayName;
		public string DisplayVersion;
		public string ServerName;
		public string SiteName;
		public bool IsStartable;
		public bool Status;
		public QuotaExtData[] Quotas;
		public string Name;
		public string Version;
		public bool IsConfigurable;

		public ServiceComponentInstanceData()
		{
		}

		public ServiceComponentInstanceData(IDictionary dict) : base(dict)
		{
		}

		public ServiceComponentInstanceData(IDataReader rdr) : base(rdr)
		{
		}

		public ServiceComponentInstanceData(EXMLNode root) : base(root)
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
