/*
 * A service's settings for one user, held as config data; the class declares no fields and no key
 * or table overrides, so ConfigData supplies them.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// A service's per-user configuration.
	/// </summary>
	[Serializable]
	public class ServiceUserData : ConfigData
	{

		public ServiceUserData()
		{
		}

		public ServiceUserData(IDictionary dict) : base(dict)
		{
		}

		public ServiceUserData(IDataReader rdr) : base(rdr)
		{
		}

		public ServiceUserData(EXMLNode root) : base(root)
		{
		}
	}
}
