/*
 * Declares the contract for a remote file-management service. It covers provisioning and teardown
 * by a numeric index, per-session settings keyed by a session id string, and browsing, reading,
 * writing, deleting, creating and renaming files and folders. It also covers user, group and
 * access-entry queries. Most path operations take a session string next to the path, while
 * GetDirectory and GetParent take only a path.
 */
using System.IO;
using Minonex.WVH;

namespace Minonex.Remoting.FileManager
{
	public interface FileManagerRemoteInterface
	{
		void Provision(int IISIndex);
		void Destroy(int IISIndex);

		void SetFMAction(string sessionId, FileManagerAction act);
		void SetFMCurrDir(string sessionId, string dir);
		void SetFMCurrFile(string sessionId, string file);
		void SetHelpUrl(string sessionId, string url);
		void SetHistoryTrail(string sessionId, string url);
		void SetCssFile(string sessionId, string Filename);
		void SetFolderOperation(string sessionId, FolderOperations fo);
		void SetOrgAdmin(string sessionId, string orgadmin);
		void DeleteSID(string CPSessionId);

		string CreateURL(string sessionId, string ADPath, string fstRoot, int W3SVCIndex, int FTPIndex);

		/// <summary>
		/// The two CreateSID overloads differ only in whether the W3SVC index is a single int or an
		/// int array, and both report the outcome as a bool.
		/// </summary>
		bool CreateSID(string sessionId, string ADPath, string fstRoot, int[] W3SVCIndex, int FTPIndex);
		bool CreateSID(string sessionId, string ADPath, string fstRoot, int W3SVCIndex, int FTPIndex);
		
		// Gets the session information corresponding to a session id.
		FMSessionStruct getSession(string id);
		long GetSize(string path, string session);
		int GetMaximumAllowedSize();
		/// <summary>
		/// The result is an int, not a bool.
		/// </summary>
		int IsWithinFileSystem(string path, string session);
		
		DirectoryInfo GetDirectory(string fullName);
		FMDirectoryInfo[] GetDirectories(string fullName, string session);
		FMFileInfo[] GetFiles(string fullName, string session);
		string GetParent(string fullName);
		string GetValidParent(string fullpath, string session);
		
		// Returns 'count' bytes of the given file, starting at 'startpoint'
		byte[] ReadBytesFromFile(string filePath, string sid, long startpoint, int count);

		string ReadTextFromFile(string file, string session);
		/// <summary>
		/// Unlike WriteByteArrayToFile, this also takes an Opration string.
		/// </summary>
		void WriteTextToFile(string file, string content, string session, string Opration );
		void WriteByteArrayToFile(string file, byte[] b, string session);

		void DeleteFileFolder(string filefolder, bool recurse, string session);
		/// <summary>
		/// CreateFolder and RenameFileFolder report their outcome as an int, not a bool.
		/// </summary>
		int  CreateFolder(string folder, string session);
		int  RenameFileFolder(string orig, string renameto, string session);
		
		string[] getADUsers(string session);
		string[] getOrgUsers ( string session);
		string[] getADGroups(string session);
		string getFTPAnonUser(string session);
		string getWebAnonUser(string session);
		
		FMACEStruct getACE(string trusteeUserName,  string trusteeDisplayName, bool local, string fullpath, string session);
		/// <summary>
		/// Takes back an FMACEStruct such as getACE returns, with the same local flag, path and
		/// session parameters.
		/// </summary>
		void setACE(FMACEStruct ace, bool local, string fullpath, string session);

		bool SetMinonexDefaultsOnDomainFS(string ROOT, string admingroup, string orgadmin, int w3cindex, int ftpindex);
	}
}
