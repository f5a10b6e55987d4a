/*
 * Same shape as the other argument-free exceptions here: the static message and description go to
 * SDPException, with an optional inner exception.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class ValidationIPException:SDPException
	{
		public ValidationIPException()
		:base(message,description)
		{}
		public ValidationIPException(Exception innerException)
		:base(innerException,message,description)
		{}
		public static readonly string message=SDPException._("MSGID_960");
		public static readonly string description="";
	}
}
