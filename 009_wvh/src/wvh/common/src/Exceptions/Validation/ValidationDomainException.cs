/*
 * Takes no payload: the base receives just the static message and description, and the second
 * constructor only adds a chained inner exception.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class ValidationDomainException:SDPException
	{
		public ValidationDomainException()
		:base(message,description)
		{}
		public ValidationDomainException(Exception innerException)
		:base(innerException,message,description){}
		public static readonly string message=SDPException._("MSGID_1157");
		public static readonly string description="";
	}
}
