using System;

namespace Minonex.WVH
{
	/// <summary>
	/// An IP range whose end lies before its start, or outside its scope.
	/// </summary>
	[Serializable]
	public class InvalidRangeException : SDPException
	{
		public InvalidRangeException() : base("The IP address range is invalid", "")
		{
		}
	}
}
