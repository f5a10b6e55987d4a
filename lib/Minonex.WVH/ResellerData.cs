/*
 * Extends OUData with EnableSubResellers only. getPrimaryKey and getTableName are inherited, so a
 * reseller still reports the OU table and the OUID key.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// A reseller's organization.
	/// </summary>
	[Serializable]
	public class ResellerData : OUData
	{
		public bool EnableSubResellers;

		public ResellerData()
		{
		}

		public ResellerData(IDictionary dict) : base(dict)
		{
		}

		public ResellerData(IDataReader rdr) : base(rdr)
		{
		}

		public ResellerData(EXMLNode root) : base(root)
		{
		}
	}
}
