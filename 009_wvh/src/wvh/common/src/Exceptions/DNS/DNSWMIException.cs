/*
 * Wraps msg and, optionally, an inner exception in an SDPException whose message is set once per
 * class by calling SDPException._.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class DNSWMIException : SDPException
	{
		public DNSWMIException(string msg)
			:base(message, description, msg){}
		public DNSWMIException (string msg , Exception innerException)
			:base(innerException, message, description, msg){}
		public static readonly string message = SDPException._("MSGID_457");
		public static readonly string description = "";
	}
}
