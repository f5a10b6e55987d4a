/*
 * Forwards org and then server to SDPException after the static message and empty description; the
 * three-argument constructor also chains the causing exception.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class UrchinProvisionException : SDPException
	{
		public UrchinProvisionException(string org, string server):base(message,description,org,server){}
		public UrchinProvisionException(string org, string server,Exception innerException):base(innerException,message,description,org,server){}
		public static readonly string message=SDPException._("MSGID_561");
		public static readonly string description="";
	}
}
