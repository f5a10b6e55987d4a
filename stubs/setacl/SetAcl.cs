// Stand-in for setacl.exe, the command-line permissions tool that the File Manager's service runs from
// %windir%\System32 (040 FileManagerService.SetMinonexDefaultsOnDomainFS) to let a site's anonymous web and FTP
// visitors read its folders: setacl "<folder>" "<account>" -grant <rights> <inheritance> [-r]. Only what the tree
// runs: -grant adds the account's allowed entry (rights letters: R read, W write, X execute, F full, C change) to
// the folder's list, replacing that account's own entries and keeping the others; the inheritance is CO (the entry
// passes down to folders and files) or CN (it stays on the folder); -r does the same to every folder and file
// below. The lists go through the Win32Security stand-in (acls.xml in the stand-ins' store).
using System;
using System.IO;
using Microsoft.Win32.Security;

namespace Minonex.Stubs
{
	/// <summary>setacl's grant on a folder (and what it holds).</summary>
	public class SetAcl
	{
		public static int Main(string[] args)
		{
			return AclCommand.Run("setacl", delegate
			{
				if (args.Length < 5 || args[2].ToLower() != "-grant")
					throw new ArgumentException("Usage: setacl <path> <account> -grant <rights> CO|CN [-r]");
				string inheritance = args[4].ToUpper();
				if (inheritance != "CO" && inheritance != "CN")
					throw new ArgumentException("Invalid inheritance: " + args[4]);
				bool recurse = args.Length > 5 && args[5].ToLower() == "-r";
				Grant(AclCommand.Local(args[0]), new Sid[] { new Sid(args[1]) },
					new FileAccessType[] { AclCommand.Rights(args[3]) }, inheritance == "CO", recurse);
			});
		}

		static void Grant(string path, Sid[] sid, FileAccessType[] rights, bool inherit, bool recurse)
		{
			bool folder = Directory.Exists(path);
			AclCommand.Apply(path, false, sid, rights, folder && inherit ? AceFlags.OBJECT_INHERIT_ACE | AceFlags.CONTAINER_INHERIT_ACE : (AceFlags) 0);
			if (!recurse || !folder)
				return;
			foreach (string entry in Directory.GetFileSystemEntries(path))
				Grant(entry, sid, rights, inherit, true);
		}
	}
}
