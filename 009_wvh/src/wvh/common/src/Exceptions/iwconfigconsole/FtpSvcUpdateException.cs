/*
 * Forwards server to the base after the static message and empty description; the overload with
 * innerException keeps the original failure attached.
 */
using System;

namespace Minonex.WVH
{
	[Serializable]
	public class FtpSvcUpdateException : SDPException
	{
		public FtpSvcUpdateException(string server)
			: base(message, description, server) { }
		public FtpSvcUpdateException(string server, Exception innerException)
			: base(innerException, message, description, server) { }
		public static readonly string message = SDPException._("MSGID_304");
		public static readonly string description = "";
	}
}
