using System;

namespace Minonex.WVH
{
	/// <summary>
	/// Invalid old password , when changing
	/// </summary>
	[Serializable]
	public class InvalidOldPasswordException : COMErrorException
	{
		/// <summary>
		/// constructor
		/// </summary>
		public InvalidOldPasswordException()
			: base(message, description) {}

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="innerException"></param>
		public InvalidOldPasswordException(Exception innerException)
			: base(innerException, message, description) {}

		/// <summary>
		/// Message
		/// </summary>
		public static readonly string message = SDPException._("MSGID_3A3E023D");

		/// <summary>
		/// description
		/// </summary>
		public static readonly string description = "";

	};
}
