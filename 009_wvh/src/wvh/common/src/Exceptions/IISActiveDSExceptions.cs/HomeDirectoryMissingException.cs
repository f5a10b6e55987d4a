/*
 * Holds a single org string, passed to SDPException after this class's message and empty
 * description; the other overload also chains the inner exception.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class HomeDirectoryMissingException : SDPException
	{
		public HomeDirectoryMissingException(string org) : base(message, description, org){}
		public HomeDirectoryMissingException(string org, Exception innerException) : base(innerException, message, description, org){}
		public static readonly string message = SDPException._("MSGID_861");
		public static readonly string description = "";
	}
}
