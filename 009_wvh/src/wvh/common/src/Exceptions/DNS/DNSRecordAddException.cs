/*
 * Carries a zone and a type string, forwarded in that order after the static message and
 * description; the second constructor passes the inner exception as the base's first argument.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class DNSRecordAddException : SDPException
	{
		public DNSRecordAddException(string zone, string type)
			:base(message, description, zone, type) { }
		public DNSRecordAddException(string zone, string type, Exception innerException)
			:base(innerException,message, description, zone, type){ }
		public static readonly string message = SDPException._("MSGID_323");
		public static readonly string description = "";
	}
}
