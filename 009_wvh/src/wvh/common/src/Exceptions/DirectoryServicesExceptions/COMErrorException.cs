/*
 * Abstract SDPException subtype with no message of its own: derived classes supply message,
 * description and args, which both constructors forward unchanged, and one of them also chains an
 * inner exception.
 */
using System;
using Minonex.WVH;
namespace	Minonex.WVH
{
	public abstract class COMErrorException : SDPException
	{
		public COMErrorException(string message, string  description,params object[] args)
			:base(message,description,args){}
		public COMErrorException(Exception innerException,string message, string  description,params object[] args)
			:base(innerException,message,description,args){}
	};
}
