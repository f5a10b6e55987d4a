/*
 * SDPException subtype that holds a zone string and passes it to the base with this class's static
 * message and description; the overload with innerException keeps the underlying cause.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class DNSDeleteZoneException:SDPException
	{
		public DNSDeleteZoneException(string zone)
			:base(message, description, zone){}
		public DNSDeleteZoneException(string zone, Exception innerException)
			:base(innerException, message, description, zone){ }
		public static readonly string message = SDPException._("MSGID_865");
		public static readonly string description = "";
	}
}
