/*
 * Argument-free SDPException subtype: both constructors give the base only the class-wide message
 * and description, and one also chains an inner exception.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class ValidationGUIDException:SDPException
	{
		public ValidationGUIDException()
		:base(message,description){}
		public ValidationGUIDException(Exception innerException)
		: base(innerException,message,description)
		{}
		public static readonly string message=SDPException._("MSGID_660");
		public static readonly string description="";
	}
}
