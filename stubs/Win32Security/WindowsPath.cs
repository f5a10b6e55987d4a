// The Windows paths of the code, as the files of this machine (compiled into the stand-in for Microsoft.Win32.Security
// and the program's assembly, for the server's agent (lib/SyteFen) and Power Tools' actions, so that all find a C:\-style
// path at the same place): in a process with Mono's Windows path mapping, a drive is a folder in the working folder
// (README's start gives the engine and the remoting host run/ with its c: folder) and names match without case, as on
// NTFS.
using System;
using System.IO;

namespace Minonex.Stubs
{
	/// <summary>Windows paths as this machine's files.</summary>
	internal class WindowsPath
	{
		/// <summary>
		/// The file's name on this machine for a Windows path, in a process with Mono's Windows path mapping
		/// (MONO_IOMAP, as README's start runs the servers): backslashes are slashes; a drive's path (C:\x) and
		/// a path from the root of the current drive (\x) lie in the drive's folder in the working folder
		/// (c:/x), the system drive the start command makes; each part that exists under another case is
		/// taken as it is, as NTFS matches names without case. Other paths (and in other processes) pass as
		/// they are.
		/// </summary>
		internal static string Local(string path)
		{
			if (path == null || Environment.GetEnvironmentVariable("MONO_IOMAP") == null || Path.DirectorySeparatorChar != '/')
			{
				return path;
			}
			string local = path.Replace('\\', '/');
			if (local.Length > 1 && local[1] == ':')
			{
				local = Directory.GetCurrentDirectory() + "/" + char.ToLowerInvariant(local[0]) + ":" + local.Substring(2);
			}
			else if (path.StartsWith("\\") && !path.StartsWith("\\\\"))
			{
				local = Directory.GetCurrentDirectory() + "/c:" + local;
			}
			string[] parts = local.Split('/');
			string found = parts[0];
			for (int i = 1; i < parts.Length; i++)
			{
				string folder = found == "" ? "/" : found;
				string next = found + "/" + parts[i];
				if (parts[i] != "" && !File.Exists(next) && !Directory.Exists(next) && Directory.Exists(folder))
				{
					foreach (string entry in Directory.GetFileSystemEntries(folder))
					{
						if (string.Compare(Path.GetFileName(entry), parts[i], true) == 0)
						{
							next = found + "/" + Path.GetFileName(entry);
							break;
						}
					}
				}
				found = next;
			}
			return found;
		}
	}
}
