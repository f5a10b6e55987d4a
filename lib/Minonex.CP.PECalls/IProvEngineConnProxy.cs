using System;

namespace Minonex.CP.PECalls
{
	/// <summary>
	/// The by-name side of an engine connection, as the SOAP facade uses it:
	/// set the caller's login, then invoke engine methods by name.
	/// </summary>
	public interface IProvEngineConnProxy
	{
		void SetLoginInfo(string user, string password, string childName, bool clearPassword);

		object InvokeMethod(string method, params object[] args);
	}
}
