/*
 * Takes an int q, boxed into the base's params object[] after the static message and description;
 * the second overload also chains an inner exception.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class DNSZoneQuotaReachedException : SDPException
	{
		public DNSZoneQuotaReachedException(int q)
			:base(message, description,q){}
		public DNSZoneQuotaReachedException(int q,Exception innerException)
			:base(innerException, message, description,q){}
		public static readonly string message = SDPException._("MSGID_502");
		public static readonly string description = "";
	}
}
