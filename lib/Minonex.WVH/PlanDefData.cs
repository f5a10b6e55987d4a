/*
 * Holds one row of the PlanDef table as a Data subclass. Its constructors pass their source to the
 * Data base, and getPrimaryKey and getTableName report the same constants as PlanDefKey.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// A plan: a named set of services and their settings.
	/// </summary>
	[Serializable]
	public class PlanDefData : Data
	{
		public const string PRIMARY_KEY = "PlanDefID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.PlanDef";

		public PlanDefKey PlanDefID;
		/// <summary>
		/// The plan's organization is held as an OUKey, so it may carry either an OU number or a
		/// name.
		/// </summary>
		public OUKey OUID;
		public string Name;
		public string Description;
		public bool Enabled;

		public PlanDefData()
		{
		}

		public PlanDefData(IDictionary dict) : base(dict)
		{
		}

		public PlanDefData(IDataReader rdr) : base(rdr)
		{
		}

		public PlanDefData(EXMLNode root) : base(root)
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
