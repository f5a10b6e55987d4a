namespace Minonex.Services.mail.Backend
{
	/// <summary>
	/// The mail server's remote face (mailBackendServer, URI "mail"): runs one of the mail
	/// vendor's API scripts with its arguments, giving back what it printed, and tells
	/// whether the vendor's scripts follow the older (3.1x) argument lists.
	/// </summary>
	public interface mailRemotingInterface
	{
		void InvokeMailAPI(string mailapiname, string[] args, out string stdout);
		bool NeedBackwardCompatibility();
	}
}
