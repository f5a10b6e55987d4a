/*
 * Forwards server and then where to the base after the static message and description, which fixes
 * their order in the base's arguments; an inner exception is optional.
 */
using System;
namespace Minonex.WVH
{
	[Serializable]
	public class MapNetDriveException:SDPException
	{
		public MapNetDriveException(string server, string where)
		:base(message,description,server,where){}
		public MapNetDriveException(string server, string where, Exception innerException)
		:base(innerException,message,description,server,where){}
		public static readonly string message=SDPException._("MSGID_619");
		public static readonly string description="";
	}
}
