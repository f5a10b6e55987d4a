// Stand-in for xcacls.exe, the Windows Resource Kit's extended CACLS, which the File Manager's service runs from
// %windir%\System32 (040 FileManagerService.SetMinonexDefaultsOnDomainFS) as
// xcacls "<folder>" /T /P administrators:F system:F "<group>:F" "<user>:F" /Y to give a site's folder its default
// permissions. Only what the tree runs: /P account:rights... replaces the access list by these accounts' entries
// (without /E, which the tree never gives, the list is not kept), /T does the same to every folder and file below,
// /Y answers its question yes. Folders' entries pass down to what they hold (object and container inherit).
// The lists go through the Win32Security stand-in (acls.xml in the stand-ins' store).
using System;
using System.Collections;
using System.IO;
using Microsoft.Win32.Security;

namespace Minonex.Stubs
{
	/// <summary>xcacls's replacement of a folder tree's access lists.</summary>
	public class Xcacls
	{
		public static int Main(string[] args)
		{
			return AclCommand.Run("xcacls", delegate
			{
				if (args.Length < 1)
					throw new ArgumentException("Usage: xcacls filename [/T] [/E] [/C] [/G user:perm] [/R user [...]] [/P user:perm [...]] [/D user [...]] [/Y]");
				string path = AclCommand.Local(args[0]);
				bool tree = false;
				ArrayList sids = new ArrayList();
				ArrayList rights = new ArrayList();
				bool grants = false;
				// xcacls itself also takes /E, /C, /G, /R and /D, but this stub refuses them as
				// invalid arguments and takes only /T, /Y and /P.
				for (int i = 1; i < args.Length; i++)
				{
					string arg = args[i].ToUpper();
					if (arg == "/T")
						tree = true;
					else if (arg == "/Y")
						continue;
					else if (arg == "/P")
						grants = true;
					else if (grants && !arg.StartsWith("/"))
					{
						int colon = args[i].LastIndexOf(':');
						if (colon < 1)
							throw new ArgumentException("Invalid argument: " + args[i]);
						sids.Add(new Sid(args[i].Substring(0, colon)));
						rights.Add(AclCommand.Rights(args[i].Substring(colon + 1)));
					}
					else
						throw new ArgumentException("Invalid argument: " + args[i]);
				}
				Sid[] given = (Sid[]) sids.ToArray(typeof(Sid));
				FileAccessType[] access = (FileAccessType[]) rights.ToArray(typeof(FileAccessType));
				Replace(path, tree, given, access);
			});
		}

		static void Replace(string path, bool tree, Sid[] sids, FileAccessType[] rights)
		{
			bool folder = Directory.Exists(path);
			AclCommand.Apply(path, true, sids, rights, folder ? AceFlags.OBJECT_INHERIT_ACE | AceFlags.CONTAINER_INHERIT_ACE : (AceFlags) 0);
			if (!tree || !folder)
				return;
			foreach (string entry in Directory.GetFileSystemEntries(path))
				Replace(entry, true, sids, rights);
		}
	}
}
