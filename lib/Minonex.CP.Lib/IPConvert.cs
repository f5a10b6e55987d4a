using System;

namespace Minonex.CP.Lib
{
	/// <summary>
	/// IPv4 addresses as numbers. The engine stores an address in the database in the
	/// order of IPAddress.Address (the first octet in the lowest byte); in the real
	/// order the first octet is the highest byte, so that consecutive addresses are
	/// consecutive numbers. Each conversion swaps the four bytes.
	/// </summary>
	public class IPConvert
	{
		public static long RealToDBOrder(long address)
		{
			return SwapOctets(address);
		}

		public static long DBToRealOrder(long address)
		{
			return SwapOctets(address);
		}

		private static long SwapOctets(long address)
		{
			return ((address & 0xFF) << 24) | (((address >> 8) & 0xFF) << 16)
				| (((address >> 16) & 0xFF) << 8) | ((address >> 24) & 0xFF);
		}
	}
}
