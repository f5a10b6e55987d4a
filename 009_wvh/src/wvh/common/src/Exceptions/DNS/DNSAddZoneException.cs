/*
 * SDPException subtype that forwards a zone string to the base after this class's static message
 * and description; the second constructor also chains an inner exception.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class  DNSAddZoneException: SDPException
	{
		public DNSAddZoneException(string zone)
			:base(message, description, zone){}
		public DNSAddZoneException(string zone, Exception innerException)
			:base(innerException, message, description, zone){	}
		public static readonly string message = SDPException._("MSGID_586");
		public static readonly string description = "";
	}
}
