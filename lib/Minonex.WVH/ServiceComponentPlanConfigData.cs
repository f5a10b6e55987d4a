/*
 * A ComponentData subclass that adds only Name and Version. It overrides neither getPrimaryKey nor
 * getTableName, so both come from ComponentData, and its constructors pass their source to that
 * base.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// A service component's settings in a plan.
	/// </summary>
	[Serializable]
	public class ServiceComponentPlanConfigData : ComponentData
	{
		public string Name;
		public string Version;

		public ServiceComponentPlanConfigData()
		{
		}

		public ServiceComponentPlanConfigData(IDictionary dict) : base(dict)
		{
		}

		public ServiceComponentPlanConfigData(IDataReader rdr) : base(rdr)
		{
		}

		public ServiceComponentPlanConfigData(EXMLNode root) : base(root)
		{
		}
	}
}
