/*
 * Passes only the static message and description to the base, with an optional inner exception; no
 * value from the caller travels with it.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class ValidationUsernameException:SDPException
	{
		public ValidationUsernameException()
		:base(message,description)
		{}
		public ValidationUsernameException(Exception innerException)
		:base(innerException,message,description)
		{}
		public static readonly string message=SDPException._("MSGID_557");
		public static readonly string description="";
	}
}
