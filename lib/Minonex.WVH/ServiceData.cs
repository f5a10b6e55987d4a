/*
 * Holds one row of the Service table as a ConfigData subclass, keyed by a ServiceKey held in
 * ServiceID. The constructors hand their source to the ConfigData base, and the key constants name
 * the ServiceID column of that table.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// A service of the catalogue.
	/// </summary>
	[Serializable]
	public class ServiceData : ConfigData
	{
		public const string PRIMARY_KEY = "ServiceID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.Service";

		public ServiceKey ServiceID;
		/// <summary>
		/// Name and ServiceName, Version and ServiceVersion, and DisplayName and ServiceDisplayName
		/// are separate fields, and nothing here keeps the two of a pair in step.
		/// </summary>
		public string Name;
		public string ServiceName;
		public string ServiceDisplayName;
		public string ServiceVersion;
		public string Version;
		public string DisplayName;
		public bool ServiceStatus;

		public ServiceData()
		{
		}

		public ServiceData(IDictionary dict) : base(dict)
		{
		}

		public ServiceData(IDataReader rdr) : base(rdr)
		{
		}

		public ServiceData(EXMLNode root) : base(root)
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
