using System;

namespace Minonex.WVH
{

	/// <summary>
	/// DuplicateOrgException thrown when customer tries to create duplicate object
	/// </summary>
	[Serializable]
	public class DuplicateOrgException : SDPException
	{
		/// <summary>
		/// constructor for DuplicateOrgException
		/// </summary>
		/// <param name="name">Name of object</param>
		public DuplicateOrgException ( string name )
			: base ( message, description ,name ){}

		/// <summary>
		/// constructor for DuplicateOrgException
		/// </summary>
		/// <param name="name">Name of object</param>
		/// <param name="innerException"></param>
		public DuplicateOrgException ( string name, Exception innerException)
			: base ( innerException, message, description ,name ){}

		/// <summary>
		/// Message
		/// </summary>
		public static readonly string message = SDPException._("MSGID_CAD3189");

		/// <summary>
		/// description
		/// </summary>
		public static readonly string description="";

	};
}
