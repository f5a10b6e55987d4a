using System;

namespace Minonex.PEConnection
{
	/// <summary>
	/// The engine service (Minonex.ProvEngine.WWP.MinonexProvEngineService) as its
	/// clients reach it: every call names the login, the child organization or user
	/// it works on (null for the login itself), an action id, the method and its
	/// arguments.
	/// </summary>
	public interface IProvEngineService
	{
		object Invoke_2(string user, string password, string childName, Guid actionId, string method, object[] args);
	}
}
