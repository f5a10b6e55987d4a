using System;

namespace Minonex.WVH
{
	/// <summary>
	/// AddDomainAliasErrorException when unable to add Domain Alias in iMail server
	/// </summary>
	[Serializable]
	public class AddDomainAliasErrorException : SDPException
	{
		/// <summary>
		/// constructor for AddDomainAliasErrorException
		/// </summary>
		public AddDomainAliasErrorException()
			: base(message, description) {}

		/// <summary>
		/// constructor for AddDomainAliasErrorException with inner Exception
		/// </summary>
		/// <param name="innerException">Exception Object</param>
		public AddDomainAliasErrorException(Exception innerException)
			: base(innerException, message, description) {}

		/// <summary>
		/// Reason for Exception
		/// </summary>
		public static readonly string message = SDPException._("MSGID_767");

		/// <summary>
		/// description of Exception
		/// </summary>
		public static readonly string description = "";
	};	//	public class AddDomainAliasErrorException : SDPException
}	//	namespace Minonex.WVH
