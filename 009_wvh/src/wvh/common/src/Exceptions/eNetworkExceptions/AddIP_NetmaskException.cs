/*
 * Forwards IP and then server to SDPException after the static message and empty description; the
 * three-argument overload also chains the underlying exception.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class AddIP_NetmaskException : SDPException
	{
		public AddIP_NetmaskException(string IP, string server)
			: base(message, description, IP, server) { }
		public AddIP_NetmaskException(string IP, string server, Exception innerException)
			: base(innerException, message, description, IP, server) { }
		public static readonly string message = SDPException._("MSGID_474");
		public static readonly string description = "";
	}
}
