using System;

namespace Minonex.WVH
{
	/// <summary>
	/// BadImailConfigurationException thrown when configuration of IMail server is invalid
	/// </summary>
	[Serializable]
	public class BadImailConfigurationException : SDPException
	{
		/// <summary>
		/// constructor for BadImailConfigurationException
		/// </summary>
		public BadImailConfigurationException()
			: base(message, description) {}

		/// <summary>
		/// constructor for BadImailConfigurationException with inner Exception
		/// </summary>
		/// <param name="innerException">Exception Object</param>
		public BadImailConfigurationException(Exception innerException)
			: base(innerException, message, description) {}

		/// <summary>
		/// Reason for exception
		/// </summary>
		public static readonly string message = SDPException._("MSGID_303");
		
		/// <summary>
		/// Description of Exception
		/// </summary>
		public static readonly string description = "";

	};	//	public class BadImailConfigurationException : SDPException
}	//	namespace Minonex.WVH
