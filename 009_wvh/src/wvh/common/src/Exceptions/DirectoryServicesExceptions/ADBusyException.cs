using System;

namespace Minonex.WVH
{
	/// <summary>
	/// Active Directory replication fails because of heavy load
	/// </summary>
	[Serializable]
	public class ADBusyException : COMErrorException
	{
		/// <summary>
		/// constructor 
		/// </summary>
		public ADBusyException()
			: base(message, description) {}

		/// <summary>
		/// constructor 
		/// </summary>
		/// <param name="innerException"></param>
		public ADBusyException(Exception innerException)
			: base(innerException, message, description) {}

		/// <summary>
		/// Message
		/// </summary>
		public static readonly string message = SDPException._("MSGID_926");

		/// <summary>
		/// description
		/// </summary>
		public static readonly string description = "";

	}
}
