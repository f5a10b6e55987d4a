/*
 * Carries a name string to the SDPException base after the static message and description; static
 * fields are set before any constructor runs, so the base call always sees them.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class DNSZoneExistsException:SDPException
	{
		public DNSZoneExistsException(string name)
			:base	(message,description , name){}
		public DNSZoneExistsException(string name, Exception innerException)
			:base(innerException, message, description, name){}
		public static readonly string message = SDPException._("MSGID_583");
		public static readonly string description = "";

	}
}
