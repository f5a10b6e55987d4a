/*
 * Carries lower and upper as strings, not numbers, forwarded in that order after the static
 * message and description, so callers must convert numeric bounds to strings before constructing
 * it.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class ValidationStringLengthException:SDPException
	{

		public ValidationStringLengthException(string lower, string upper)
			:base(message,description,lower,upper){}
		public ValidationStringLengthException(string lower, string upper,Exception innerException)
			:base(innerException,message,description,lower,upper){}
		public static readonly string message=SDPException._("MSGID_789");
		public static readonly string description="";
	}
}
