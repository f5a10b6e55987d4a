/*
 * SDPException subtype whose only payload is msg, handed to the base after the class-wide message
 * and description, with an optional chained inner exception.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class DNSSOAReadException : SDPException
	{
		public DNSSOAReadException(string msg)
			:base(message, description, msg){}
		public DNSSOAReadException (string msg , Exception innerException)
			:base(innerException, message, description, msg){}
		public static readonly string message = SDPException._("MSGID_940");
		public static readonly string description = "";
	}
}
