using System;
using System.Web.Services.Protocols;

namespace Minonex.CP.PECalls
{
	/// <summary>
	/// The SOAP header that carries the caller's login to the engine's SOAP facade.
	/// </summary>
	public class AuthInfoHeader : SoapHeader
	{
		public string username;
		public string password;
		public string childName;
	}
}
