using System;

namespace Minonex.WVH
{
	/// <summary>
	/// UserQuotaExceededException provides reasons behind it
	/// </summary>
	[Serializable]
	public class UserQuotaExceededException : SDPException
	{
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="org"></param>
		public UserQuotaExceededException ( string org )
			: base ( message, description, org ){}

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="org"></param>
		/// <param name="innerException"></param>
		public UserQuotaExceededException ( string org, Exception innerException )
      : base ( innerException, message, description, org ){}
		/// <summary>
		/// Message
		/// </summary>
		public static readonly string message = SDPException._("MSGID_739");

		/// <summary>
		/// description
		/// </summary>
		public static readonly string description="";
	}
}
