using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// A service's settings in a plan.
	/// </summary>
	[Serializable]
	public class ServicePlanConfig : ConfigData
	{
		public ServiceKey ServiceID;
		public string Name;
		public string Version;
		public string DisplayName;
		public string DefaultPoolName;

		/// <summary>A new plan's service: its settings start empty.</summary>
		public ServicePlanConfig()
		{
			config = new EDictionary();
		}

		public ServicePlanConfig(IDictionary dict) : base(dict)
		{
		}

		public ServicePlanConfig(IDataReader rdr) : base(rdr)
		{
		}

		public ServicePlanConfig(EXMLNode root) : base(root)
		{
		}
	}
}
