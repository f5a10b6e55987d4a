/*
 * Carries org and server strings to the base, in that order, after the class's shared message and
 * description, with an optional chained inner exception.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class AddIUserException : SDPException
	{
		public AddIUserException(string org, string server) : base(message, description, org, server){}
		public AddIUserException(string org, string server, Exception innerException) : base(innerException, message, description, org, server){}
		public static readonly string message = SDPException._("MSGID_1047");
		public static readonly string description = "";
	}
}
