using System;

namespace Minonex.WVH
{
	/// <summary>
	/// OUDisabledException indicates that OU of org is disabled
	/// </summary>
	[Serializable]
	public class OUDisabledException : COMErrorException
	{
		/// <summary>
		/// constructor 
		/// </summary>
		/// <param name="type">RS / PO </param>
		/// <param name="name">name of organization</param>
		public OUDisabledException(string type, string name)
			: base(message, description,type ,name ){}

		/// <summary>
		/// constructor 
		/// </summary>
		/// <param name="type">RS or PO</param>
		/// <param name="name">name of organization</param>
		/// <param name="innerException"></param>
		public OUDisabledException ( string type ,string name,Exception innerException)
			: base ( innerException, message, description ,type,name ){}

		/// <summary>
		/// Message
		/// </summary>
		public static readonly string message = SDPException._("MSGID_486");

		/// <summary>
		/// description
		/// </summary>
		public static readonly string description="";
	}
}
