using System;

namespace Minonex.WVH
{
	/// <summary>
	/// DomainAliasExistsException indicates that domain alias already exist in iMail server
	/// </summary>
	[Serializable]
	public class DomainAliasExistsException : SDPException
	{
		/// <summary>
		/// constructor for DomainAliasExistsException
		/// </summary>
		public DomainAliasExistsException()
			: base(message, description) {}

		/// <summary>
		/// constructor for DomainAliasExistsException with inner exception
		/// </summary>
		/// <param name="innerException">Exception Object</param>
		public DomainAliasExistsException(Exception innerException)
			: base(innerException, message, description) {}

		/// <summary>
		/// Reason for Exception
		/// </summary>
		public static readonly string message = SDPException._("MSGID_898");

		/// <summary>
		/// description of Exception
		/// </summary>
		public static readonly string description = "";

	};	//	public class DomainAliasExistsException : SDPException
}	//	namespace Minonex.WVH
