using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// A service component's part of a bundle: which component, and its configuration.
	/// </summary>
	[Serializable]
	public class ComponentData : ConfigData
	{
		public string ComponentName;
		public string ComponentVersion;
		public string DisplayName;
		public ServiceComponentID ComponentID;
		public ServiceComponentKey ServiceComponentID;

		public ComponentData()
		{
		}

		public ComponentData(IDictionary dict) : base(dict)
		{
		}

		public ComponentData(IDataReader rdr) : base(rdr)
		{
		}

		public ComponentData(EXMLNode root) : base(root)
		{
		}
	}
}
