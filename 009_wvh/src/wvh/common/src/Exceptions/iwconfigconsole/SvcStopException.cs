/*
 * SDPException subtype that takes a server string and forwards it after the shared static message
 * and description; the second constructor adds the inner exception.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class SvcStopException : SDPException
	{
		public SvcStopException(string server)
			: base(message, description, server){}
		public SvcStopException(string server, Exception innerException)
			: base(innerException, message, description, server){}
		public static readonly string message=SDPException._("MSGID_383");
		public static readonly string description="";
	}
}
