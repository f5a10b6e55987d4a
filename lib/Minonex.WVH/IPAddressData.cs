/*
 * An IP address row, filled and stored through Data's reflection over its public fields.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// An IP address of a scope.
	/// </summary>
	[Serializable]
	public class IPAddressData : Data
	{
		public const string PRIMARY_KEY = "IPAddressID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.IPAddress";

		/// <summary>
		/// The address as a number; XML text converts to it through Convert.ChangeType.
		/// </summary>
		public long IPAddress;
		public long SubnetMask;
		public OUKey OUID;
		/// <summary>
		/// From text, only "1" or "true" in any case, after trimming, gives true; "yes" gives
		/// false.
		/// </summary>
		public bool Reserved;
		public string Description;

		public IPAddressData()
		{
		}

		public IPAddressData(IDictionary dict) : base(dict)
		{
		}

		public IPAddressData(IDataReader rdr) : base(rdr)
		{
		}

		public IPAddressData(EXMLNode root) : base(root)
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
