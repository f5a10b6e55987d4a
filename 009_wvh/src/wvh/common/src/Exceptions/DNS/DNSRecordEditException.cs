/*
 * Forwards zone and type to the SDPException base with a shared message and an empty description;
 * the three-argument overload also records the exception that caused it.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class DNSRecordEditException : SDPException
	{
		public DNSRecordEditException(string zone, string type)
			:base(message, description, zone, type){}
		public DNSRecordEditException(string zone, string type, Exception innerException)
			:base(innerException, message, description, zone, type){}
		public static readonly string message = SDPException._("MSGID_1010");
		public static readonly string description = "";
	}
}
