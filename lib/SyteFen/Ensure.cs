using System;

namespace SyteFen
{
	/// <summary>
	/// The rights a caller makes sure an account has on a path, as FSPermissions' AccessMask
	/// bits (Read, Execute, FullControl).
	/// </summary>
	public class Ensure
	{
		[Flags]
		public enum Access : uint
		{
			READ		= 0x00000001,
			EXECUTE		= 0x00000004,
			FULL		= 0x00000010,
		}
	}
}
