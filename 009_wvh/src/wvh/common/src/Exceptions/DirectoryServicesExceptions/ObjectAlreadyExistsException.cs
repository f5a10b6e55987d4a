using System;

namespace Minonex.WVH
{
	/// <summary>
	/// thrown when caller object requested for already exists
	/// </summary>
	[Serializable]
	public class ObjectAlreadyExistsException : COMErrorException
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ObjectAlreadyExistsException()
			: base(message, description) {}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="innerException"></param>
		public ObjectAlreadyExistsException(Exception innerException)
			: base(innerException, message, description) {}

		/// <summary>
		/// Message
		/// </summary>
		public static readonly string message = SDPException._("MSGID_938");

		/// <summary>
		/// description
		/// </summary>
		public static readonly string description = "";

	}
}
