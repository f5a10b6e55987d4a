/*
 * Forwards msg to SDPException after the static message and empty description; pass the caught
 * exception through the second overload to keep it as the inner exception.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class DNSSOAEditException : SDPException
	{
		public DNSSOAEditException(string msg)
			:base(message, description, msg){}
		public DNSSOAEditException (string msg , Exception innerException)
			:base(innerException, message, description, msg){	}
		public static readonly string message = SDPException._("MSGID_114");
		public static readonly string description = "";
	}
}
