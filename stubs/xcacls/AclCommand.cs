// Part of the stand-ins for xcacls.exe and setacl.exe (stubs/xcacls, stubs/setacl), the Windows command-line tools
// that set NTFS permissions, which the File Manager's service runs (040 FileManagerService.SetMinonexDefaultsOnDomainFS,
// from %windir%\System32): what both do to a file or folder's access list, through the Win32Security stand-in, which
// keeps the lists in the stand-ins' store (acls.xml). A path is a Windows path of this machine: its backslashes name
// folders. An account the machine does not have (accounts.xml) or a path that is not there is refused with the
// tool's message on the error output and a non-zero exit code.
using System;
using System.ComponentModel;
using System.IO;
using Microsoft.Win32.Security;

namespace Minonex.Stubs
{
	/// <summary>The access-list work that the two tools share.</summary>
	public class AclCommand
	{
		/// <summary>The path as this machine names it (backslashes as folder separators).</summary>
		public static string Local(string path)
		{
			return path.Replace('\\', '/');
		}

		/// <summary>The rights of a permission letter set (F full, C change, R read, W write, X execute).</summary>
		public static FileAccessType Rights(string letters)
		{
			FileAccessType rights = 0;
			foreach (char letter in letters.ToUpper())
			{
				switch (letter)
				{
					case 'F':
						rights |= FileAccessType.FILE_ALL_ACCESS;
						break;
					case 'C':
						rights |= FileAccessType.FILE_GENERIC_MODIFY;
						break;
					case 'R':
						rights |= FileAccessType.FILE_GENERIC_READ;
						break;
					case 'W':
						rights |= FileAccessType.FILE_GENERIC_WRITE;
						break;
					case 'X':
						rights |= FileAccessType.FILE_GENERIC_EXECUTE;
						break;
					default:
						throw new ArgumentException("Invalid permission: " + letters);
				}
			}
			return rights;
		}

		/// <summary>
		/// Sets the path's access list: replace drops what it had; each account's own entries go before its new one.
		/// </summary>
		public static void Apply(string path, bool replace, Sid[] sids, FileAccessType[] rights, AceFlags flags)
		{
			SecurityDescriptor sd = SecurityDescriptor.GetFileSecurity(path, SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);
			Dacl dacl = new Dacl();
			if (!replace)
			{
				foreach (Ace ace in sd.Dacl)
				{
					if ((ace.Flags & AceFlags.INHERITED_ACE) == 0)
						dacl.AddAce(ace);
				}
			}
			for (int i = 0; i < sids.Length; i++)
			{
				dacl.RemoveAces(sids[i]);
				dacl.AddAce(new AceAccessAllowed(sids[i], (AccessType) rights[i], flags));
			}
			sd.SetDacl(dacl);
			sd.SetFileSecurity(path, SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);
		}

		/// <summary>Runs the tool's work, its errors reported as the tool reports them.</summary>
		public static int Run(string tool, WorkDelegate work)
		{
			AppDomain.CurrentDomain.AssemblyResolve += Beside;
			try
			{
				work();
				return 0;
			}
			catch (Win32Exception e)
			{
				Console.Error.WriteLine(tool + ": " + e.Message);
				return e.NativeErrorCode;
			}
			catch (ArgumentException e)
			{
				Console.Error.WriteLine(tool + ": " + e.Message);
				return 87;
			}
		}

		public delegate void WorkDelegate();

		/// <summary>
		/// The Win32Security stand-in beside the tool: run by its Windows path (%windir%\System32\...), the tool's
		/// folder is named with backslashes, which Mono's loader does not take as folders.
		/// </summary>
		static System.Reflection.Assembly Beside(object sender, ResolveEventArgs args)
		{
			string folder = Path.GetDirectoryName(Local(typeof(AclCommand).Assembly.Location));
			string file = Path.Combine(folder, new System.Reflection.AssemblyName(args.Name).Name + ".dll");
			return File.Exists(file) ? System.Reflection.Assembly.LoadFrom(file) : null;
		}
	}
}
