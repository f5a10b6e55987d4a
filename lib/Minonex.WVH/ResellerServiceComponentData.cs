using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;
using Minonex.ResourceManager;

namespace Minonex.WVH
{
	/// <summary>
	/// A service component given to a reseller, with its quotas.
	/// </summary>
	[Serializable]
	public class ResellerServiceComponentData : ComponentData
	{
		public const string PRIMARY_KEY = "ResellerServiceComponentID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.ResellerServiceComponent";

		public QuotaData[] Quotas;
		public bool IsMandatory;

		/// <summary>What names the component uniquely: its name and version.</summary>
		public string UID
		{
			get { return ComponentName + " " + ComponentVersion; }
		}

		public ResellerServiceComponentData()
		{
		}

		public ResellerServiceComponentData(IDictionary dict) : base(dict)
		{
		}

		public ResellerServiceComponentData(IDataReader rdr) : base(rdr)
		{
		}

		public ResellerServiceComponentData(EXMLNode root) : base(root)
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
