using System;

namespace Minonex.WVH
{
	/// <summary>
	/// DuplicateResellerException indicates that caller tries to create a duplicate reseller account
	/// </summary>
	[Serializable]
	public class DuplicateResellerException : SDPException
	{
		/// <summary>
		/// constructor for DuplicateResellerException
		/// </summary>
		/// <param name="name">Name of reseller</param>
		public DuplicateResellerException ( string name )
			: base ( message, description ,name ){}

		/// <summary>
		/// constructor for DuplicateResellerException
		/// </summary>
		/// <param name="name">Name of reseller</param>
		/// <param name="innerException"></param>
		public DuplicateResellerException ( string name, Exception innerException)
			: base ( innerException, message, description,name ){}

		/// <summary>
		/// Message
		/// </summary>
		public static readonly string message = SDPException._("MSGID_151CEE39");

		/// <summary>
		/// description
		/// </summary>
		public static readonly string description = "";

	};
}
