/*
 * Passes server to the base after this class's message and description; use the two-argument form
 * to keep the exception that caused the failure.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class SvcStartException : SDPException
	{
		public SvcStartException(string server)
			: base(message, description, server) {}
		public SvcStartException(string server, Exception innerException)
			: base(innerException, message, description, server) { }
		public static readonly string message = SDPException._("MSGID_553");
		public static readonly string description = "";
	}
}
