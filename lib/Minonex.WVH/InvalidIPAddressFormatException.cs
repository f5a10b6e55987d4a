using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A text that is no IP address.
	/// </summary>
	[Serializable]
	public class InvalidIPAddressFormatException : SDPException
	{
		public InvalidIPAddressFormatException(string message) : base("{0}", "", message)
		{
		}
	}
}
