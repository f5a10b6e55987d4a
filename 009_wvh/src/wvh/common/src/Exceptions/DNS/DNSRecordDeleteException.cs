/*
 * Passes zone and then type to SDPException after the static message and description, so zone
 * always comes first in the base's arguments; an inner exception can be chained.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class DNSRecordDeleteException : SDPException
	{
		public DNSRecordDeleteException(string zone, string type)
			:base(message, description, zone, type){}
		public DNSRecordDeleteException(string zone, string type, Exception innerException)
			:base(innerException, message, description, zone, type){}
		public static readonly string message = SDPException._("MSGID_999");
		public static readonly string description = " ";
	}
}
