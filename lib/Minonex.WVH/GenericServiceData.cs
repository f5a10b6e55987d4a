using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// A row that names the service it is about: the service given to a site, or to one of its users.
	/// </summary>
	[Serializable]
	public class GenericServiceData : ConfigData
	{
		public string ServiceName;
		public string ServiceVersion;
		public string ServiceDisplayName;

		public GenericServiceData()
		{
		}

		public GenericServiceData(IDictionary dict) : base(dict)
		{
		}

		public GenericServiceData(IDataReader rdr) : base(rdr)
		{
		}

		public GenericServiceData(EXMLNode root) : base(root)
		{
		}
	}
}
