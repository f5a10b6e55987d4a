/*
 * Forwards only the class's static message and description to SDPException; use the second
 * constructor to keep the exception that triggered it.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class ValidationInvalidCharsException:SDPException
	{
		public ValidationInvalidCharsException()
		:base(message,description){}
		public ValidationInvalidCharsException(Exception innerException)
		:base(innerException,message,description)
		{}
		public static readonly string message=SDPException._("MSGID_1020");
		public static readonly string description="";
	}
}
