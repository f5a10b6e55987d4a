using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.mail
{
	/// <summary>
	/// Calls the mail back end of the user worked on (its [SvcMethod]s by name): the
	/// user's mailbox, aliases, forwards and auto-responder. Config is the user's mail config.
	/// </summary>
	public class mailVSCUBackend : VirtualServiceComponentUserBackendWrapper
	{
		public mailVSCUConfig Config = null;

		public mailVSCUBackend()
		{
		}

		public string GetMailUser()
		{
			return (string) Invoke("GetMailUser");
		}

		public string GetMailUserUrl()
		{
			return (string) Invoke("GetMailUserUrl");
		}

		public UserAlias[] GetUserAliasList()
		{
			return (UserAlias[]) Invoke("GetUserAliasList");
		}

		public void AddUserAlias(string UserAlias)
		{
			Invoke("AddUserAlias", UserAlias);
		}

		public void DeleteUserAlias(string UserAlias)
		{
			Invoke("DeleteUserAlias", UserAlias);
		}

		public ForwardAddress[] GetForwardList()
		{
			return (ForwardAddress[]) Invoke("GetForwardList");
		}

		public void AddForward(string Forward)
		{
			Invoke("AddForward", Forward);
		}

		public void DeleteForward(string Forward)
		{
			Invoke("DeleteForward", Forward);
		}

		public AutoResponder GetAutoResponder()
		{
			return (AutoResponder) Invoke("GetAutoResponder");
		}

		public void SetAutoResponder(AutoResponder autoResponder)
		{
			Invoke("SetAutoResponder", autoResponder);
		}
	}
}
