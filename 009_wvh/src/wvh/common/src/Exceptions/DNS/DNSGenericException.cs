/*
 * Forwards a free-form msg to SDPException together with a class-wide message from SDPException._
 * and an empty description, optionally chaining an inner exception.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class DNSGenericException : SDPException
	{
		public DNSGenericException(string msg)
			:base(message, description, msg){}
		public DNSGenericException (string msg , Exception innerException)
			:base(innerException, message, description, msg){	}
		public static readonly string message = SDPException._("MSGID_651");
		public static readonly string description = "";
	}
}
