/*
 * Forwards user and then server to SDPException after the static message and empty description;
 * the overload with innerException keeps the underlying cause.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class AddDiskQuotaException : SDPException
	{
		public AddDiskQuotaException(string user, string server)
			: base(message, description, user,server){}
		public AddDiskQuotaException(string user, string server, Exception innerException)
			: base(innerException, message, description, user, server){}
		public static readonly string message = SDPException._("MSGID_427");
		public static readonly string description = "";
	}
}
