/*
 * Passes org and then server to SDPException after the static message and empty description,
 * optionally chaining the inner exception that caused it.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class WebHostingFailedException : SDPException
	{
		public WebHostingFailedException(string org, string server)
			: base(message, description, org, server){}
		public WebHostingFailedException(string org, string server, Exception innerException)
			: base(innerException, message, description, org, server){}
		public static readonly string message = SDPException._("MSGID_953");
		public static readonly string description = "";
	}
}
