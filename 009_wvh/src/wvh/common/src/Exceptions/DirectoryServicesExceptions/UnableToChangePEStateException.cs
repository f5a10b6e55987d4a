using System;

namespace Minonex.WVH
{
	/// <summary>
	/// UnableToChangePEStateException thrown when PE state change fails 
	/// </summary>
	[Serializable]
	public class UnableToChangePEStateException : COMErrorException
	{
		/// <summary>
		/// UnableToChangePEStateException constructor
		/// </summary>
		/// <param name="action"></param>
		/// <param name="servername"></param>
		/// <param name="reason"></param>
		public UnableToChangePEStateException ( string action , string servername,string reason)
			: base ( message, description,action,servername,reason){}

		/// <summary>
		/// UnableToChangePEStateException constructor
		/// </summary>
		/// <param name="action"></param>
		/// <param name="servername"></param>
		/// <param name="reason"></param>
		/// <param name="innerException"></param>
		public UnableToChangePEStateException ( string action ,string servername,string reason, Exception innerException)
			: base ( innerException, message, description ,action,servername,reason){}

		/// <summary>
		/// Message
		/// </summary>
		public static readonly string message = SDPException._("MSGID_524");

		/// <summary>
		/// description
		/// </summary>
		public static readonly string description="";
	}
}
