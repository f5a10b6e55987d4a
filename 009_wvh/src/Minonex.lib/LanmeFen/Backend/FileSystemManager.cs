using System;
using System.IO;
using System.Security.Principal;
using Microsoft.Win32;
using Microsoft.Win32.Security;
using System.Management;

using Minonex.ErrorLog;

namespace LanmeFen.Backend
{
	/// <summary>
	/// Summary description for FileSystemManager.
	/// </summary>
	public class FileSystemManager
	{
		/// <summary>
		/// Only static members are exposed, so no instances are created.
		/// </summary>
		private FileSystemManager ()
		{
 
		}

		public static void XcopyDir(string strSourceDir, string strDestDir) 
		{
			strSourceDir = ConvertRemotePath(strSourceDir);
			// The destination is wiped only when the source exists. A missing source then throws
			// below and leaves the existing destination untouched.
			if (ExistsDir(strDestDir) && Directory.Exists(strSourceDir))
			{
				DeleteDir(strDestDir);
			}

			// Check to see if the source and destination directory exists
			if (!Directory.Exists(strSourceDir))
			{
				throw new FileNotFoundException("Couldn't locate directory "
					+ strSourceDir, strSourceDir);
			}
			if (!Directory.Exists(strDestDir))
			{
				CreateDir(strDestDir);
			}
		
			//Copy the files from source dir to dest dir
			String[] astrFileList = Directory.GetFiles(strSourceDir);
			foreach (string strSrcFile in astrFileList)
			{
				FileInfo fi = new FileInfo(strSrcFile);
				string strDestFile = strDestDir + @"\" + fi.Name;
				// File.Copy is called without overwrite, so this relies on the destination having
				// just been cleared or created.
				CopyFile(strSrcFile, strDestFile);
			}

			//Copy all the sub directories from source dir to dest dir
			String[] astrSrcDirList = Directory.GetDirectories(strSourceDir);
			foreach (string strSrcDir in astrSrcDirList)
			{
				DirectoryInfo di = new DirectoryInfo(strSrcDir);
				string strDestDir1 = strDestDir + @"\" + di.Name;
				// Each subdirectory call repeats the delete-and-create step for its own
				// destination, so the result mirrors the source tree.
				XcopyDir(strSrcDir, strDestDir1);
			}
		}

		/// <summary>
		/// Create a directory
		/// </summary>
		/// <param name="strDir">String, new directory name</param>
		public static void CreateDir(string strDir) 
		{
			try 
			{ 
				strDir = ConvertRemotePath(strDir);
				// Create the directory structure required.
				Directory.CreateDirectory(strDir);
			} 
			catch (Exception e) 
			{
				throw e;
			}
		}

