/*
 * SDPException subtype whose sole payload is server, forwarded after the class-wide message and
 * description; the second overload chains an inner exception.
 */
using System;

namespace Minonex.WVH
{
	[Serializable]
	public class FtpSvcRefreshException : SDPException
	{
		public FtpSvcRefreshException(string server)
			: base(message, description, server) { }
		public FtpSvcRefreshException(string server, Exception innerException)
			: base(innerException,message, description, server) { }
		public static readonly string message=SDPException._("MSGID_1001");
		public static readonly string description = "";
	}
}
