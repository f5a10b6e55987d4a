/*
 * Takes no extra arguments, so the base receives only the static message and description; the
 * other constructor just chains an inner exception.
 */
using System;

namespace Minonex.WVH
{
	[Serializable]
	public class DNSRecordListException : SDPException
	{
		public DNSRecordListException()
			: base(message, description){}
		public DNSRecordListException(Exception innerException)
			:base(innerException, message, description){}
		public static readonly string message = SDPException._("MSGID_689");
		public static readonly string description = "";
	}
}
