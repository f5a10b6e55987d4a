namespace Minonex.Remoting.Urchin
{
	/// <summary>
	/// The Urchin server's remote face (UrchinBackendServer): a site's Urchin profile, log sources
	/// and user, kept in Urchin's configuration on the machine that holds the site's web logs.
	/// </summary>
	public interface UrchinRemotingInterface
	{
		UrchinError AddOrganization(string siteName, string iisLogDir, string homeDir, string user, string password, string contactName, string logType);
		UrchinError DeleteOrganization(string siteName, string user, string homeDir);
		void AddSubDomainLogs(int sdIndex, string siteName, string user, string password, string contactName, string homeDir, string logType);
		void DeleteSubDomainLogs(int sdIndex, string siteName, string homeDir);
		void UpdateLogFileName(int sdIndex, string siteName, string logDir, string logType, bool updateTask);
		void AddUser(string siteName, string user, string password, string contactName);
		void DeleteUser(string siteName, string user);
		void SetPassword(string siteName, string user, string password);
		int GetUrchinPort();
	}
}
