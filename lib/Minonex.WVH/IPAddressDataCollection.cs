using System;

namespace Minonex.WVH
{
	/// <summary>
	/// One page of a scope's IP addresses, and how many there are in all.
	/// </summary>
	[Serializable]
	public class IPAddressDataCollection
	{
		public IPAddressData[] items;
		public int totalCount;
	}
}
