using System;

namespace Minonex.WVH
{
	/// <summary>
	/// password policy violation
	/// </summary>
	[Serializable]
	public class InvalidPasswordException : COMErrorException
	{
		/// <summary>
		/// constructor 
		/// </summary>
		public InvalidPasswordException()
			: base(message, description) {}

		/// <summary>
		/// constructor 
		/// </summary>
		/// <param name="innerException"></param>
		public InvalidPasswordException(Exception innerException)
			: base(innerException, message, description) {}

		/// <summary>
		/// Message
		/// </summary>
		public static readonly string message = SDPException._("MSGID_1096");

		/// <summary>
		/// description
		/// </summary>
		public static readonly string description = "";

	};
}
