/*
 * SDPException subtype that takes org and server and forwards them after the static message and
 * description; the second constructor adds the causing exception as the inner exception.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class DeleteIuserException : SDPException
	{
		public DeleteIuserException(string org, string server):base(message,description,org,server){}
		public DeleteIuserException(string org, string server, Exception innerException):base(innerException,message, description,org, server){}
		public static readonly string message=SDPException._("MSGID_804");
		public static readonly string description="";
	}
}
