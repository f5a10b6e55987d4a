using System;

namespace Minonex.WVH
{
	/// <summary>
	/// Check for Domain
	/// </summary>
	[Serializable]
	public class ValidationDomainInvalidCharsException : SDPException
	{
		/// <summary>
		/// constructor
		/// </summary>
		public ValidationDomainInvalidCharsException()
			:base(message,description)
		{}

		/// <summary>
		/// constructor 
		/// </summary>
		/// <param name="innerException"></param>
		public ValidationDomainInvalidCharsException ( Exception innerException )
			:base(innerException,message,description)
		{}

		/// <summary>
		/// Message
		/// </summary>
		public static readonly string message = SDPException._("MSGID_126629F6");

		/// <summary>
		/// description
		/// </summary>
		public static readonly string description ="";
	}
}
