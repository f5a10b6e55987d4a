/*
 * Carries one server string to the base after this class's message and description; the
 * two-argument constructor also records the causing exception.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class LocateNetAdapterException:SDPException
	{
		public LocateNetAdapterException(string server)
		: base(message,description,server){}
		
		public LocateNetAdapterException(string server,Exception innerException)
			:base(innerException,message,description,server)
		{}
		
		public static readonly string message = SDPException._("MSGID_932");
		public static readonly string description = "";
	}
}
