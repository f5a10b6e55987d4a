/*
 * Holds one row of the Scope table as a Data subclass. The addresses are stored as text, and
 * StartIP, EndIP and SubnetMask parse them through AddressNumber on every read. The count
 * properties only return the stored TotalIPs, Reserved and Assigned fields.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// A range of IP addresses.
	/// </summary>
	[Serializable]
	public class ScopeData : Data
	{
		public const string PRIMARY_KEY = "ScopeID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.Scope";

		public int ID;
		public string Name;
		public string StartIPAddress;
		public string EndIPAddress;
		public string SubnetMaskIPAddress;
		public int TotalIPs;
		public int Assigned;
		public int Reserved;
		public string Description;

		/// <summary>The first address as IPAddress.Address holds it (the pages show it with new IPAddress(long)).</summary>
		public long StartIP
		{
			get { return AddressNumber(StartIPAddress); }
		}

		public long EndIP
		{
			get { return AddressNumber(EndIPAddress); }
		}

		public long SubnetMask
		{
			get { return AddressNumber(SubnetMaskIPAddress); }
		}

		/// <summary>The addresses added to the scope.</summary>
		public int TotalIPAddresses
		{
			get { return TotalIPs; }
		}

		public int ReservedIPAddresses
		{
			get { return Reserved; }
		}

		/// <summary>The addresses assigned to organizations.</summary>
		public int IPAddressesUsed
		{
			get { return Assigned; }
		}

		private static long AddressNumber(string address)
		{
			// A null or empty address reads as 0. Any other text goes to IPAddress.Parse, which
			// throws FormatException when the text is no address.
			if (address == null || address == "")
				return 0;
			return System.Net.IPAddress.Parse(address).Address;
		}

		public ScopeData()
		{
		}

		public ScopeData(IDictionary dict) : base(dict)
		{
		}

		public ScopeData(IDataReader rdr) : base(rdr)
		{
		}

		public ScopeData(EXMLNode root) : base(root)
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
