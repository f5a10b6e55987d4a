using System;

namespace Minonex.WVH
{
	/// <summary>
	/// DeleteDomainAliasErrorException thrown when unable to Delete DomainAlias
	/// </summary>
	[Serializable]
	public class DeleteDomainAliasErrorException : SDPException
	{
		/// <summary>
		/// constructor for DeleteDomainAliasErrorException
		/// </summary>
		public DeleteDomainAliasErrorException()
			: base(message, description) {}

		/// <summary>
		/// constructor for DeleteDomainAliasErrorException with inner exception
		/// </summary>
		/// <param name="innerException"></param>
		public DeleteDomainAliasErrorException(Exception innerException)
			: base(innerException, message, description) {}

		/// <summary>
		/// Reason for Exception
		/// </summary>
		public static readonly string message = SDPException._("MSGID_714");

		/// <summary>
		/// description of Exception
		/// </summary>
		public static readonly string description = "";

	};	//	public class DeleteDomainAliasErrorException : SDPException
}	//	namespace Minonex.WVH