		/// <summary>
		/// Createa a new file
		/// </summary>
		/// <param name="strFilePath">string, new file path</param>
		/// <param name="Buffer">byte[]</param>
		public static void CreateFile(string strFilePath, byte[] Buffer) 
		{
			try
			{
				string strNewFilePath = ConvertRemotePath(strFilePath);
				FileStream fs = new FileStream(strNewFilePath, FileMode.Create);
				fs.Write(Buffer, 0, Buffer.Length);
				fs.Close();
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Copy a file from one path to another
		/// </summary>
		/// <param name="strSrcFileName">string, source file path</param>
		/// <param name="strDesFileName">string, destination file path</param>
		public static void CopyFile (string strSrcFileName, string strDesFileName)
		{
			try
			{
				strSrcFileName = ConvertRemotePath(strSrcFileName);
				strDesFileName = ConvertRemotePath(strDesFileName);
				File.Copy(strSrcFileName, strDesFileName);
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <param name="strSourceDir">string, source directory path</param>
		/// <param name="strDestDir">string, destination directory path</param>
		public static void Linkd (string strSourceDir, string strDestDir, bool delete) 
		{
			if (delete)
			{
				if (Directory.Exists (strSourceDir))
				{
					// Link removal runs only when the path exists, so deleting a missing link is a
					// no-op.
					Util.Run ("linkd", "\""+strSourceDir+"\" /D", 0);
				}
			}
			else
			{
				DirectoryInfo diSrc = new DirectoryInfo (strSourceDir);
				DirectoryInfo diParent = diSrc.Parent;
				if (!diParent.Exists)
				{
					// The parent of the link path must exist before the link can be created in it.
					Directory.CreateDirectory (diParent.FullName);
				}
				Util.Run ("linkd", "\""+strSourceDir+"\" \""+strDestDir+"\"", 0);
			}
		}

		/// Deletes the directory structure,including file
		/// <param name="dirname"></param>
		public static void DeleteDir(string dirname)
		{
			dirname = ConvertRemotePath(dirname);
			Directory.Delete(dirname,true);
		}

		/// <summary>
		/// Create a network share.
		/// </summary>
		/// <param name="server">string, server name</param>
		/// <param name="dirname">string, network share path</param>
		/// <param name="sharename">string, network share name</param>
		/// <param name="security">ManagementClass, security descriptor object</param>
		public static void CreateShare(string server, string dirname, string sharename, ManagementClass security)
		{
			ManagementClass _DirectoryClass = new ManagementClass("\\\\" + server + @"\root\cimv2", "Win32_Share", null);
			ManagementBaseObject _InvokeParameters = _DirectoryClass.GetMethodParameters("Create");
			_InvokeParameters["Name"] = sharename;
			_InvokeParameters["Path"] = dirname;
			// In Win32_Share a Type of 0 means a disk drive share.
			_InvokeParameters["Type"] = 0;
			_InvokeParameters["Access"] = security;
			ManagementBaseObject returnVal = _DirectoryClass.InvokeMethod("Create",_InvokeParameters,null);
			uint iRV = (uint)returnVal.Properties["ReturnValue"].Value;
			// A nonzero WMI ReturnValue means the share was not created.
			if(iRV!=0)
			{
				throw new Exception("Failed to create network share.");
			}
			_DirectoryClass.Dispose();
		}

		public static string ConvertRemotePath(string dir)
		{
			// The match is exact and case-sensitive. "\\localhost\" is 12 characters, so
			// "\\localhost\C:\data" becomes "C:\data".
			if (dir.StartsWith("\\\\localhost\\"))
			{
				dir = dir.Remove(0, 12);
			}
			else 
			{
				if (dir.StartsWith("\\\\"))
				{
					// Other UNC paths are rewritten to the administrative share form, so
					// "\\srv\C:\data" becomes "\\srv\C$\data". Every colon in the path is
					// replaced, not only the first.
					dir =  dir.Replace(':', '$');
				}
			}
			return dir;
		}

		public static bool ExistsDir(string strDir)
		{
			strDir = ConvertRemotePath(strDir);
			return Directory.Exists(strDir);
		}
		
		public static bool ExistsFile(string strFile)
		{
			strFile = ConvertRemotePath(strFile);
			return File.Exists(strFile);
		}

		public static void CreateFile (string strFilePath, SecurityDescriptor secDesc)
		{
			
		}

		public static void SetFilePermission(string strFilePath, string user, uint perm, bool overwrite)
		{
			SecurityDescriptor fileSec = SecurityDescriptor.GetFileSecurity(strFilePath,SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);
			Dacl dacl = new Dacl();
			Sid sid = null;
			bool UserExist = false;
			AccessType at = (AccessType)perm;
			for ( int i = 0;i < fileSec.Dacl.AceCount; i ++)
			{
				Ace ace = fileSec.Dacl.GetAce(i);
				// Every ACE for this account name is dropped from the rebuilt DACL. When not
				// overwriting, their masks are ORed into the single allow ACE added below.
				if (ace.Sid.AccountName == user)
				{
					sid = ace.Sid;
					UserExist = true;
					if (!overwrite)
					{
						at = (AccessType)((uint)ace.AccessType | perm );
					}
				}
				else
				{
					dacl.AddAce(ace);
				}
			}
			if (!UserExist)
			{
				sid = new Sid (user);
			}
			// The combined allow ACE is appended after all the kept ACEs.
			dacl.AddAce( new AceAccessAllowed(sid,at));
			fileSec.Dacl = dacl;
			IntPtr tmpDacl = IntPtr.Zero;
			int isDefaulted , isPresent;
			int IsValid = Win32.GetSecurityDescriptorDacl(fileSec.Ptr, out isDefaulted, ref tmpDacl, out isPresent);
			Win32.CheckCall(IsValid);

			// Only the DACL is written; owner, group and SACL are passed as null and keep their
			// current values.
			if (Win32.SetNamedSecurityInfo(strFilePath, SE_OBJECT_TYPE.SE_FILE_OBJECT, SECURITY_INFORMATION.DACL_SECURITY_INFORMATION, IntPtr.Zero, IntPtr.Zero, tmpDacl,IntPtr.Zero) != 0)
			{
				Win32.ThrowLastError();
			}
		}

		/// <summary>
		/// Create a directory with security descriptor object and inherit parent's ACE
		/// </summary>
		/// <param name="strDir">string, directory path</param>
		/// <param name="secDesc">SecurityDescriptor, security descriptor object</param>
		/// <param name="copyParentACL">bool, if true, keep parent's ACE and add the descriptor's</param>
		public static void CreateDir(string strDir, SecurityDescriptor secDesc, bool copyParentACL)
		{
			// This is captured before the attempt so that the rollback removes only a directory
			// this call created.
			bool existed = ExistsDir(strDir);
			try
			{
				SecurityAttributes saAttr = new SecurityAttributes();
				saAttr.SecurityDescriptor = secDesc;
				if (copyParentACL)
				{
					// The directory is first created with inherited permissions, then the
					// descriptor's ACEs are merged with those inherited ones.
					CreateDir(strDir);
					SetDirectoryPermission(strDir, secDesc, false, false);
				}
				else 
				{
					// The descriptor is applied atomically at creation, so no parent ACEs are
					// added.
					if (!Win32API.CreateDirectory(strDir, saAttr))
					{
						Win32.ThrowLastError();
					}
				}

			}
			catch 
			{
				if (!existed)
				{
					// A failed cleanup is ignored so that the original exception is the one
					// rethrown.
					try{ DeleteDir(strDir); }	    
					catch {}
				}
				throw;
			}
		}

		/// <summary>
		/// Set directoryPermission with a security descriptor
		/// </summary>
		/// <param name="strDir">string, directory path</param>
		/// <param name="secDesc">SecurityDescriptor, security descriptor object</param>
		/// <param name="overwrite">bool, if true, overwrite current ACE</param>
		/// <param name="recursively">bool, not used</param>
		public static void SetDirectoryPermission (string strDir,SecurityDescriptor secDesc, bool overwrite, 
			bool recursively)
		{
			SecurityDescriptor fileSec = SecurityDescriptor.GetFileSecurity(strDir,SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);
			if (!overwrite)
			{
				// The existing ACEs are appended after the descriptor's own ACEs. The caller's
				// descriptor object is modified in place.
				Dacl dacl = secDesc.Dacl;
				foreach(Ace ace in fileSec.Dacl)
				{
					dacl.AddAce(ace);
				}
				secDesc.Dacl = dacl;
			}
			Sid owner = secDesc.Owner;
			Sid group = secDesc.Group;
			if (owner == null)
			{
				secDesc.Owner = fileSec.Owner;
			}
			if (group == null)
			{
				secDesc.Group = fileSec.Group;
			}
			IntPtr tmpDacl = IntPtr.Zero;

			int isDefaulted , isPresent;
			int IsValid = Win32.GetSecurityDescriptorDacl(secDesc.Ptr, out isDefaulted, ref tmpDacl, out isPresent);
			Win32.CheckCall(IsValid);

			// Only the DACL is applied, even though owner and group were filled in above.
			if (Win32.SetNamedSecurityInfo(strDir, SE_OBJECT_TYPE.SE_FILE_OBJECT, SECURITY_INFORMATION.DACL_SECURITY_INFORMATION, IntPtr.Zero, IntPtr.Zero, tmpDacl,IntPtr.Zero) != 0)
			{
				Win32.ThrowLastError();
			}
		}
	}
}
