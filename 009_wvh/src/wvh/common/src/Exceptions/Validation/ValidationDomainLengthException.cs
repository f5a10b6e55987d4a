/*
 * Passes the int length, boxed into the base's params object[], after the shared message and
 * description; the overload with innerException also records the cause.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class ValidationDomainLengthException:SDPException
	{
		public ValidationDomainLengthException(int length)
		:base(message,description,length)
		{}
		public ValidationDomainLengthException(int length,Exception innerException)
		:base(innerException,message,description,length){}
		public static readonly string message=SDPException._("MSGID_1050");
		public static readonly string description="";
	}
}
