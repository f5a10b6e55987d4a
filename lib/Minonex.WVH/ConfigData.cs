using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// A row that carries a configuration dictionary.
	/// </summary>
	[Serializable]
	public class ConfigData : Data
	{
		public EDictionary config;

		public ConfigData()
		{
		}

		public ConfigData(IDictionary dict) : base(dict)
		{
		}

		public ConfigData(IDataReader rdr) : base(rdr)
		{
		}

		public ConfigData(EXMLNode root) : base(root)
		{
		}
	}
}
