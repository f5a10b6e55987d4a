/*
 * Same shape as the other SDPException subtypes here: msg goes to the base as the only argument
 * after the static message and description, with an optional inner exception.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class DNSInternalException : SDPException
	{
		public DNSInternalException (string msg)
			:base(message, description, msg){}
		public DNSInternalException (string msg , Exception innerException)
			:base(innerException, message, description, msg)
		{}
		public static readonly string message = SDPException._("MSGID_916");
		public static readonly string description = "";
	}
}
