/*
 * Carries the server string to SDPException after a message fetched once through SDPException._
 * and an empty description, with an optional inner exception.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class MinonexRemoteConnectionException : SDPException
	{
		public MinonexRemoteConnectionException(string server)
			: base(message, description, server){}
		public MinonexRemoteConnectionException(string server,Exception innerException)
			: base(innerException, message, description, server){}
		public static readonly string message=SDPException._("MSGID_1185");
		public static readonly string description="";
	}
}
